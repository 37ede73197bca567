/*
 * Yes/No option for warning when an aimed projectile might hit allies. It defaults to Yes and is
 * toggled and labelled by YesOrNoOption.
 */
using UnityEngine;

public class RecklessWarningOption : YesOrNoOption
{
	protected override string playerPrefString { get { return "RecklessWarningOption"; } }
	/// <summary>
	/// Used when no value is stored under the key.
	/// </summary>
	protected override int defaultSetting { get { return (int) Setting.Yes; } }

	public override string listingDescription { get { return "Warn about reckless fire?"; } }
	public override string tooltipDescription { get { return "Determines whether or not the game will warn you if a projectile you are aiming might hit allies if it misses the intended target."; } }


	// Methods
	public override void LoadFromPlayerPrefs() { m_currentSetting = (Setting) PlayerPrefs.GetInt(playerPrefString, defaultSetting);}
}
