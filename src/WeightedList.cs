/*
 * Picks game objects at random by weight. Any entry's content that carries its own WeightedList is
 * expanded recursively, so one call can return several objects. Entries in excludeList are skipped
 * in both passes, and zero-weight entries are always included rather than rolled.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeightedList : MonoBehaviour
{
	[SerializeField]
	protected bool m_showEntries = false;
	[SerializeField]
	protected List<WeightedListEntry> m_entries = new List<WeightedListEntry>();

	public List<WeightedListEntry> entries
	{
		get
		{
			return m_entries;
		}
		set
		{
			m_entries = value;
		}
	}
	public bool showEntries
	{
		get
		{
			return m_showEntries;
		}
		set
		{
			m_showEntries = value;
		}
	}

	/// <summary>
	/// The results hold the zero-weight entries first, then at most one weighted pick. The same
	/// excludeList is passed down to nested lists.
	/// </summary>
	public List<GameObject> SelectFromList(List<GameObject> excludeList = null)
	{
		List<GameObject> results = new List<GameObject>();
		int totalWeight = 0;
		foreach (WeightedListEntry entry in m_entries)
		{
			if (excludeList != null && excludeList.Contains(entry.content))
			{
				continue;
			}
			// Only entries that are not excluded add to the total the roll ranges over.
			totalWeight += entry.weight;

			// Process zero weight nested lists immediately.
			if (entry.weight == 0)
			{
				WeightedList weightedList = entry.content.GetComponent<WeightedList>();
				if (weightedList != null)
				{
					results.AddRange(weightedList.SelectFromList(excludeList));
				}
				else
				{
					results.Add(entry.content);
				}
			}
		}

		// The roll runs from 1 to totalWeight inclusive. With a total of 0, Random.Range returns
		// 1, so when every remaining weight is zero nothing is picked below.
		int roll = Random.Range(1, totalWeight + 1);
		foreach (WeightedListEntry entry in m_entries)
		{
			if (excludeList != null && excludeList.Contains(entry.content))
			{
				continue;
			}
			// Example: weights 100, 0 and 50 give 150; a roll of 120 leaves 20, then 20, then -30,
			// so the third entry is picked. A zero-weight entry cannot end the walk.
			roll -= entry.weight;
			if (roll <= 0)
			{
				// The null check means an entry with empty content adds null to the results.
				WeightedList weightedList = null;
				if (entry.content != null)
				{
					weightedList = entry.content.GetComponent<WeightedList>();
				}
				if (weightedList != null)
				{
					results.AddRange(weightedList.SelectFromList(excludeList));
				}
				else
				{
					results.Add(entry.content);
				}

				break;
			}
		}

		return results;
	}
}
