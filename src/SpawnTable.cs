/*
 * Spawn table component that picks one entry by a weighted random draw among the entries valid for
 * the level, then lets that entry append its own spawn result. An entry with null contents still
 * takes part in the draw and adds nothing if drawn.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Spawning/Spawn Table")]
public class SpawnTable : MonoBehaviour, ISpawnable {
	public void GetSpawnResult(LinkedList<Entity> result, string levelName) {
		LinkedList<SpawnTableEntry> validEntries = new LinkedList<SpawnTableEntry>();
		foreach(SpawnTableEntry entry in m_contents) {
			if(entry.contents == null || entry.contents.IsValidToSpawn(levelName) == true) {
				validEntries.AddLast(entry);
			}
		}
		
		int totalWeight = 0;
		foreach(SpawnTableEntry entry in validEntries) {
			// A valid entry with contents and weight zero is taken outright, which ends the call
			// before any draw.
			if(entry.contents != null && entry.weight == 0) {
				entry.contents.GetSpawnResult(result, levelName);
				return;
			}
			
			totalWeight += entry.weight;
		}
		
		// The draw runs from 1 to the total weight, and each weight is subtracted in order until
		// the draw is zero or less. With weights 20 and 10 and a draw of 25, the first entry
		// leaves 5 and the second reaches -5, so the second is chosen.
		int randomDraw = Random.Range(1, totalWeight + 1);		
		foreach(SpawnTableEntry entry in validEntries) {
			randomDraw -= entry.weight;
			
			if(randomDraw <= 0) {
				if(entry.contents != null) {
					entry.contents.GetSpawnResult(result, levelName);
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// Valid only when some entry with contents is valid; an empty table or one with only null
	/// entries gives false.
	/// </summary>
	public bool IsValidToSpawn(string levelName) {
		foreach(SpawnTableEntry entry in m_contents) {
			if(entry.contents != null && entry.contents.IsValidToSpawn(levelName) == true) {
				return true;
			}
		}
		
		return false;
	}
	
	public SpawnTableEntry[] contents {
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
	private SpawnTableEntry[] m_contents = new SpawnTableEntry[0];
}

[System.Serializable]
public class SpawnTableEntry : SpawnEntry {
	public SpawnTableEntry() {
	}
	
	public int weight {
		get { return m_weight; }
		set { m_weight = value; }
	}
	
	[SerializeField]
	private int m_weight = 20;
}
