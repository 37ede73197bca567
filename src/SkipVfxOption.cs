/*
 * Three-way option for when visual effects are skipped, saved in PlayerPrefs with On_Input as the
 * default. neverSkip, skipOnInput and alwaysSkip each test one member.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class SkipVfxOption : Option
{
	public enum Setting	{ No, On_Input, Yes }

	/// <summary>
	/// Matches defaultSetting, so the value is the same before and after loading when nothing is
	/// saved.
	/// </summary>
	protected Setting m_currentSetting = Setting.On_Input;

	protected override string playerPrefString { get { return "SkipVfxOption"; } }
	public bool neverSkip { get { return m_currentSetting == Setting.No; } }
	public bool skipOnInput { get { return m_currentSetting == Setting.On_Input; } }
	public bool alwaysSkip { get { return m_currentSetting == Setting.Yes; } }
	public override int currentSetting { get { return (int) m_currentSetting; } }
	/// <summary>
	/// The label is the enum name, so On_Input appears with its underscore.
	/// </summary>
	public override string currentSettingString { get { return m_currentSetting.ToString(); } }
	protected override int defaultSetting { get { return (int) Setting.On_Input; } }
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

	public override string listingDescription { get { return "Skip Vfx?"; } }
	public override string tooltipDescription { get { return "Determines whether Vfx always play out fully, are skipped if player input is received, or are always skipped."; } }


	// Methods
	protected override void _Increment()
	{
		// Yes (2) wraps to No (0). Otherwise the integer steps up by one, so No becomes On_Input
		// and On_Input becomes Yes.
		if (m_currentSetting == Setting.Yes)
		{
			m_currentSetting = Setting.No;
		}
		else
		{
			m_currentSetting = (Setting)((int)m_currentSetting + 1);
		}
	}
	public override void LoadFromPlayerPrefs() { m_currentSetting = (Setting) PlayerPrefs.GetInt(playerPrefString, defaultSetting); }
}
