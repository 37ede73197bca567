/*
 * Builds the portal layout for a chain of dungeon floors and answers lookups of level prefabs and
 * spawn tables by level name. GeneratePortalRequirements links each floor to its neighbours with
 * paired deeper and shallower portals and reserves each floor's unique tags. It then places nested
 * branches from its branch sets on random floors, and each nested branch adds an entrance and exit
 * pair through the overload that takes a parent level. Level names take the form branch name,
 * underscore, one-based floor. GetLevelPrefab and SelectSpawnTable split that name to find the
 * owning branch, searching nested branches and, for prefabs, then the main branch from
 * DungeonManager.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

[AddComponentMenu("Dungeon/Branch")]
public class Branch : MonoBehaviour
{
	public Branch()
	{
	}

	/// <summary>
	/// Collects the portals this branch and its nested branches need, in this order: for each floor
	/// its shallower group, then its deeper group, then every nested branch's list appended at the
	/// end.
	/// </summary>
	public LinkedList<PortalRequirement> GeneratePortalRequirements()
	{
		LinkedList<PortalRequirement> portalRequirements = new LinkedList<PortalRequirement>();
		
		// check if the current unique tags are available
		if (!this.IsValidToGenerate())
		{
			return portalRequirements;
		}
		
		int numFloors = this.m_levelList.Count;
		
		// for each level
		string asset_PortalDeeper = "Portal/" + m_portalDeeper.name.Replace("(Clone)", string.Empty);
		string asset_PortalShallower = "Portal/" + m_portalShallower.name.Replace("(Clone)", string.Empty);
		// portalOffset counts the portal groups already emitted, so each group of
		// m_portalsPerLevel ids takes its own block and the two ends of a link swap their pair.
		// With 2 per level and 3 floors: floor 1 deeper gets (3,1),(4,2), floor 2 shallower
		// (1,3),(2,4), floor 2 deeper (7,5),(8,6), floor 3 shallower (5,7),(6,8).
		int portalOffset = 0;
		for (int i = 1; i <= numFloors; ++ i)
		{
			// generate names
			string currentLevelName = GetLevelName(this.name, i);
			
			// add shallower portal
			if (i > 1)
			{
				for (int j = 1; j <= m_portalsPerLevel; ++ j)
				{
					portalRequirements.AddLast(new PortalRequirement(
						asset_PortalShallower,
						currentLevelName,
						GetLevelName(this.name, i - 1),
						this.GetLevelPrefab(GetLevelName(this.name, i - 1)).displayName,
						j + (portalOffset - 1) * m_portalsPerLevel,
						j + portalOffset * m_portalsPerLevel));
				}
				++ portalOffset;
			}
			
			// add deeper portal
			if (i < numFloors)
			{
				for (int j = 1; j <= m_portalsPerLevel; ++ j)
				{
					portalRequirements.AddLast(new PortalRequirement(
						asset_PortalDeeper,
						currentLevelName,
						GetLevelName(this.name, i + 1),
						this.GetLevelPrefab(GetLevelName(this.name, i + 1)).displayName,
						j + (portalOffset + 1) * m_portalsPerLevel,
						j + portalOffset * m_portalsPerLevel));
				}
				++ portalOffset;
			}
			
			// reserve unique tags
			LinkedList<String> tags = this.GetLevelPrefab(currentLevelName).reservedUniqueTags;
			foreach (String tag in tags)
			{
				DungeonManager.ReserveUniqueTag(tag, currentLevelName);
			}
		}
		
		// add branchsets
		foreach (BranchSet branchSet in m_branchSets)
		{
			LinkedList<BranchSetEntry> branches = branchSet.GenerateBranches();
			
			// generate branches that will be inserted
			foreach (BranchSetEntry branchSetEntry in branches)
			{
				// Integer Random.Range excludes its upper bound, hence the +1 so maximumFloor can
				// be picked. The result is clamped to real floors: a range of 2 to 9 on a 5-floor
				// branch that rolls 7 places the branch on floor 5.
				int floorIndex = UnityEngine.Random.Range(branchSetEntry.minimumFloor, branchSetEntry.maximumFloor + 1);
				if (floorIndex < 1) { floorIndex = 1; }
				else if (floorIndex > numFloors) { floorIndex = numFloors; }
				foreach (PortalRequirement portalRequirement in branchSetEntry.branch.GeneratePortalRequirements(Branch.GetLevelName(this.name, floorIndex)))
				{
					portalRequirements.AddLast(portalRequirement);
				}
			}
		}
		
		return portalRequirements;
	}

	/// <summary>
	/// Builds a nested branch: an entrance on the parent level leading to this branch's first
	/// floor, and an exit on that first floor leading back. Both share one id from DungeonManager
	/// and come before this branch's own portals.
	/// </summary>
	public LinkedList<PortalRequirement> GeneratePortalRequirements(String parentLevelName)
	{
		LinkedList<PortalRequirement> portalRequirements = new LinkedList<PortalRequirement>();
		
		// skip the whole branch, entrance and exit included, when its unique tags are taken
		if (!this.IsValidToGenerate())
		{
			return portalRequirements;
		}
		
		// generate branch entrance and exit
		string branchEntranceAsset = "Portal/" + m_branchEntrance.name.Replace("(Clone)", string.Empty);
		string branchExitAsset = "Portal/" + m_branchExit.name.Replace("(Clone)", string.Empty);
		int branchPortalId = DungeonManager.RequestBranchPortalId();
		portalRequirements.AddLast(new PortalRequirement(
			branchEntranceAsset,
			parentLevelName,
			Branch.GetLevelName(this.name, 1),
			this.GetLevelPrefab(Branch.GetLevelName(this.name, 1)).displayName,
			branchPortalId,
			branchPortalId));
		portalRequirements.AddLast(new PortalRequirement(
			branchExitAsset,
			Branch.GetLevelName(this.name, 1),
			parentLevelName,
			this.GetLevelPrefab(parentLevelName).displayName,
			branchPortalId,
			branchPortalId));
		
		// generate the current branch as usual
		LinkedList<PortalRequirement> ourPortalRequirements = this.GeneratePortalRequirements();
		
		// if we only want to generate exit portals, then every shallower portal is converted to an exit portal leading back to the parent level
		if (m_onlyGenerateExits)
		{
			string asset_PortalShallower = "Portal/" + m_portalShallower.name.Replace("(Clone)", string.Empty);
			// The loop variable is changed in place, which the language allows only for a
			// reference type, so the objects in ourPortalRequirements are rewritten. Floor 1 has
			// no shallower portals, so only floors 2 and deeper gain these extra exits.
			foreach (PortalRequirement t in ourPortalRequirements)
			{
				if (t.assetPath == asset_PortalShallower)
				{
					t.assetPath = branchExitAsset;
					t.destination = parentLevelName;
					t.destinationDisplayName = this.GetLevelPrefab(parentLevelName).displayName;
					t.destinationPortalId = branchPortalId;
				}
			}
		}
		
		// add generated portal requirements
		foreach (PortalRequirement portalRequirement in ourPortalRequirements)
		{
			portalRequirements.AddLast(portalRequirement);
		}
		
		return portalRequirements;
	}
	
	public enum SearchDirection
	{
		Either,
		Deeper,
		Shallower,
	}

	/// <summary>
	/// Resolves a level name to its prefab: directly when the name's branch is this one, otherwise
	/// by recursing into nested branches, then by asking the main branch. Recursive calls pass
	/// Deeper so they never climb back to the main branch and loop. Only an Either call logs the
	/// missing-branch error.
	/// </summary>
	public Level GetLevelPrefab(String levelName, SearchDirection direction = SearchDirection.Either)
	{
		string branchName = Branch.GetBranchName(levelName);
		int floorNumber = Branch.GetFloorNumber(levelName);
		
		if (this.name == branchName)
		{
			// Names are one-based and m_levelList is zero-based, so "Caves_1" returns
			// m_levelList[0]. Floor 0 or a floor above Count logs an error and returns null.
			if (floorNumber >= 1 && floorNumber <= m_levelList.Count)
			{
				return m_levelList[floorNumber - 1];
			}
			else
			{
				Debug.LogError("Branch.GetLevelPrefab: " + branchName + " does not have a floor " + floorNumber + ".");
				return null;
			}
		}
		
		// search deeper branches
		if (direction == SearchDirection.Either || direction == SearchDirection.Deeper)
		{
			Level level = null;
			foreach (BranchSet t2 in this.m_branchSets)
			{
				foreach (BranchSetEntry t in t2.entries)
				{
					if (t.branch != null)
					{
						level = t.branch.GetLevelPrefab(levelName, SearchDirection.Deeper);
					}
					if (level != null)
					{
						return level;
					}
				}
			}
		}
		
		// search shallower branches
		if (this != DungeonManager.mainBranch)
		{
			if (direction == SearchDirection.Either || direction == SearchDirection.Shallower)
			{
				Branch main = DungeonManager.mainBranch;
				Level level = null;
				level = main.GetLevelPrefab(levelName, SearchDirection.Deeper);
				if (level != null)
				{
					return level;
				}
			}
		}
		
		if (direction == SearchDirection.Either)
		{
			Debug.LogError("Branch.GetLevelPrefab: " + branchName + " does not exist.");
		}
		
		return null;
	}
	
	/// <summary>
	/// "Caves(Clone)" and 3 give "Caves_3". Stripping the clone suffix lets names built from
	/// instantiated copies match names built from prefabs.
	/// </summary>
	public static String GetLevelName(String branchName, int floor)
	{
		return string.Concat(branchName.Replace("(Clone)", string.Empty), '_', floor.ToString());
	}
	
	/// <summary>
	/// Takes the text before the first underscore, so a branch name containing '_' cannot
	/// round-trip. A name with no '_' makes Remove(-1) throw ArgumentOutOfRangeException.
	/// </summary>
	public static String GetBranchName(String levelName)
	{
		return levelName.Remove(levelName.IndexOf('_'));
	}
	
	/// <summary>
	/// Parses everything after the first underscore, so "Caves_3" gives 3. Non-numeric text makes
	/// Convert.ToInt32 throw FormatException.
	/// </summary>
	public static int GetFloorNumber(String levelName)
	{
		return Convert.ToInt32(levelName.Substring(levelName.IndexOf('_') + 1));
	}

	/// <summary>
	/// Returns false as soon as any unique tag reserved by any of this branch's levels is
	/// unavailable. A branch whose levels reserve no tags is valid.
	/// </summary>
	public bool IsValidToGenerate()
	{
		LinkedList<String> tags = new LinkedList<String>();
		foreach (Level level in this.m_levelList)
		{
			foreach (String unique in level.reservedUniqueTags)
			{
				tags.AddLast(unique);
			}
		}
		
		foreach (String tag in tags)
		{
			if (!DungeonManager.IsUniqueAvailable(tag, string.Empty))
			{
				return false;
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// For a level outside this branch, searches nested branches quietly and logs only at the top
	/// call. Unlike GetLevelPrefab, it never asks the main branch.
	/// </summary>
	public SpawnTable SelectSpawnTable(String levelName, SpawnTableType spawnTableType, bool failQuietly = false)
	{
		string branchName = Branch.GetBranchName(levelName);
		if (this.name != branchName)
		{
			// search branches
			SpawnTable table = null;
			foreach (BranchSet t2 in this.m_branchSets)
			{
				foreach (BranchSetEntry t in t2.entries)
				{
					if (t.branch != null)
					{
						table = t.branch.SelectSpawnTable(levelName, spawnTableType, true);
					}
					if (table != null)
					{
						return table;
					}
				}
			}
			
			if (!failQuietly)
			{
				Debug.LogError("Branch.SelectSpawnTable: " + branchName + " does not exist.");
			}
			return null;
		}
		
		int floorNumber = Branch.GetFloorNumber(levelName) - 1; // off by one...
		
		// chance to deepen floor
		if (spawnTableType == SpawnTableType.Character)
		{
			bool chanceSucceeded = false;
			// Each roll of at most 3 on 1 to 100 (3%) moves one floor deeper and repeats while it
			// succeeds, but only from index m_firstOODLevelByIndex on. With that index at 2,
			// "Caves_4" starts at 3, and two successes in a row select index 5.
			while (UnityEngine.Random.Range(1, 101) <= 3 && floorNumber >= m_firstOODLevelByIndex)
			{
				floorNumber ++;
				chanceSucceeded = true;
			}
			
			// chance to shallow floor
			if (!chanceSucceeded)
			{
				// Runs only when no deepening happened: each 20% roll moves one floor shallower.
				// It stops once below 0, and the clamp after it brings the index back to 0.
				while (UnityEngine.Random.Range(1, 101) <= 20)
				{
					floorNumber -= 1;
					if (floorNumber < 0)
					{
						break;
					}
				}
			}
		}
		
		if (floorNumber < 0)
		{
			floorNumber = 0;
		}
		
		switch (spawnTableType)
		{
			case SpawnTableType.Character:
			{
				// Floors deeper than the table list reuse its last entry, so index 7 with 5 tables
				// returns the table at index 4.
				if (floorNumber >= m_characterSpawnTable.Count)
				{
					floorNumber = m_characterSpawnTable.Count - 1;
				}
				return m_characterSpawnTable[floorNumber];
			}
			case SpawnTableType.Item:
			{
				if (floorNumber >= m_itemSpawnTable.Count)
				{
					floorNumber = m_itemSpawnTable.Count - 1;
				}
				return m_itemSpawnTable[floorNumber];
			}
		}
		
		// Reached for any SpawnTableType other than Character and Item.
		return null;
	}
	
	//
	// Variables.
	//
	
	[SerializeField]
	protected Portal m_branchEntrance;
	
	/// <summary>
	/// Its name gives the asset path for the exit to the parent level, and for shallower portals
	/// rewritten when m_onlyGenerateExits is set.
	/// </summary>
	[SerializeField]
	protected Portal m_branchExit;
	
	/// <summary>
	/// When set, shallower portals on floors below the first lead to the parent level instead of
	/// one floor up.
	/// </summary>
	[SerializeField]
	protected bool m_onlyGenerateExits;
	
	[SerializeField]
	protected Portal m_portalDeeper;
	
	[SerializeField]
	protected Portal m_portalShallower;
	
	/// <summary>
	/// Floors in order, with index 0 as floor 1. The count sets how many floors are generated.
	/// </summary>
	[SerializeField]
	protected List<Level> m_levelList = new List<Level>();

	[SerializeField]
	protected List<BranchSet> m_branchSets = new List<BranchSet>();
	
	/// <summary>
	/// Portals per link between adjacent floors in each direction. This also sets the size of each
	/// id block.
	/// </summary>
	[SerializeField]
	protected int m_portalsPerLevel = 2;
	
	/// <summary>
	/// Zero-based floor index from which SelectSpawnTable lets character tables roll deeper.
	/// </summary>
	[SerializeField]
	protected int m_firstOODLevelByIndex;
	
	/// <summary>
	/// Indexed by zero-based floor; the last entry serves all deeper floors, as does the item list
	/// below.
	/// </summary>
	[SerializeField]
	protected List<SpawnTable> m_characterSpawnTable = new List<SpawnTable>();
	
	[SerializeField]
	protected List<SpawnTable> m_itemSpawnTable = new List<SpawnTable>();
}
