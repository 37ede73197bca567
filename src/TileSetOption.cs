/*
 * Selects the character tile set using TileSetManager.TileSet values, saved in PlayerPrefs with
 * Jalderia as the default. Each change, whether from Increment or from loading, is passed to
 * TileSetManager.SetTileSet as an integer, so the active set follows the stored choice.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class TileSetOption : Option
{
	protected TileSetManager.TileSet m_currentSetting = TileSetManager.TileSet.Jalderia;

	protected override string playerPrefString { get { return "TileSetOption"; } }
	public override int currentSetting { get { return (int) m_currentSetting; } }
	public override string currentSettingString { get { return m_currentSetting.ToString(); } }
	protected override int defaultSetting { get { return (int) TileSetManager.TileSet.Jalderia; } }
	public override List<string> allSettingStrings
	{
		get
		{
			var toReturn = new List<string>(2);
			// Labels come from the TileSetManager.TileSet member names, in enum order.
			foreach (TileSetManager.TileSet setting in Enum.GetValues(typeof(TileSetManager.TileSet)))
			{
				toReturn.Add(setting.ToString());
			}
			return toReturn;
		}
	}

	public override string listingDescription { get { return "Character tile set:"; } }
	public override string tooltipDescription { get { return "Determines whether to use Demon's original character tiles or Jalderia's character tiles."; } }


	// Methods
	protected override void _Increment()
	{
		// Jalderia wraps to Original; any other value steps to the next integer, so the order of
		// TileSetManager.TileSet sets the cycle.
		if (m_currentSetting == TileSetManager.TileSet.Jalderia)
		{
			m_currentSetting = TileSetManager.TileSet.Original;
		}
		else
		{
			m_currentSetting = (TileSetManager.TileSet)((int)m_currentSetting + 1);
		}
		TileSetManager.SetTileSet((int) m_currentSetting);
	}
	public override void LoadFromPlayerPrefs() 
	{ 
		m_currentSetting = (TileSetManager.TileSet) PlayerPrefs.GetInt(playerPrefString, defaultSetting);
		TileSetManager.SetTileSet((int) m_currentSetting);
	}
}
