/*
 * Shared base for two-state options. It stores No (0) or Yes (1), toggles between them and labels
 * them by enum name. Each subclass supplies its PlayerPrefs key, default, texts and
 * LoadFromPlayerPrefs.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public abstract class YesOrNoOption : Option
{
	public enum Setting { No, Yes }

	/// <summary>
	/// Stays No until the subclass's LoadFromPlayerPrefs assigns the stored value.
	/// </summary>
	protected Setting m_currentSetting;

	public override int currentSetting { get { return (int) m_currentSetting; } }
	public override string currentSettingString { get { return m_currentSetting.ToString(); } }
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
	public Setting setting { get { return m_currentSetting; } }


	// Methods
	protected YesOrNoOption() { }
	protected override void _Increment()
	{
		if (m_currentSetting == Setting.No)
		{
			m_currentSetting = Setting.Yes;
		}
		else
		{
			m_currentSetting = Setting.No;
		}
	}
}
