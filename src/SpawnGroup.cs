/*
 * Spawn group component that appends the results of its entries to a shared list, running each
 * entry a random number of times between its minimum and maximum. The group counts as spawnable
 * only when no entry with contents reports itself invalid.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Spawning/Spawn Group")]
public class SpawnGroup : MonoBehaviour, ISpawnable {
	public void GetSpawnResult(LinkedList<Entity> result, string levelName) {
		if(IsValidToSpawn(levelName) == false) {
			return;
		}
		
		// An entry with null contents or a negative count stops the whole call, so later entries
		// add nothing.
		foreach(SpawnGroupEntry entry in m_contents) {
			if(entry.contents == null) {
				return;
			}
			
			// Integer Random.Range excludes its upper bound, so adding one makes maximum
			// inclusive: minimum 1 and maximum 3 give 1, 2 or 3.
			int number = Random.Range(entry.minimum, entry.maximum + 1);
			
			if(number < 0) {
				return;
			}
			
			for(int i = 0; i < number; ++i) {
				entry.contents.GetSpawnResult(result, levelName);
			}
		}
	}
	
	public bool IsValidToSpawn(string levelName) {
		// Entries with null contents are skipped here, and an empty group is valid.
		foreach(SpawnGroupEntry entry in m_contents) {
			if(entry.contents != null && entry.contents.IsValidToSpawn(levelName) == false) {
				return false;
			}
		}
		
		return true;
	}
	
	public SpawnGroupEntry[] contents {
		get { return m_contents; }
		set { m_contents = value;}
	}
	public bool showContents {
		get { return m_showContents; }
		set { m_showContents = value;}
	}
	
	[SerializeField]
	private bool m_showContents = false;
	[SerializeField]
	private SpawnGroupEntry[] m_contents = new SpawnGroupEntry[0];
}

[System.Serializable]
public class SpawnGroupEntry : SpawnEntry {
	public SpawnGroupEntry() {
	}
	
	public int minimum {
		get { return m_minimum; }
		set { m_minimum = value; }
	}
	public int maximum {
		get { return m_maximum; }
		set { m_maximum = value; }
	}
	
	[SerializeField]
	private int m_minimum = 1;
	[SerializeField]
	private int m_maximum = 1;
}
