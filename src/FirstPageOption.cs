/*
 * Two-way option choosing whether the lore or stats page shows first when inspecting characters.
 * It is saved in PlayerPrefs as 0 for Lore or 1 for Stats, with Lore as the default.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class FirstPageOption : Option
{
	public enum Setting	{ Lore, Stats }

	/// <summary>
	/// Starts as Lore, the enum's zero value, until LoadFromPlayerPrefs replaces it.
	/// </summary>
	protected Setting m_currentSetting;

	protected override string playerPrefString { get { return "FirstPageOption"; } }
	public override int currentSetting { get { return (int) m_currentSetting; } }
	public override string currentSettingString { get { return m_currentSetting.ToString(); } }
	protected override int defaultSetting { get { return (int) Setting.Lore; } }
	public override List<string> allSettingStrings
	{
		get
		{
			var toReturn = new List<string>(3);
			foreach (Setting setting in Enum.GetValues(typeof(Setting)))
			{
				toReturn.Add(setting.ToString());
			}
			return toReturn;
		}
	}

	public override string listingDescription { get { return "Show lore or stats first?"; } }
	public override string tooltipDescription { get { return "Determines whether the lore page or stats page is displayed first when inspecting characters. (Stats are always first for some methods of viewing character sheets.)"; } }


	// Methods
	protected override void _Increment()
	{
		// Toggles: Lore becomes Stats, and anything else, Stats included, becomes Lore.
		if (m_currentSetting == Setting.Lore)
		{
			m_currentSetting = Setting.Stats;
		}
		else
		{
			m_currentSetting = Setting.Lore;
		}
	}
	public override void LoadFromPlayerPrefs() { m_currentSetting = (Setting) PlayerPrefs.GetInt(playerPrefString, defaultSetting); }
}
