/*
 * Three-way Codex Daemonium option saved in PlayerPrefs as the Setting enum's integer.
 * Option.Increment calls _Increment here and then saves the result. LoadFromPlayerPrefs restores
 * the saved value, or Shared when nothing is stored.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class CodexDaemoniumOption : Option
{
	public enum Setting	{ Solo, Shared, Spoiler }

	protected Setting m_currentSetting = Setting.Shared;

	protected override string playerPrefString { get { return "CodexDaemoniumOption"; } }
	public override int currentSetting { get { return (int) m_currentSetting; } }
	public override string currentSettingString { get { return m_currentSetting.ToString(); } }
	protected override int defaultSetting { get { return (int) Setting.Shared; } }
	public override List<string> allSettingStrings
	{
		get
		{
			// Lists member names in enum order, so index i matches currentSetting i.
			var toReturn = new List<string>(3);
			foreach (Setting setting in Enum.GetValues(typeof(Setting)))
			{
				toReturn.Add(setting.ToString());
			}
			return toReturn;
		}
	}

	public override string listingDescription { get { return "Codex Daemonium mode:"; } }
	public override string tooltipDescription { get { return "Determines whether the Codex Daemonium shows all demons captured during the current run, all demons captured during runs on this install, or is a spoiler that shows all demons period."; } }


	// Methods
	protected override void _Increment()
	{
		// Cycles Solo (0), Shared (1), Spoiler (2) in order. For example, Shared + 1 gives
		// Spoiler, and Spoiler wraps back to Solo.
		if (m_currentSetting == Setting.Spoiler)
		{
			m_currentSetting = Setting.Solo;
		}
		else
		{
			m_currentSetting = (Setting)((int)m_currentSetting + 1);
		}
	}
	public override void LoadFromPlayerPrefs() { m_currentSetting = (Setting) PlayerPrefs.GetInt(playerPrefString, defaultSetting); }
}
