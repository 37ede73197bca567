/*
 * Yes/No option for pausing when many messages arrive in one turn. YesOrNoOption supplies toggling
 * and labels; this class sets the key, texts and default.
 */
using UnityEngine;

public class PauseForNumerousMessagesOption : YesOrNoOption
{
	protected override string playerPrefString { get { return "PauseForNumerousMessagesOption"; } }
	/// <summary>
	/// No (0) is used only when nothing is saved yet.
	/// </summary>
	protected override int defaultSetting { get { return (int) Setting.No; } }

	public override string listingDescription { get { return "Pause for numerous messages?"; } }
	public override string tooltipDescription { get { return "Determines whether or not the game will wait for player acknowledgement when receiving numerous messages in one game turn."; } }


	// Methods
	public override void LoadFromPlayerPrefs() { m_currentSetting = (Setting) PlayerPrefs.GetInt(playerPrefString, defaultSetting);}
}
