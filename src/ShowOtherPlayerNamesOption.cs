/*
 * Yes/No option for showing other summoners' names on the scoreboard and on foreign Relic Wraiths.
 * It defaults to No and relies on YesOrNoOption for toggling and labels.
 */
using UnityEngine;

public class ShowOtherPlayerNamesOption : YesOrNoOption
{
	protected override string playerPrefString { get { return "ShowOtherPlayerNamesOption"; } }
	/// <summary>
	/// No (0) is loaded when nothing is saved under the key.
	/// </summary>
	protected override int defaultSetting { get { return (int) Setting.No; } }

	public override string listingDescription { get { return "Show other summoners' names?"; } }
	public override string tooltipDescription { get { return "Determines whether you will see other summoners' names displayed on the scoreboard and on foreign Relic Wraiths. (You will always see your own summoners' names for scores that were earned or local Relic Wraiths that were created playing the current installation.)"; } }


	// Methods
	public override void LoadFromPlayerPrefs() { m_currentSetting = (Setting) PlayerPrefs.GetInt(playerPrefString, defaultSetting); }
}
