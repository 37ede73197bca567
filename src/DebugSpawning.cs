/*
 * Debug actions that act on the current player and active level through the static Demon state.
 * Most actions wrap their effect in a result object passed to Demon.QueueResult instead of
 * applying it at once, while upgrades, vision, levels, items and level switches are applied by
 * direct calls. The two spawn helpers share one pattern: instantiate a prefab, take the positions
 * the player can currently see, keep those that pass a cell test, pick one at random, initialize
 * the entity and add it to the level. Every action needs Demon.player, and several also need
 * Demon.activeLevel, to be set.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;
using System.Xml;

public class DebugSpawning : MonoBehaviour
{
	public static string m_lastRequestString = string.Empty;


	public static void ProcessRequest(string requestString)
	{
	}

	protected static void DamagePlayer()
	{
		// The player is both source and target; the amount is a quarter of base maximum health
		// minus one, so a maximum of 100 deals 24.
		Demon.QueueResult(new DamageResult(Demon.player, Demon.player, Demon.player.damageable.baseMaximumHealth / 4 - 1, true, ResistanceType.Data, "hit", true, false));
	}

	protected static void ApplyEnchantmentToPlayer(EnchantmentType type)
	{
		// Player enchants itself with a fixed strength of 50 for the given type.
		Demon.QueueResult(new EnchantResult(Demon.player, Demon.player, 50, type));
	}

	protected static void LevelUpPlayerParty()
	{
		// Each party member is treated as an Entity; members without attributes are skipped, and
		// the others gain 5 levels at once rather than through a queued result.
		foreach (Character c in Demon.player.entireParty)
		{
			Entity entity = (Entity)c;
			if (entity.attributes != null)
			{
				entity.attributes.AwardLevels(5);
			}
		}
	}

	protected static void GiveAbilityToFirstSummon(UnityEngine.Object abilityObject)
	{
		// Only runs when at least one summon is active; actives[0] is the first one. The argument
		// must be a GameObject carrying an Ability, or the cast fails.
		if (Demon.player.activeCount > 0)
		{
			Demon.QueueResult(new GiveAbilityResult(Demon.player, Demon.player.actives[0], ((GameObject)abilityObject).GetComponent<Ability>(), true));
		}
	}

	protected static void GiveAbilityToPlayer(UnityEngine.Object abilityObject)
	{
		Demon.QueueResult(new GiveAbilityResult(Demon.player, Demon.player, ((GameObject)abilityObject).GetComponent<Ability>(), true));
	}

	protected static void GiveUpgradeToPlayer(UnityEngine.Object upgradeObject)
	{
		// Applied directly rather than queued, so it takes effect before any pending results.
		Demon.player.AddUpgrade(((GameObject)upgradeObject).GetComponent<Upgrade>());
	}

	protected static void GrantFullVision()
	{
		// Marks every cell of the active level as remembered.
		Demon.activeLevel.RememberAllCells();
	}

	protected static void SpawnCharacterInLevel(UnityEngine.Object characterObject)
	{
		// The prefab is cloned first; if the clone has no Entity component nothing further
		// happens.
		Entity entity = ((GameObject)GameObject.Instantiate(characterObject)).GetComponent<Entity>();
		if (entity != null)
		{
			// Candidates are the cells the player can see right now, minus any cell with collision
			// set.
			LinkedList<IVector2> visiblePositions = Demon.player.sightTracker.GetAllVisiblePositions();
			List<IVector2> emptyPositions = new List<IVector2>();
			foreach(IVector2 pos in visiblePositions)
			{
				if (!Demon.activeLevel.GetCell(pos).collision)
				{
					emptyPositions.Add(pos);
				}
			}
			if (emptyPositions.Count > 0)
			{
				// The integer Random.Range excludes its upper bound, so with 3 candidates the
				// index is 0, 1 or 2.
				IVector2 pos = emptyPositions[UnityEngine.Random.Range(0, emptyPositions.Count)];



				entity.Initialize();
				Demon.activeLevel.AddEntity(entity, pos);


				// A spawned summoner also gets an initial deployment result, queued only after it
				// has been added to the level.
				Summoner summoner = entity as Summoner;
				if (summoner != null)
				{
					Demon.QueueResult(new InitialDeploymentResult(summoner));
				}
			}
		}
	}

	protected static void SpawnGhostOfPlayerInLevel()
	{
		// Builds a throwaway document with a Ghosts root so the player can write its ghost data,
		// tagged with the current floor's display name, as an XML node.
		XmlDocument xmlData = XmlUtility.CreateXmlDocument();
		XmlNode ghostsNode = xmlData.CreateElement("Ghosts");
		xmlData.AppendChild(ghostsNode);
		XmlNode ghostNode = Demon.player.GenerateGhostData(xmlData, Demon.activeLevel.displayName);
		// Only the XML carries the player's data; the record itself has an empty name, zero counts
		// and a ghostId of -1.
		CompleteGhostData data = new CompleteGhostData
		{
			name = string.Empty,
			randomSpawnCount = 0,
			killCount = 0,
			ghostId = -1,
			ghostXml = ghostNode.OuterXml
		};
		Demon.QueueResult(new SpawnRelicWraithResult(data));
	}

    protected static void SpawnGhostForCurrentFloor()
    {
		Demon.QueueResult(new GetGhostResult(Demon.activeLevel.displayName, true, true));
    }

	protected static void SpawnGhostForCurrentLevel()
	{
		// The player's level is passed together with that level divided by 20, so level 45 passes
		// 45 and 2 under integer division.
		Demon.QueueResult(new GetGhostResult(Demon.player.attributes.currentLevel, Demon.player.attributes.currentLevel/20, true, true));
	}

	protected static void SpawnGhostById(int idNumber)
	{
		Demon.QueueResult(new GetGhostResult(idNumber));
	}

	protected static void GiveItemToPlayer(UnityEngine.Object itemObject)
	{
		Entity entity = ((GameObject)GameObject.Instantiate(itemObject)).GetComponent<Entity>();
		if (entity != null)
		{
			Item item = entity as Item;
			item.Initialize();
			if (item != null)
			{
				// The item goes straight into the inventory instead of being placed in the level.
				Demon.player.inventory.AddItem(item, false);
			}
		}
	}

	protected static void MovePlayerToLevel(UnityEngine.Object levelObject)
	{
		Level level = ((GameObject)levelObject).GetComponent<Level>();
		// Switches by the Level component's name, not by the object reference.
		Demon.SwitchToLevel(level.name, 0);
	}

	protected static void SpawnInteractableInLevel(UnityEngine.Object interactableObject)
	{
		Entity entity = ((GameObject)GameObject.Instantiate(interactableObject)).GetComponent<Entity>();
		if (entity != null)
		{
			LinkedList<IVector2> visiblePositions = Demon.player.sightTracker.GetAllVisiblePositions();
			List<IVector2> emptyPositions = new List<IVector2>();
			foreach(IVector2 pos in visiblePositions)
			{
				// Unlike character spawning, a cell qualifies only if it accepts this particular
				// entity, so the allowed cells depend on what is being spawned.
				if (Demon.activeLevel.GetCell(pos).CanAssignEntity(entity, false))
				{
					emptyPositions.Add(pos);
				}
			}
			if (emptyPositions.Count > 0)
			{
				IVector2 pos = emptyPositions[UnityEngine.Random.Range(0, emptyPositions.Count)];

				entity.Initialize();
				Demon.activeLevel.AddEntity(entity, pos);
			}
		}
	}
}
