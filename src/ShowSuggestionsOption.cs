/*
 * Yes/No option for showing suggestions in the party display and on ability hotkeys, saved under
 * its own key with Yes as the default.
 */
using UnityEngine;

public class ShowSuggestionsOption : YesOrNoOption
{
	protected override string playerPrefString { get { return "ShowSuggestionsOption"; } }
	/// <summary>
	/// Yes is loaded when no value is saved.
	/// </summary>
	protected override int defaultSetting { get { return (int) Setting.Yes; } }

	public override string listingDescription { get { return "Show suggestions?"; } }
	public override string tooltipDescription { get { return "Determines whether or not the game will show suggestions in the party display or by highlighting ability hotkey buttons."; } }


	// Methods
	public override void LoadFromPlayerPrefs() { m_currentSetting = (Setting) PlayerPrefs.GetInt(playerPrefString, defaultSetting);}
}
