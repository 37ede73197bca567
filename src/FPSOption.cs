/*
 * Two-way target frame rate option saved in PlayerPrefs. It passes every change to Demon.SetFPS,
 * both when Increment toggles it and when LoadFromPlayerPrefs restores it, so the frame rate
 * follows the stored choice.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class FPSOption : Option
{
	public enum Setting	{ FPS60, FPS30 }

	protected Setting m_currentSetting;

	protected override string playerPrefString { get { return "FPSOption"; } }
	public override int currentSetting { get { return (int) m_currentSetting; } }
	public override string currentSettingString
	{
		get
		{
			// Shows "60" or "30" rather than the enum name. An integer outside the two members,
			// which a cast from PlayerPrefs can produce, shows as empty.
			if (m_currentSetting == Setting.FPS60)
			{
				return "60";
			}
			else if (m_currentSetting == Setting.FPS30)
			{
				return "30";
			}
			else
			{
				return string.Empty;
			}
		}
	}
	protected override int defaultSetting { get { return (int) Setting.FPS60; } }
	public override List<string> allSettingStrings
	{
		get
		{
			var toReturn = new List<string>(3);
			// Labels follow enum order, so "60" sits at index 0 to match FPS60.
			foreach (Setting setting in Enum.GetValues(typeof(Setting)))
			{

				if (setting == Setting.FPS60)
				{
					toReturn.Add("60");
				}
				else if (setting == Setting.FPS30)
				{
					toReturn.Add("30");
				}
			}
			return toReturn;
		}
	}

	public override string listingDescription { get { return "Target FPS?"; } }
	public override string tooltipDescription { get { return "Determines Demon's target FPS."; } }


	// Methods
	protected override void _Increment()
	{
		if (m_currentSetting == Setting.FPS60)
		{
			m_currentSetting = Setting.FPS30;
		}
		else
		{
			m_currentSetting = Setting.FPS60;
		}
		Demon.SetFPS(m_currentSetting);
	}
	public override void LoadFromPlayerPrefs()
	{
		m_currentSetting = (Setting) PlayerPrefs.GetInt(playerPrefString, defaultSetting);
		Demon.SetFPS(m_currentSetting);
	}
}
