/*
 * Holds the dungeon's run-wide state in static fields: created levels, portal requirements,
 * unique-tag bookkeeping, the uid and branch-portal counters, the aura tick counter and the
 * end-of-run player result. Awake stores the scene instance, which gives the static methods access
 * to the serialized main branch; Initialize starts a fresh run and LoadFromXml restores a saved
 * one. After either, ActivateLevel builds a level from its prefab on the first visit and reloads
 * it from its save file on later visits. The spawning methods pick entities from the branch's
 * spawn tables, place them on open cells and, for characters, set a leader and apply random
 * character modifiers. SaveToXml writes the same state back to Dungeon.xml.
 */
using UnityEngine;
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;

[AddComponentMenu("Dungeon/Dungeon Manager")]
public class DungeonManager : MonoBehaviour
{
	// Constants

	// The duration of the one dungeon auraTick cycle (commonly referred to as a 'dungeon turn')
	public const int	k_auraTickCycle = 10;

	// The assigned portal id number for the next branch portal that is created
	public const int	k_firstBranchPortalId = 10000;

	/// <summary>
	/// Starting value for the uid counter; Initialize and LoadFromXml reset m_nextUid to it, so it
	/// is the first uid RequestUid hands out before a saved nextUid is read.
	/// </summary>
	public const int	k_firstUid = 1;
	public const int 	k_noUid = -1;

	// Public Methods
	public static Level ActivateFirstLevel()
	{
		// Level names come from the main branch's name plus a depth, and depth 1 is used as the
		// first level.
		string firstLevelName = Branch.GetLevelName(m_instance.m_mainBranch.name, 1);
		return ActivateLevel(firstLevelName);
	}

	/// <summary>
	/// A level in createdLevels counts as visited: the first visit instantiates the branch's prefab
	/// and the name is recorded, and later visits rebuild the level from its own save file through
	/// Level.CreateFromXmlFile instead. The new-level path also passes the level every portal
	/// requirement whose levelRequired matches its name, so those portals can be placed while it is
	/// created. Both paths update the active level name and display name.
	/// </summary>
	public static Level ActivateLevel(string levelName)
	{
		DemonAutoExplorer.Clear();

		if (createdLevels.Contains(levelName) == false)
		{
			// Update level based ability cooldowns
			if (Demon.player != null && (Demon.player.abilitySet != null))
			{
				// Cooldowns that count down per new level are only advanced on a first visit, not
				// when returning to a level already created.
				Demon.player.abilitySet.ReduceNewLevelBasedCooldowns();
			}

			// See what portal requirements this level has
			LinkedList<PortalRequirement> reqList = new LinkedList<PortalRequirement>();
			foreach (PortalRequirement req in m_portalRequirements)
			{
				if (req.levelRequired == levelName)
				{
					reqList.AddLast(req);
				}
			}

			Level levelPrefab = m_instance.m_mainBranch.GetLevelPrefab(levelName, Branch.SearchDirection.Either);

			if (levelPrefab == null)
			{
				// On a missing prefab the currently active level is returned unchanged, and the
				// name is not added to createdLevels, so a later call will try the prefab again.
				Debug.LogError("Level.ActivateLevel: The new level prefab requested (" + levelName + ") came back null!");
				return Demon.activeLevel;
			}

			// Only set on the first-visit path, so it names the most recently created level, not
			// the most recently entered one.
			m_lastNewLevel = levelPrefab.displayName;

			Level instantiatedLevel = (Level)Instantiate(levelPrefab);
			instantiatedLevel.levelName = levelName;
			// The name is recorded before Create runs, so anything during creation that checks
			// createdLevels already sees this level as created.
			createdLevels.AddLast(levelName);

			// Create the (de)activated level
			instantiatedLevel.Create(reqList);

			// Keep track of level names
			m_activeLevel = levelName;
			m_activeLevelDisplayName = instantiatedLevel.displayName;

			return instantiatedLevel;
		}
		else
		{
			Level loadedLevel = Level.CreateFromXmlFile(levelName);

			// Keep track of level names
			m_activeLevel = levelName;
			m_activeLevelDisplayName = loadedLevel.displayName;

			return loadedLevel;
		}
	}

	/// <summary>
	/// Counts ticks and fires one aura tick reaction on the active level per full cycle of
	/// k_auraTickCycle ticks, but only while the party is in combat or not fully rested. The
	/// counter keeps running either way, so a cycle that passes while the party is rested and out
	/// of combat is simply skipped.
	/// </summary>
	public static void ElapseGameTick()
	{
		m_auraTick++;

		if (m_auraTick >= k_auraTickCycle)
		{
			if (Demon.player.playerController.IsPartyInCombat() || (Demon.player.playerController.IsPartyFullyRested(true, false, true) == false))
			{
				Demon.activeLevel.ReactTo(ReactionType.AuraTick, null, null);
			}
			// Subtracting the cycle length instead of zeroing keeps any surplus: a loaded counter
			// of 13 leaves 3 after this tick fires.
			m_auraTick -= k_auraTickCycle;
		}
	}

	/// <summary>
	/// Filters possiblePositions down to cells that are open, visible from centerPosition, and have
	/// at least numberOfSpawns open cells within radius that they can see. Example: with
	/// numberOfSpawns 3, a candidate is kept as soon as its third qualifying neighbour is found. A
	/// radius of zero or less returns null, and a numberOfSpawns of zero or less returns the input
	/// list itself without any filtering.
	/// </summary>
	public static LinkedList<IVector2> GetValidSpawnPositions(IVector2 centerPosition, LinkedList<IVector2> possiblePositions, int numberOfSpawns, int radius = 2)
	{
		LinkedList<IVector2> validPositions = new LinkedList<IVector2>();

		if (radius <= 0)
		{
			return null;
		}

		if (numberOfSpawns <= 0)
		{
			return possiblePositions;
		}

		foreach (IVector2 candidatePosition in possiblePositions)
		{
			Cell candidateCell = Demon.activeLevel.GetCell(candidatePosition);
			if ((candidateCell == null) || (candidateCell.collision))
			{
				continue;
			}

			if (SightUtility.CanSee(null, centerPosition, candidatePosition) == false)
			{
				continue;
			}
			
			// The inner loop breaks on the first moment the count is reached, so each candidate is
			// added at most once.
			LinkedList<IVector2> surroundingPositions = GridUtility.GetPositionsAroundPoint(candidatePosition, 0, radius);
			int numberOfEligibleSpawns = 0;

			foreach (IVector2 surroundingPosition in surroundingPositions)
			{
				Cell surroundingCell = Demon.activeLevel.GetCell(surroundingPosition);
				if ((surroundingCell == null) || (surroundingCell.collision))
				{
					continue;
				}
				
				if (SightUtility.CanSee(null, candidatePosition, surroundingPosition) == false)
				{
					continue;
				}
				
				numberOfEligibleSpawns++;
				if (numberOfEligibleSpawns >= numberOfSpawns)
				{
					validPositions.AddLast(candidatePosition);
					break;
				}
			}
		}

		return validPositions;
	}

	/// <summary>
	/// Starts a new run: every field is reset, and then a game id is taken from PlayerPrefs.
	/// m_instance must already be set by Awake, because the portal requirements are generated from
	/// the serialized main branch.
	/// </summary>
	public static void Initialize()
	{
		m_activeLevel = string.Empty;
		m_activeLevelDisplayName = string.Empty;
		m_auraTick = 0;
		m_createdLevels = new LinkedList<string>();
		// The default of 1000 applies only when no id was ever stored. The value written back
		// below is one higher, so every later call gets a new id.
		m_gameId = PlayerPrefs.GetInt("NextDemonGameId", 1000);
		m_lastNewLevel = string.Empty;
		m_nextBranchPortalId = k_firstBranchPortalId;
		m_nextUid = k_firstUid;
		m_playerAlive = false;
		m_playerWinner = false;
		m_portalRequirements = new LinkedList<PortalRequirement>();
		m_reservedUniqueTags = new Dictionary<string, string>();
		m_usedUniqueTags = new LinkedList<string>();
		m_winnerCycle = 1;
		m_winnerScore = 0;

		// Update and save the next demon game id
		PlayerPrefs.SetInt("NextDemonGameId", m_gameId + 1);

		// This replaces the empty list created a few lines above, so the requirements always come
		// from the branch for a new run.
		m_portalRequirements = m_instance.m_mainBranch.GeneratePortalRequirements();
	}

	/// <summary>
	/// A non-unique entity is always available. A unique one is unavailable if its tag was already
	/// used, or if it is reserved for a level other than levelName. Passing an empty levelName
	/// skips the reservation check and tests only for prior use.
	/// </summary>
	public static bool IsUniqueAvailable(Entity entity, string levelName)
	{
		if (entity.unique == true)
		{
			if (m_usedUniqueTags.Contains(entity.uniqueTag) == true)
			{
				return false;
			}
			else if ((levelName != string.Empty) && (m_reservedUniqueTags.ContainsKey(entity.uniqueTag) == true) && (m_reservedUniqueTags[entity.uniqueTag] != levelName))
			{
				return false;
			}
		}
		
		return true;
	}

	/// <summary>
	/// Same rule as the entity overload, keyed by tag; an empty tag is treated as not unique and
	/// returns true.
	/// </summary>
	public static bool IsUniqueAvailable(string uniqueTag, string levelName)
	{
		if (uniqueTag != string.Empty)
		{
			if (m_usedUniqueTags.Contains(uniqueTag) == true)
			{
				return false;
			}
			else if ((levelName != string.Empty) && (m_reservedUniqueTags.ContainsKey(uniqueTag) == true) && (m_reservedUniqueTags[uniqueTag] != levelName))
			{
				return false;
			}
		}
		
		return true;
	}

	/// <summary>
	/// Resets the same state Initialize resets, then overwrites it from Dungeon.xml. If the file
	/// does not exist, null is returned with that reset state, and gameId, auraTick and the player
	/// result keep their previous values. Elements the switch does not name (playerLevel,
	/// playerName, relicName, which SaveToXml writes) are ignored. When activateLevel is true, the
	/// saved active level is reopened through ActivateLevel.
	/// </summary>
	public static Level LoadFromXml(bool activateLevel)
	{
		// Set defaults first
		m_activeLevel = string.Empty;
		m_activeLevelDisplayName = string.Empty;
		m_createdLevels = new LinkedList<string>();
		m_lastNewLevel = string.Empty;
		m_nextBranchPortalId = k_firstBranchPortalId;
		m_nextUid = k_firstUid;
		m_portalRequirements = new LinkedList<PortalRequirement>();
		m_reservedUniqueTags = new Dictionary<string, string>();
		m_usedUniqueTags = new LinkedList<string>();

		if (File.Exists(SaveManager.saveDirectory + "Dungeon.xml") == false)
		{
			return null;
		}

		// Load from XML file
		XmlDocument document = XmlUtility.LoadXmlDocumentFromBinary(SaveManager.saveDirectory + "Dungeon.xml");
		XmlNode dungeonNode = document.GetElementsByTagName("Dungeon")[0];

		foreach (XmlNode child in dungeonNode.ChildNodes)
		{
			switch (child.Name)
			{
				case "gameId":
					m_gameId = System.Convert.ToInt32(child.InnerText);
					break;
				case "auraTick":
					m_auraTick = System.Convert.ToInt32(child.InnerText);
					break;
				case "activeLevel":
					m_activeLevel = child.InnerText;
					break;
				case "activeLevelDisplayName":
					m_activeLevelDisplayName = child.InnerText;
					break;
				case "lastNewLevel":
					m_lastNewLevel = child.InnerText;
					break;
				case "nextBranchPortalUid":
					m_nextBranchPortalId = System.Convert.ToInt32(child.InnerText);
					break;
				case "nextUid":
					m_nextUid = System.Convert.ToInt32(child.InnerText);
					break;
				case "playerAlive":
					string isPlayerAlive = child.InnerText;
					// Anything other than the exact lower-case text "true" loads as false, which
					// matches the strings SaveToXml writes.
					if (isPlayerAlive == "true")
					{
						m_playerAlive = true;
					}
					else
					{
						m_playerAlive = false;
					}
					break;
				case "playerWinner":
					string isPlayerWinner = child.InnerText;
					if (isPlayerWinner == "true")
					{
						m_playerWinner = true;
					}
					else
					{
						m_playerWinner = false;
					}
					break;
				case "winnerCycle":
					m_winnerCycle = System.Convert.ToInt32(child.InnerText);
					break;
				case "winnerScore":
					m_winnerScore = System.Convert.ToInt32(child.InnerText);
					break;
				case "CreatedLevels":
					foreach (XmlNode levelNode in child.ChildNodes)
					{
						if (levelNode.Name == "createdLevel")
						{
							m_createdLevels.AddLast(levelNode.InnerText);
						}
					}
					break;
				case "PortalRequirements":
					foreach (XmlNode requirementNode in child.ChildNodes)
					{
						if (requirementNode.Name == "PortalRequirement")
						{
							PortalRequirement portalRequirement = new PortalRequirement();
							portalRequirement.LoadFromXmlNode(requirementNode);
							m_portalRequirements.AddLast(portalRequirement);
						}
					}
					break;
				case "UsedUniqueTags":
					foreach (XmlNode uniqueNode in child.ChildNodes)
					{
						if (uniqueNode.Name == "usedUniqueTag")
						{
							m_usedUniqueTags.AddLast(uniqueNode.InnerText);
						}
					}
					break;
				case "ReservedUniqueTags":
					foreach (XmlNode reservedNode in child.ChildNodes)
					{
						if (reservedNode.Name == "ReservedUniqueTag")
						{
							string tag = string.Empty;
							string holder = string.Empty;

							foreach (XmlNode tagChild in reservedNode.ChildNodes)
							{
								switch (tagChild.Name)
								{
									case "uniqueTag":
										tag = tagChild.InnerText;
										break;
									case "reservationHolder":
										holder = tagChild.InnerText;
										break;
								}
							}

							// A reservation is restored only when both the tag and its holding
							// level are present and non-empty. Dictionary.Add throws if the same
							// tag appears twice in the file.
							if ((tag != string.Empty) && (holder != string.Empty))
							{
								m_reservedUniqueTags.Add(tag, holder);
							}
						}
					}
					break;
			}
		}

		// Activate the level (if requested)
		if (activateLevel == true)
		{
			return ActivateLevel(m_activeLevel);
		}

		return null;
	}
	
	/// <summary>
	/// Marks a tag as used so IsUniqueAvailable rejects it from then on. Empty tags and tags
	/// already in the list are ignored, so the list holds no duplicates.
	/// </summary>
	public static void RegisterUniqueTag(string uniqueTag)
	{
		if (uniqueTag != string.Empty)
		{
			if (m_usedUniqueTags.Contains(uniqueTag) == false)
			{
				m_usedUniqueTags.AddLast(uniqueTag);
			}
		}
	}

	/// <summary>
	/// Ties a unique tag to one level, so IsUniqueAvailable refuses it for every other level. A tag
	/// that is already reserved or already used is left as it is, and only a warning is logged.
	/// </summary>
	public static void ReserveUniqueTag(string uniqueTag, string levelName)
	{
		if ((m_reservedUniqueTags.ContainsKey(uniqueTag)) || (m_usedUniqueTags.Contains(uniqueTag)))
		{
			Debug.LogWarning("DungeonManager.ReserveUniqueTag: " + uniqueTag + " has already been reserved or used!");
			return;
		}

		m_reservedUniqueTags.Add(uniqueTag, levelName);
	}

	/// <summary>
	/// Returns the current counter and then advances it: the first call after a reset returns
	/// 10000, the next returns 10001.
	/// </summary>
	public static int RequestBranchPortalId()
	{
		m_nextBranchPortalId++;
		return m_nextBranchPortalId - 1;
	}

	/// <summary>
	/// Assigns the next uid and, for unique entities, registers the entity's tag as used. The uid
	/// must be accepted before the tag is registered.
	/// </summary>
	public static void RequestUid(Entity entity)
	{
		// Give entity a unique id
		entity.uid = m_nextUid;
		// Reading the uid back right after setting it is how a refusal is detected. The counter
		// only advances when the value was kept, so a refused uid is offered to the next caller.
		if (entity.uid == m_nextUid)
		{
			m_nextUid++;
		}
		else
		{
			Debug.LogError("DungeonManager.RequestUid: " + entity.name + " rejected the provided uid of " + m_nextUid);
			return;
		}

		// If the entity is 'unique', register its unique tag
		if (entity.unique == true)
		{
			// The empty level name limits this to the used-tag check; a reservation held by any
			// level does not block registering here.
			if (IsUniqueAvailable(entity.uniqueTag, string.Empty) == false)
			{
				Debug.LogError("DungeonManager.RequestUid: " + entity.name + " is unique and has already been registered before!");
				return;
			}

			RegisterUniqueTag(entity.uniqueTag);
		}
	}
	
	/// <summary>
	/// Writes the dungeon state, and a summary of the player, to Dungeon.xml through SaveManager.
	/// The element names match the ones LoadFromXml reads.
	/// </summary>
	public static void SaveToXml()
	{
		// Get xml node
		XmlDocument document = XmlUtility.CreateXmlDocument();
		XmlNode dungeonNode = document.CreateElement("Dungeon");

		XmlUtility.AddInnerTextNode(dungeonNode, "gameId", m_gameId.ToString());
		XmlUtility.AddInnerTextNode(dungeonNode, "auraTick", m_auraTick.ToString());
		XmlUtility.AddInnerTextNode(dungeonNode, "activeLevel", m_activeLevel);
		XmlUtility.AddInnerTextNode(dungeonNode, "activeLevelDisplayName", m_activeLevelDisplayName);
		XmlUtility.AddInnerTextNode(dungeonNode, "lastNewLevel", m_lastNewLevel);
		XmlUtility.AddInnerTextNode(dungeonNode, "nextBranchPortalUid", m_nextBranchPortalId.ToString());
		XmlUtility.AddInnerTextNode(dungeonNode, "nextUid", m_nextUid.ToString());

		// With no player object, the save records the player as not alive.
		if ((Demon.player != null) && Demon.player.IsAlive())
		{
			XmlUtility.AddInnerTextNode(dungeonNode, "playerAlive", "true");
		}
		else
		{
            XmlUtility.AddInnerTextNode(dungeonNode, "playerAlive", "false");
		}

		// A winner flag is only written as true for a living player, so a dead winner saves as
		// false.
		if ((Demon.player != null) && Demon.player.IsAlive() && Demon.player.winner)
		{
			XmlUtility.AddInnerTextNode(dungeonNode, "playerWinner", "true");
		}
		else
		{
			XmlUtility.AddInnerTextNode(dungeonNode, "playerWinner", "false");
		}

		// The winner cycle and score are taken from the player, not from the stored fields. When
		// there is no player they are not written, and a later load keeps whatever values were
		// already set.
		if (Demon.player != null)
		{
			XmlUtility.AddInnerTextNode(dungeonNode, "playerLevel", Demon.player.attributes.displayLevel.ToString());
			XmlUtility.AddInnerTextNode(dungeonNode, "playerName", Demon.player.properName);
			XmlUtility.AddInnerTextNode(dungeonNode, "relicName", Demon.player.relicName);
			XmlUtility.AddInnerTextNode(dungeonNode, "winnerCycle", Demon.player.cycle.ToString());
			XmlUtility.AddInnerTextNode(dungeonNode, "winnerScore", Demon.player.score.ToString());
		}

		XmlNode levelsNode = document.CreateElement("CreatedLevels");
		foreach (string levelName in m_createdLevels)
		{
			XmlUtility.AddInnerTextNode(levelsNode, "createdLevel", levelName);
		}

		XmlNode requirementsNode = document.CreateElement("PortalRequirements");
		foreach (PortalRequirement requirement in m_portalRequirements)
		{
			XmlNode requirementNode = requirement.SaveToXmlNode(document);
			requirementsNode.AppendChild(requirementNode);
		}

		XmlNode usedTagsNode = document.CreateElement("UsedUniqueTags");
		foreach (string tag in m_usedUniqueTags)
		{
			XmlUtility.AddInnerTextNode(usedTagsNode, "usedUniqueTag", tag);
		}

		XmlNode reservedTagsNode = document.CreateElement("ReservedUniqueTags");
		foreach (KeyValuePair<string, string> reservedTag in m_reservedUniqueTags)
		{
			XmlNode reservedTagNode = document.CreateElement("ReservedUniqueTag");
			XmlUtility.AddInnerTextNode(reservedTagNode, "uniqueTag", reservedTag.Key);
			XmlUtility.AddInnerTextNode(reservedTagNode, "reservationHolder", reservedTag.Value);

			reservedTagsNode.AppendChild(reservedTagNode);
		}

		dungeonNode.AppendChild(levelsNode);
		dungeonNode.AppendChild(requirementsNode);
		dungeonNode.AppendChild(usedTagsNode);
		dungeonNode.AppendChild(reservedTagsNode);

		document.AppendChild(dungeonNode);
		SaveManager.UpdateFile(SaveManager.saveDirectory + "Dungeon.xml", document);
	}

	/// <summary>
	/// Rolls the active level's item spawn table once and returns one of the results, chosen
	/// uniformly at random. It returns null when the roll is empty.
	/// </summary>
	public static Item RandomItemForLevel()
	{
		Item randomItem = null;
		SpawnTable spawnTable = m_instance.m_mainBranch.SelectSpawnTable(Demon.activeLevel.levelName, SpawnTableType.Item, false);

		LinkedList<Entity> spawnResults = new LinkedList<Entity>();
		spawnTable.GetSpawnResult(spawnResults, Demon.activeLevel.levelName);
		List<Entity> spawnResultsList = new List<Entity>(spawnResults);

		if (spawnResultsList.Count > 0)
		{
			// The int overload of Random.Range excludes its upper bound, so the index is always
			// within the list. The "as" cast yields null if the chosen entity is not an Item.
			randomItem = spawnResultsList[UnityEngine.Random.Range(0, spawnResultsList.Count)] as Item;
		}

		return randomItem;
	}

	/// <summary>
	/// Like RandomItemForLevel but for the character table, keeping only results that have a
	/// captureable component before one is picked at random.
	/// </summary>
	public static Character RandomDemonForLevel()
	{
		Character randomDemon = null;

		// Figure out possible spawns
		SpawnTable spawnTable = m_instance.m_mainBranch.SelectSpawnTable(Demon.activeLevel.levelName, SpawnTableType.Character, false);

		// Make sure the results are demons
		LinkedList<Entity> spawnResults = new LinkedList<Entity>();
		spawnTable.GetSpawnResult(spawnResults, Demon.activeLevel.levelName);

		LinkedList<Entity> demonSpawnResults = new LinkedList<Entity>();
		foreach (Entity spawnResult in spawnResults)
		{
			if (spawnResult.captureable != null)
			{
				demonSpawnResults.AddLast(spawnResult);
			}
		}
		
		List<Entity> spawnResultsList = new List<Entity>(demonSpawnResults);

		// Return a random demon
		if (spawnResultsList.Count > 0)
		{
			randomDemon = spawnResultsList[UnityEngine.Random.Range(0, spawnResultsList.Count)] as Character;
		}

		return randomDemon;
	}

	/// <summary>
	/// Picks one of the learned abilities of a random demon from the level's spawn table. It
	/// returns null when there is no demon, no ability set, or no learned ability.
	/// </summary>
	public static Ability RandomDemonAbilityForLevel()
	{
		Ability randomAbility = null;

		Character randomDemon = RandomDemonForLevel();

		if ((randomDemon == null) || (randomDemon.abilitySet == null))
		{
			return null;
		}

		if (randomDemon.abilitySet.GetAllLearnedAbilities().Count > 0)
		{
			randomAbility = randomDemon.abilitySet.GetAllLearnedAbilities()[UnityEngine.Random.Range(0, randomDemon.abilitySet.GetAllLearnedAbilities().Count)];
		}

		return randomAbility;
	}

	/// <summary>
	/// Picks a random character modifier of the active level, and then a random ability from that
	/// modifier's list. It returns null when the level has no modifiers or the chosen one has no
	/// abilities.
	/// </summary>
	public static Ability RandomModifierAbilityForLevel()
	{
		Ability randomAbility = null;
		CharacterModifier randomModifier = null;

		if (Demon.activeLevel.characterModifiers.Count > 0)
		{
			randomModifier = Demon.activeLevel.characterModifiers[UnityEngine.Random.Range(0, Demon.activeLevel.characterModifiers.Count)];
		}

		if ((randomModifier == null) || (randomModifier.abilityList.Count == 0))
		{
			return null;
		}

		randomAbility = randomModifier.abilityList[UnityEngine.Random.Range(0, randomModifier.abilityList.Count)];
		return randomAbility;
	}

	/// <summary>
	/// Rolls the level's table of the given type and places the results around position. An empty
	/// roll counts as success. Characters succeed when at least one was placed; items use
	/// SpawnItems' result. Any other table type returns false.
	/// </summary>
	public static bool Spawn(Level level, IVector2 position, SpawnTableType spawnTableType, bool afterMarket = false)
	{
		// Grab a spawn table
		SpawnTable spawnTable = m_instance.m_mainBranch.SelectSpawnTable(level.levelName, spawnTableType, false);

		// Spawn table results
		LinkedList<Entity> spawnResults = new LinkedList<Entity>();
		spawnTable.GetSpawnResult(spawnResults, level.levelName);

		if (spawnResults.Count == 0)
		{
			return true;
		}

		// Spawn accordingly
		switch (spawnTableType)
		{
			case SpawnTableType.Character:
                LinkedList<Entity> spawnedEntities = SpawnCharacters(level, spawnResults, position, afterMarket);
				return spawnedEntities.Count > 0 ? true : false;

			case SpawnTableType.Item:
				return SpawnItems(level, spawnResults, position, afterMarket);
		}

		// Didn't spawn
		return false;
	}

	/// <summary>
	/// Places every entity in entitiesToSpawn on cells within radius 2 of position that are open
	/// and visible from it, consuming the list from the front. If there are fewer open cells than
	/// entities, nothing is spawned and an empty list is returned. The returned list is in reverse
	/// spawn order, because each new entity is added at the front.
	/// </summary>
	public static LinkedList<Entity> SpawnCharacters(Level level, LinkedList<Entity> entitiesToSpawn, IVector2 position, bool afterMarket)
	{
		// Find open positions
		LinkedList<IVector2> positionsAroundDestination = GridUtility.GetPositionsAroundPoint(position, 0, 2);
		LinkedList<IVector2> openPositions = new LinkedList<IVector2>();
		
		foreach (IVector2 candidatePosition in positionsAroundDestination)
		{
			Cell candidateCell = level.GetCell(candidatePosition);
			
			// Not valid if not a cell
			if (candidateCell == null)
			{
				continue;
			}
			
			// Not valid if it isn't an 'open' spot
			if (candidateCell.collision == true)
			{
				continue;
			}
			
			// Not valid if it can't see the 'destination' spot
			if (SightUtility.CanSee(null, position, candidatePosition) == false)
			{
				continue;
			}
			
			openPositions.AddLast(candidatePosition);
		}
		
		// Make sure we have enough open slots
		if (openPositions.Count < entitiesToSpawn.Count)
		{
			return new LinkedList<Entity>();
		}
		
		// Spawn an entity in each open position
        LinkedList<Entity> spawnedEntities = new LinkedList<Entity>();
        Entity leader = null;
        int leaderLevel = 0;

        foreach (IVector2 candidatePosition in openPositions)
		{
			// The open-cell count was checked above, so the loop always ends by the break below,
			// with every entity placed on its own cell.
			Entity newEntity = (Entity)Instantiate(entitiesToSpawn.First.Value);
			newEntity.Initialize();

			// Add entity to the level at the chosen location
			if (afterMarket == false)
			{
				level.AddEntity(newEntity, candidatePosition);
			}

			// The new entity event enters the party after a market event ('delayed initialization')
			else
			{
				// Spawn a sweet cloud of sparkles
				Vfx summonVfx = CommonVfxSet.Get(CommonVfxId.SummonCloud);
				summonVfx.position = candidatePosition;
				Demon.QueueResult(new ActivateVfxResult(summonVfx));

				Demon.QueueResult(new AddEntityToLevelResult(newEntity, candidatePosition));
			}

            // If the spawned entity is a summoner, do 'initial' deployment
            Summoner summoner = newEntity as Summoner;
            if (summoner != null)
            {
                Demon.QueueResult(new InitialDeploymentResult(summoner));
            }

            // The caller's list is emptied as entities are placed, so it cannot be reused after
            // this call.
            entitiesToSpawn.RemoveFirst();

            // Keep track of all spawned entities so we can possibly mult-class them later
            spawnedEntities.AddFirst(newEntity);

            // The group's leader is the highest level entity, with unique entities counted 100 levels higher
            if (newEntity.attributes != null)
            {
                // The leader is the entity with the highest score. A unique entity scores its
                // level plus 100, so levels 5, 8 and a unique at level 3 give scores of 5, 8 and
                // 103, and the unique wins. An entity at level 0 or without attributes never
                // becomes leader, so leader can stay null.
                if (newEntity.attributes.currentLevel > leaderLevel)
                {
                    leader = newEntity;
                    leaderLevel = newEntity.attributes.currentLevel;
                }

                if ((newEntity.unique == true) && (newEntity.attributes.currentLevel + 100 > leaderLevel))
                {
                    leader = newEntity;
                    leaderLevel = newEntity.attributes.currentLevel + 100;
                }
            }

            // Stop if we are done with the spawn table results
			if (entitiesToSpawn.Count <= 0)
			{
				break;
			}
		}

        // Set leader/follower relationships
        foreach (Entity entity in spawnedEntities)
        {
            // Every non-leader with an AI controller follows the leader. If no leader was found,
            // their leader is set to null.
            if (entity != leader)
            {
                if (entity.aiController != null)
                {
                    entity.aiController.leader = leader;
                }
            }
        }

        // Group modifiers
        Character leaderCharacter = leader as Character;

        // The leader's bonuses raise the chance of the group roll and of the per-entity rolls
        // below.
        int globalGroupAdjustment = 0;
        int globalCharacterAdjustment = 0;

        if (leaderCharacter != null)
        {
            globalGroupAdjustment = leaderCharacter.groupModifierAdjustIfLeader;
            globalCharacterAdjustment = leaderCharacter.characterModifierAdjustIfLeader;
        }

        // - Attempt To Modify The Whole Group First
        bool wasModified = false;

        // Range(1, 101) gives a roll from 1 to 100, so the chance is a percentage. A group chance
        // of 20 with a leader bonus of 5 passes on rolls up to 25, or 25% of the time.
        if ((level.characterModifiers.Count > 0) && (UnityEngine.Random.Range(1, 101) <= level.modifiedGroupChance + globalGroupAdjustment))
        {
            List<CharacterModifier> validModifiers = new List<CharacterModifier>(level.characterModifiers);

            // Modifiers are drawn without replacement until one accepts the whole group, so each
            // modifier is tried at most once.
            while ((wasModified == false) && (validModifiers.Count > 0))
            {
                int randIndex = UnityEngine.Random.Range(0, validModifiers.Count);
                CharacterModifier randModifier = validModifiers[randIndex];
                validModifiers.RemoveAt(randIndex);

                wasModified = randModifier.Apply(spawnedEntities, false, true);
            }
        }

        // - Character Modifiers For Each Spawned Entity
        if ((wasModified == false) && (level.characterModifiers.Count > 0))
        {
            // The per-entity pass only runs if no group modifier was applied. Each entity then
            // gets its own percentage roll and the same draw-until-accepted search.
            foreach (Entity entity in spawnedEntities)
            {
                // Should we try to modify this minoin'?
                if (UnityEngine.Random.Range(1, 101) > level.modifiedCharacterChance + globalCharacterAdjustment)
                {
                    continue;
                }

                // Apply an available modifier
                List<CharacterModifier> validModifiers = new List<CharacterModifier>(level.characterModifiers);
                wasModified = false;

                while ((wasModified == false) && (validModifiers.Count > 0))
                {
                    int randIndex = UnityEngine.Random.Range(0, validModifiers.Count);
                    CharacterModifier randModifier = validModifiers[randIndex];
                    validModifiers.RemoveAt(randIndex);

                    wasModified = randModifier.Apply(entity, false, true);
                }
            }
        }

        return spawnedEntities;
    }

	/// <summary>
	/// Places items on cells of the 5 by 5 square around position that are not solid, are visible
	/// from position, and hold no portal and no item. It returns false only when no such cell
	/// exists.
	/// </summary>
	protected static bool SpawnItems(Level level, LinkedList<Entity> entitiesToSpawn, IVector2 position, bool afterMarket)
	{
		// Find open positions
		LinkedList<IVector2> openPositions = new LinkedList<IVector2>();
		
		// The offsets -2 to 2 on both axes give 25 cells, including position itself.
		for (int yOffset = -2; yOffset <= 2; ++yOffset)
		{
			for (int xOffset = -2; xOffset <= 2; ++xOffset)
			{
				IVector2 candidatePosition = new IVector2(position.x + xOffset, position.y + yOffset);
				Cell candidateCell = level.GetCell(candidatePosition);
				
				// Not valid if not a cell
				if (candidateCell == null)
				{
					continue;
				}
				
				// Not valid if it isn't an 'open' spot
				if (candidateCell.solid == true)
				{
					continue;
				}

				// Not valid if it can't see the 'destination' spot
				if (SightUtility.CanSee(null, position, candidatePosition) == false)
				{
					continue;
				}

				// Not valid if there is a portal there
				if (candidateCell.portal != null)
				{
					continue;
				}

				// Not valid if there is an item there
				if (candidateCell.items.Count > 0)
				{
					continue;
				}

				openPositions.AddLast(candidatePosition);
			}
		}
		
		// Make sure we have enough open slots
		if (openPositions.Count < 1)
		{
			return false;
		}

		// Spawn entities
		while (entitiesToSpawn.Count > 0)
		{
			// If there are more items than open cells, the outer loop walks the open positions
			// again from the start, so several items can end up on the same cell.
			foreach (IVector2 candidatePosition in openPositions)
			{
				Entity newEntity = (Entity)Instantiate(entitiesToSpawn.First.Value);
				newEntity.Initialize();

				// Add entity to the level at the chosen location
				level.AddEntity(newEntity, candidatePosition);
				
				entitiesToSpawn.RemoveFirst();
				
				// Stop if we are done with the spawn table results
				if (entitiesToSpawn.Count <= 0)
				{
					break;
				}
			}
		}

		return true;
	}

	/// <summary>
	/// Instantiates each entity in the list and adds it to the inventory, emptying the list from
	/// the front. Entities that are not Items reach AddItem as null through the "as" cast.
	/// </summary>
	public static bool SpawnItemsIntoInventory(Inventory inventory, LinkedList<Entity> entitiesToSpawn)
	{
		// Spawn entities
		while (entitiesToSpawn.Count > 0)
		{
			Entity newEntity = (Entity)Instantiate(entitiesToSpawn.First.Value);
			newEntity.Initialize();
			
			inventory.AddItem(newEntity as Item, false);
			entitiesToSpawn.RemoveFirst();
		}
		
		return true;
	}

	// Properties
	public static LinkedList<string> createdLevels
	{
		get { return m_createdLevels; }
	}

	public static int gameId
	{
		get { return m_gameId; }
	}

	public static string lastNewLevel
	{
		get { return m_lastNewLevel; }
	}
	
	/// <summary>
	/// Reads the instance field, so it depends on Awake having run.
	/// </summary>
	public static Branch mainBranch
	{
		get { return m_instance.m_mainBranch; }
	}

	public static bool playerAlive
	{
		get { return m_playerAlive; }
	}

	public static bool playerWinner
	{
		get { return m_playerWinner; }
	}

	public static int winnerCycle
	{
		get { return m_winnerCycle; }
	}
	public static int winnerScore
	{
		get { return m_winnerScore; }
	}

	// MonoBehaviour
	void Awake()
	{
		// The static methods reach the serialized main branch only through this instance.
		m_instance = this;
	}

	// Variables
	[SerializeField]
	protected Branch m_mainBranch;
	
	protected static string										m_activeLevel = string.Empty;
	protected static string										m_activeLevelDisplayName = string.Empty;
	protected static int										m_auraTick = 0;
	protected static LinkedList<string>							m_createdLevels = new LinkedList<string>();
	protected static int										m_gameId = 0;
	/// <summary>
	/// Set by Awake; the instance also carries the serialized m_mainBranch.
	/// </summary>
	protected static DungeonManager								m_instance = null;
	protected static string										m_lastNewLevel = string.Empty;
	protected static int 										m_nextBranchPortalId = k_firstBranchPortalId;
	protected static int										m_nextUid = k_firstUid;
	protected static bool										m_playerAlive = false;
	protected static bool										m_playerWinner = false;
	/// <summary>
	/// Null until Initialize or LoadFromXml replaces it with a list.
	/// </summary>
	protected static LinkedList<PortalRequirement>				m_portalRequirements = null;
	protected static Dictionary<string, string>					m_reservedUniqueTags = new Dictionary<string, string>();		// (key: uniqueTag, value: levelName)
	/// <summary>
	/// Tags of unique entities that have already been created; IsUniqueAvailable returns false for
	/// any tag listed here.
	/// </summary>
	protected static LinkedList<string>							m_usedUniqueTags = new LinkedList<string>();
	protected static int										m_winnerCycle = 1;
	protected static int										m_winnerScore = 0;
}
