/*
 * Two-way option controlling portal confirmations, saved in PlayerPrefs with All as the default.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class PortalConfirmationOption : Option
{
	public enum Setting	{ All, Minimal }

	protected Setting m_currentSetting;

	/// <summary>
	/// The key differs from the class name; changing it would leave any saved choice unread, so the
	/// default would come back.
	/// </summary>
	protected override string playerPrefString { get { return "PortalWarningsOption"; } }
	public override int currentSetting { get { return (int) m_currentSetting; } }
	public override string currentSettingString { get { return m_currentSetting.ToString(); } }
	protected override int defaultSetting { get { return (int) Setting.All; } }

	/// <summary>
	/// Gives a bool view of the setting that is true only for Minimal.
	/// </summary>
	public bool suppressMostPortalWarnings { get { return (m_currentSetting == Setting.Minimal); } }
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

	public override string listingDescription { get { return "Confirmations for portal use?"; } }
	public override string tooltipDescription { get { return "Determines whether the player is asked to confirm using portals. Minimal only requires confirmation if the player will be losing access to a dungeon branch."; } }


	// Methods
	protected override void _Increment()
	{
		// Toggles: All becomes Minimal, and anything else becomes All.
		if (m_currentSetting == Setting.All)
		{
			m_currentSetting = Setting.Minimal;
		}
		else
		{
			m_currentSetting = Setting.All;
		}
	}
	public override void LoadFromPlayerPrefs() { m_currentSetting = (Setting) PlayerPrefs.GetInt(playerPrefString, defaultSetting); }
}
