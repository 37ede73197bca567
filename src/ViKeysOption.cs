/*
 * Yes/No option allowing the y, k, u, h, l, b, j and n keys for movement, with Yes as the default
 * when nothing is saved.
 */
using UnityEngine;

public class ViKeysOption : YesOrNoOption
{
	protected override string playerPrefString { get { return "ViKeysOption"; } }
	protected override int defaultSetting { get { return (int) Setting.Yes; } }

	public override string listingDescription { get { return "Allow use of Vi keys?"; } }
	public override string tooltipDescription { get { return "Determines whether or not y, k, u, h, l, b, j, and n can be used for player movement."; } }


	// Methods
	public override void LoadFromPlayerPrefs() { m_currentSetting = (Setting) PlayerPrefs.GetInt(playerPrefString, defaultSetting);}
}
