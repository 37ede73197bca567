/*
 * Yes/No option for whether the game waits for acknowledgement of low health warnings. It is saved
 * under its own PlayerPrefs key and defaults to Yes.
 */
using UnityEngine;

public class PauseForDangerMessageOption : YesOrNoOption
{
	protected override string playerPrefString { get { return "PauseForDangerMessageOption"; } }
	/// <summary>
	/// Yes (1) is used only when no value has been saved under the key.
	/// </summary>
	protected override int defaultSetting { get { return (int) Setting.Yes; } }

	public override string listingDescription { get { return "Pause for low health warnings?"; } }
	public override string tooltipDescription { get { return "Determines whether or not the game will wait for player acknowledgement of player or player ally low health warnings."; } }


	// Methods
	public override void LoadFromPlayerPrefs() { m_currentSetting = (Setting) PlayerPrefs.GetInt(playerPrefString, defaultSetting); }
}
