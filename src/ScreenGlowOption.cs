/*
 * Three-way screen glow style option saved in PlayerPrefs, defaulting to Pulsing. Bool properties
 * test each member, and _Increment cycles through the members in enum order.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class ScreenGlowOption : Option
{
	public enum Setting	{ Pulsing, Constant, Off }

	protected Setting m_currentSetting;

	protected override string playerPrefString { get { return "ScreenGlowOption"; } }
	/// <summary>
	/// For any member value, exactly one of these three is true.
	/// </summary>
	public bool pulsing { get { return m_currentSetting == Setting.Pulsing; } }
	public bool constant { get { return m_currentSetting == Setting.Constant; } }
	public bool off { get { return m_currentSetting == Setting.Off; } }
	public override int currentSetting { get { return (int) m_currentSetting; } }
	public override string currentSettingString { get { return m_currentSetting.ToString(); } }
	protected override int defaultSetting { get { return (int) Setting.Pulsing; } }
	public override List<string> allSettingStrings
	{
		get
		{
			var toReturn = new List<string>(4);
			foreach (Setting setting in Enum.GetValues(typeof(Setting)))
			{
				toReturn.Add(setting.ToString());
			}
			return toReturn;
		}
	}

	public override string listingDescription { get { return "Use screen glow?"; } }
	public override string tooltipDescription { get { return "Determines whether or not, and what style, of screen glow effect is used to warn about dangerous status conditions and/or low health."; } }


	// Methods
	protected override void _Increment()
	{
		// The order is Pulsing (0), Constant (1), Off (2). Pulsing + 1 gives Constant, and Off
		// wraps to Pulsing.
		if (m_currentSetting == Setting.Off)
		{
			m_currentSetting = Setting.Pulsing;
		}
		else
		{
			m_currentSetting = (Setting)((int)m_currentSetting + 1);
		}
	}
	public override void LoadFromPlayerPrefs() { m_currentSetting = (Setting) PlayerPrefs.GetInt(playerPrefString, defaultSetting); }
}
