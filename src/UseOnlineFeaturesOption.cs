/*
 * Yes/No option for whether the game contacts its server for features such as the leaderboard and
 * Relic Wraiths. It defaults to Yes and is toggled and labelled by YesOrNoOption.
 */
using UnityEngine;

public class UseOnlineFeaturesOption : YesOrNoOption
{
	protected override string playerPrefString { get { return "UseOnlineFeaturesOption"; } }
	protected override int defaultSetting { get { return (int) Setting.Yes; } }

	public override string listingDescription { get { return "Use online features?"; } }
	public override string tooltipDescription { get { return "Determines whether or not to access Demon's server for enhanced gameplay features such as the leaderboard and Relic Wraiths. Has no effect on Unity's metric collection: see DemonLicense.txt for details."; } }


	// Methods
	public override void LoadFromPlayerPrefs() { m_currentSetting = (Setting) PlayerPrefs.GetInt(playerPrefString, defaultSetting);}
}
