/*
 * Abstract base for game settings. Subclasses hold and describe the value, and Increment advances
 * it via _Increment, then saves currentSetting to PlayerPrefs under playerPrefString.
 */
using UnityEngine;
using System.Collections.Generic;


public abstract class Option
{
	protected abstract string playerPrefString { get; }

	public abstract int currentSetting { get; }
	public abstract string currentSettingString { get; }
	protected abstract int defaultSetting { get; }
	public abstract List<string> allSettingStrings { get; }

	public abstract string listingDescription { get; }
	public abstract string tooltipDescription { get; }


	// Methods
	protected Option() { }
	public void Increment()
	{
		_Increment();
		// Must come after _Increment so that the new value, not the old one, is saved.
		StoreInPlayerPrefs();
	}
	protected abstract void _Increment();
	public abstract void LoadFromPlayerPrefs();
	protected void StoreInPlayerPrefs()
	{
		PlayerPrefs.SetInt(playerPrefString, currentSetting);
	}
}
