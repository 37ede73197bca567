using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Xml;

[AddComponentMenu("Entity/Types/Interactable/Corpse")]
public class Corpse : Interactable
{
	public enum CorpseOutcomes
	{
		Nothing = 0,
		Item,
		Ability,
		RareAbility,
		Ghost,
		NormalHorde,
		MuddledHorde
	}
	
	public SpawnTable		m_brandSpawnTable;
	
	/// <summary>
	/// Chances add up to 100 and are taken in turn from a 1..100 roll. A zero here means Nothing is
	/// never rolled. If the sum drops below 100, the leftover rolls fall through to base.Initialize
	/// with the outcome left at its default.
	/// </summary>
	protected const int		k_nothingChance = 0;
	protected const int		k_itemChance = 67;
	protected const int		k_abilityChance = 11;
	protected const int		k_rareAbilityChance = 5;
	protected const int		k_ghostChance = 5;
	protected const int		k_awakeSpawnChance = 6;
	protected const int		k_muddledHordeChance = 6;
	
	protected const int		k_itemSenseBonusChance = 25;	// 25% chance to get an extra item.
	
	protected CorpseOutcomes	m_interactionOutcome;
	
	
	public override string	dangerMessage	{ get { return ("(Enemy Sense is indicating the presence of enemies.)"); } }
	/// <summary>
	/// The danger warning needs the Enemy Sense upgrade and only reports the three hostile
	/// outcomes.
	/// </summary>
	public override bool	knownDanger		{ get { if (Demon.player.HasUpgradeFlag(UpgradeFlag.EnemySense) == false) { return (false); }
													if (m_interactionOutcome == CorpseOutcomes.Ghost || m_interactionOutcome == CorpseOutcomes.NormalHorde ||
														m_interactionOutcome == CorpseOutcomes.MuddledHorde) { return (true); }
													return (false); } }
	protected override string onStepMessage	{ get { return ("search the corpse."); } }

	public override void	Initialize()
	{
		// Get the random roll.
		int	Roll = UnityEngine.Random.Range(1, 101);
		// Walks the cumulative bands: 1-67 item, 68-78 ability, 79-83 rare, 84-88 ghost, 89-94
		// horde, 95-100 muddled. The base Initialize only runs on a roll that matches no band.
		if (Roll <= k_nothingChance) { m_interactionOutcome = CorpseOutcomes.Nothing; return; }
					Roll -= k_nothingChance;
		if (Roll <= k_itemChance) { m_interactionOutcome = CorpseOutcomes.Item; return; }
					Roll -= k_itemChance;
		if (Roll <= k_abilityChance) { m_interactionOutcome = CorpseOutcomes.Ability; return; }
					Roll -= k_abilityChance;
		if (Roll <= k_rareAbilityChance) { m_interactionOutcome = CorpseOutcomes.RareAbility; return; }
					Roll -= k_rareAbilityChance;
		if (Roll <= k_ghostChance) { m_interactionOutcome = CorpseOutcomes.Ghost; return; }
					Roll -= k_ghostChance;
		if (Roll <= k_awakeSpawnChance) { m_interactionOutcome = CorpseOutcomes.NormalHorde; return; }
					Roll -= k_awakeSpawnChance;
		if (Roll <= k_muddledHordeChance) { m_interactionOutcome = CorpseOutcomes.MuddledHorde; return; }
		
		// We failed an ability roll (didn't initially pass any above it.
		base.Initialize();
	}
	
	public override void	OnInteract()
	{
		// State an initial message.
		MessageLog.AddMessage("You search the corpse...", MessageColor.Normal, false);
		
		// Remove the corpse and destroy it.
		Demon.activeLevel.RemoveEntity(this);
		// The corpse is removed before the save, so reloading cannot search it again, and the
		// outcome is rolled again never.
		Destroy(this.gameObject);

		// Save the game to prevent save-scumming.
		Demon.SaveGame(true);
		
		// Decide what happens.
		switch (m_interactionOutcome)
		{
		case CorpseOutcomes.Nothing:		ResolveNothingFound(); break;
		case CorpseOutcomes.Item:			ResolveItemFound(); break;
		case CorpseOutcomes.Ability:		ResolveAbilityFound(); break;
		case CorpseOutcomes.RareAbility:	ResolveRareAbilityFound(); break;
		case CorpseOutcomes.Ghost:			ResolveGhostFound(); break;
		case CorpseOutcomes.NormalHorde:	ResolveNormalEncounter(); break;
		case CorpseOutcomes.MuddledHorde:	ResolveMuddledEncounter(); break;
		}
	}
	
	protected void	ResolveNothingFound()
	{
		MessageLog.AddMessage("You find nothing of interest.", MessageColor.Miss, false);
		
		// Resolve item sense upgrade.
		if (Demon.player.HasUpgradeFlag(UpgradeFlag.ItemSense) == true && UnityEngine.Random.Range(1, 101) <= k_itemSenseBonusChance)
		{
			Item	ItemToSpawn = DungeonManager.RandomItemForLevel();
			if (ItemToSpawn != null)
			{
				MessageLog.AddMessage("Item Sense alerts you to something you missed!", MessageColor.VeryGood, false);
				
				// We need to instantiate it first so that it has a temporary id.
				Entity	ItemInstance = UnityEngine.Object.Instantiate(ItemToSpawn.gameObject).GetComponent<Entity>();
				if (ItemInstance != null)
				{
					Item I = ItemInstance as Item;
					I.Initialize();
				
					if (I != null) { Demon.QueueResult(new PickupResult(Demon.player, I)); }
				}
			}
		}
	}
	
	protected void	ResolveItemFound()
	{
		Item	itemSpawn = DungeonManager.RandomItemForLevel();
		if (itemSpawn == null)
		{
			MessageLog.AddMessage("You find nothing of interest.", MessageColor.Miss, false);
			return;
		}
		MessageLog.AddMessage("You find an item on the corpse!", MessageColor.Good, false);
		
		// We need to instantiate it first so that it has a temporary id.
		Entity	itemInstance = UnityEngine.Object.Instantiate(itemSpawn.gameObject).GetComponent<Entity>();
		if (itemInstance != null)
		{
			Item	item = itemInstance as Item;
			item.Initialize();
		
			if (item != null) { Demon.activeLevel.AddEntity(item, this.position); }
		}

		// Resolve item sense upgrade.
		if (Demon.player.HasUpgradeFlag(UpgradeFlag.ItemSense) == true && UnityEngine.Random.Range(1, 101) <= k_itemSenseBonusChance)
		{
			Item	ItemToSpawn = DungeonManager.RandomItemForLevel();
			if (ItemToSpawn != null)
			{
				MessageLog.AddMessage("Item Sense alerts you to a second item!", MessageColor.VeryGood, false);
				
				// We need to instantiate it first so that it has a temporary id.
				Entity	ItemInstance = UnityEngine.Object.Instantiate(ItemToSpawn.gameObject).GetComponent<Entity>();
				if (ItemInstance != null)
				{
					Item	i = ItemInstance as Item;
					i.Initialize();

					if (i != null) { Demon.activeLevel.AddEntity(i, this.position); }
				}
			}
		}
	}
	
	protected void	ResolveAbilityFound()
	{
		// Fetch a toolkit ability they don't already have.
		Ability	AbilitySpawn = DungeonManager.RandomDemonAbilityForLevel();
		this.ResolveAbility(AbilitySpawn);
	}
	
	protected void	ResolveRareAbilityFound()
	{
		// Fetch a rare ability they don't already have.
		Ability	AbilitySpawn = DungeonManager.RandomModifierAbilityForLevel();
		this.ResolveAbility(AbilitySpawn);
	}
	
	protected void	ResolveAbility(Ability abilitySpawn)
	{
		// If we have an ability, and the player has an ability set (not all minions do), and the player doesn't have the ability, give it to them.
		if (abilitySpawn != null && Demon.player.abilitySet != null && Demon.player.abilitySet.GetAllLearnedAbilities().Contains(abilitySpawn) == false)
		{
			MessageLog.AddMessage("You manage to extract an ability from the damaged relic!", MessageColor.VeryGood, false);
			Demon.QueueResult(new GiveAbilityResult(Demon.player, Demon.player, abilitySpawn, false));
		}
		else
		{
			// We get nothing if we don't have an ability set, don't have access to the ability, or there aren't any to spawn.
			MessageLog.AddMessage("You find nothing of interest.", MessageColor.Miss, false);
		}
	}
	
	protected void	ResolveGhostFound()
	{
		// Avoid level 1 ghosts also.
		if (Demon.player.attributes != null && Demon.player.attributes.displayLevel <= 2 && Demon.player.stableCount <= 2)
		{
			this.ResolveNormalEncounter();
			return;
		}
		
		// Queue a ghost retreival rather than a flat death.
		Demon.QueueResult(new GetGhostResult(Demon.activeLevel.displayName, true, true));
	}
	
	protected void	ResolveNormalEncounter()
	{
		// Choose maximum group size;
		int	MaxGroupSize = 4;
		// Below level 3 the cap shrinks by one per missing level: level 1 gives 4 - 2 = 2, level 2
		// gives 3.
		if (Demon.player.attributes != null && Demon.player.attributes.displayLevel < 3) { MaxGroupSize -= 3 - Demon.player.attributes.displayLevel; }
		
		// Choose number to spawn.
		List<Character>		DemonsToSpawn = this.GetRandomDemons(MaxGroupSize);
		
		// Find spawn points.
		List<IVector2>		SpawnPoints = this.ChooseSpawnPoints(DemonsToSpawn.Count);
		// With too few clear spots the ambush becomes an empty search, including its Item Sense
		// chance.
		if (SpawnPoints.Count < DemonsToSpawn.Count)
		{
			this.ResolveNothingFound();
			return;
		}
		
		// Create the demon object.
		List<Character>		SpawnedDemons = this.CreateDemons(DemonsToSpawn);
		
		// Give the characters random energy amounts so they act individually.
		foreach (Character c in SpawnedDemons)
		{
			// Staggered starting energy so the spawned group does not all act on the same turn.
			if (c.actor != null) { c.actor.AdjustEnergy(UnityEngine.Random.Range(100, 900)); }
		}
		
		// Create and queue the vfx for each demon.
		List<Vfx>	vfx = new List<Vfx>(SpawnedDemons.Count);
		foreach (IVector2 position in SpawnPoints) { Vfx v = CommonVfxSet.Get(CommonVfxId.SummonCloud); v.position = position; vfx.Add(v); }
		MessageLog.AddMessage("The damaged relic reacts to your close proximity and releases its demons!", MessageColor.Caution, false);
		Demon.QueueResult(new ActivateMultipleVfxResult(vfx.ToArray()));
		
		// Spawn the monsters.
		Demon.QueueResult(new SpawnCharacterGroupResult(SpawnedDemons, SpawnPoints));
	}
	
	protected void	ResolveMuddledEncounter()
	{
		// Choose maximum group size;
		int	MaxGroupSize = 5;
		if (Demon.player.attributes != null && Demon.player.attributes.displayLevel < 3) { MaxGroupSize -= 3 - Demon.player.attributes.displayLevel; }
		
		// Choose number to spawn.
		List<Character>		DemonsToSpawn = this.GetRandomDemons(MaxGroupSize);
		
		// Find spawn points.
		List<IVector2>		SpawnPoints = this.ChooseSpawnPoints(DemonsToSpawn.Count);
		if (SpawnPoints.Count < DemonsToSpawn.Count)
		{
			this.ResolveNothingFound();
			return;
		}
		
		// Create the demon object.
		List<Character>		SpawnedDemons = this.CreateDemons(DemonsToSpawn);
		
		// Choose if they're all asleep or all panicked.
		bool	MakeThemSleep = false;
		if (UnityEngine.Random.Range(1, 101) <= 50) { MakeThemSleep = true; }
		
		int		Index = 1;
		foreach (Character c in SpawnedDemons)
		{
			if (c.enchantable != null)
			{
				// Durations grow by position: 10, 20, 30..., so the group wakes or recovers one at
				// a time.
				if (MakeThemSleep) { c.enchantable.ApplyEnchantment(EnchantmentType.Sleep, c, 10 * Index); }
				else			   { c.enchantable.ApplyEnchantment(EnchantmentType.Panic, c, 10 * Index); }
			}
			Index++;
		}
		
		// Create and queue the vfx for each demon.
		List<Vfx>	vfx = new List<Vfx>(SpawnedDemons.Count);
		foreach (IVector2 position in SpawnPoints) { Vfx v = CommonVfxSet.Get(CommonVfxId.SummonCloud); v.position = position; vfx.Add(v); }
		MessageLog.AddMessage("The damaged relic reacts to your close proximity and releases its demons!", MessageColor.Caution, false);
		Demon.QueueResult(new ActivateMultipleVfxResult(vfx.ToArray()));
		
		// Spawn the monsters.
		Demon.QueueResult(new SpawnCharacterGroupResult(SpawnedDemons, SpawnPoints));
		
		// Queue remind sleep tip.
		if (MakeThemSleep == true) { Demon.QueueResult(new MessageResult("Remember, you can press 'c' to command your allies to attack Sleeping targets.", MessageColor.Tutorial, false)); }
	}
	
	/// <summary>
	/// Returns exactly the requested count of distinct visible open tiles within 5 of the corpse,
	/// or an empty list if there are too few; zero or less also gives an empty list.
	/// </summary>
	protected List<IVector2> ChooseSpawnPoints(int numberOfSpawnPoints)
	{
		// Build a list of candidates.
		List<IVector2>	points = new List<IVector2>(numberOfSpawnPoints);
		if (numberOfSpawnPoints <= 0) { return(points); }
		
		List<IVector2>	adjacentPositions = new List<IVector2>(GridUtility.GetPositionsAroundPoint(this.position, 0, 5));
		List<IVector2>	candidates = new List<IVector2>(adjacentPositions.Count);
		foreach (IVector2 p in adjacentPositions)
		{
			Cell	cell = Demon.activeLevel.GetCell(p);
			if (cell == null || cell.collision == true || SightUtility.CanSee(null, this.position, p) == false) { continue; }
			
			candidates.Add(p);
		}
		if (candidates.Count < numberOfSpawnPoints) { return(points); }
		
		// Pick random points until we have the right number from the list.
		while (candidates.Count > 0 && points.Count < numberOfSpawnPoints)
		{
			int index = UnityEngine.Random.Range(0, candidates.Count);
			points.Add(candidates[index]);
			candidates.RemoveAt(index);
		}
		
		// Return points.
		return(points);
	}
	
	protected List<Character> CreateDemons(List<Character> demonsToCreate)
	{
		// Retrieve the player's level to adjust the level of our spawns.
		int	playerLevel = 0;
		if (Demon.player != null && Demon.player.attributes != null) { playerLevel = Demon.player.attributes.currentLevel; }

		// Create a set of characters to spawn from the non-unique demon candidates we've been passed.
		List<Character> spawnedDemons = new List<Character>(demonsToCreate.Count);
		bool hadGroupModifier = false;
		foreach (Character c in demonsToCreate)
		{
			Character demonInstance = UnityEngine.Object.Instantiate<GameObject>(c.gameObject).GetComponent<Character>();
			demonInstance.Initialize();
			
			// If a modifier was already applied, the group chance no longer adds to the roll.
			int	totalModifierChance = Demon.activeLevel.modifiedCharacterChance;
			// The group bonus only applies until one demon in the group gets a modifier; after
			// that only the per-character chance is used.
			if (hadGroupModifier == false) { totalModifierChance += Demon.activeLevel.modifiedGroupChance; }

			// Check for random spawn.
			if (UnityEngine.Random.Range(1, 101) <= totalModifierChance)
			{
				List<CharacterModifier>	possibleModifiers = new List<CharacterModifier>(Demon.activeLevel.characterModifiers);
				bool	foundValidModifier = false;
				// Modifiers are drawn without replacement until one applies, so a demon may end up
				// with none.
				while (foundValidModifier == false && possibleModifiers.Count > 0)
				{
					int		index = UnityEngine.Random.Range(0, possibleModifiers.Count);
					CharacterModifier	m = possibleModifiers[index];
					possibleModifiers.RemoveAt(index);
				
					// If we can apply the modifier to the character, apply it, otherwise see if another is valid.  We might exit without one though.
					foundValidModifier = m.Apply(demonInstance, false, true);
					if (foundValidModifier == true) { hadGroupModifier = true; }
				}
			}

			// Non-leaders (those with leader choices) always get their leader chosen.
			if (spawnedDemons.Count > 0 && demonInstance.aiController != null) { demonInstance.aiController.leader = spawnedDemons[0]; }
			
			// Check if we need to adjust the level upwards.
			if (demonInstance.attributes != null && demonInstance.attributes.currentLevel < playerLevel)
			{
				// Spawns are raised to between the player's level and two below it. Gains above 10
				// are trimmed at random back toward 10; for example a 15-level gap loses 0..5
				// levels.
				int		adjustedLevel = playerLevel - UnityEngine.Random.Range(0, 3);
				int		levelsToGain = adjustedLevel - demonInstance.attributes.currentLevel;
				if (levelsToGain > 10) { levelsToGain -= UnityEngine.Random.Range(0, levelsToGain - 10 + 1); }
				if (levelsToGain >= 1) { demonInstance.attributes.AwardLevels(levelsToGain); }
			}
			
			// We should heal them since the player is never going to see their health values if they spawn from their corpse.
			demonInstance.FullyHeal();

			spawnedDemons.Add(demonInstance);
		}
		
		// Give the spawned demons brands if the level calls for it.
		if (m_brandSpawnTable != null)
		{
			LinkedList<Entity>	FoundBrands = new LinkedList<Entity>();
			List<Brand>			Brands = new List<Brand>(14);
			
			// Fetch a brand for each player level down to 10.
			for (int currentBrandCount = Demon.player.attributes.currentLevel; currentBrandCount >= 10; currentBrandCount--)
			{
				for (int numberTries = 1; numberTries <= 1; numberTries++)
				{
					m_brandSpawnTable.GetSpawnResult(FoundBrands, String.Empty);
					Brand	InstancedBrand = UnityEngine.Object.Instantiate(FoundBrands.First.Value) as Brand;
					InstancedBrand.Initialize();
					InstancedBrand.level = currentBrandCount;
					
					Brands.Add(InstancedBrand);
				}
				
				// Caps the pool at 21 brands for very high-level players.
				if (Brands.Count > 20) { break; }
			}
			
			// Try to get one brand per character.
			if (Brands.Count > 0)
			{
				foreach (Character c in spawnedDemons)
				{
					if (c.brandable != null)
					{
						c.brandable.ChooseBestBrand(Brands);
						// Brands can change max health, so each demon is healed again after
						// getting one.
						c.FullyHeal();
					}
				}
				
				// Destroy the brands.
				foreach (Brand b in Brands) { UnityEngine.Object.DestroyImmediate(b.gameObject); }
				Resources.UnloadUnusedAssets();
			}
		}
		
		return (spawnedDemons);
	}
	
	protected List<Character>	GetRandomDemons(int numberOfDemons)
	{
		List<Character>		DemonsToSpawn = new List<Character>(8);
		
		// Limits the number of draws, so the result can have fewer demons than requested, down to
		// none.
		int		Guard = 100;
		while (Guard > 0 && DemonsToSpawn.Count < numberOfDemons)
		{
			Character	characterToSpawn = DungeonManager.RandomDemonForLevel();
			Guard--;
			if (characterToSpawn == null) { continue; }
			
			// No uniques and no dupes.
			if (characterToSpawn.unique == true || DemonsToSpawn.Contains(characterToSpawn)) { continue; }
			
			// Monsters that are 10% higher level than the player can't be spawned.
			if (characterToSpawn.attributes != null &&
				characterToSpawn.attributes.startingLevel > (Demon.player.attributes.currentLevel * 110 / 100)) { continue; }
			
			DemonsToSpawn.Add(characterToSpawn);
		}
		
		return (DemonsToSpawn);
	}

	public override void	LoadFromXmlNode(XmlNode node)
	{
		foreach (XmlNode childNode in node.ChildNodes)
		{
			switch (childNode.Name)
			{
				case "outcome":		m_interactionOutcome = (CorpseOutcomes)Enum.Parse(typeof(CorpseOutcomes), childNode.InnerText); break;
			}
		}
		
		base.LoadFromXmlNode(node);
	}
	
	public override XmlNode	SaveToXmlNode(XmlDocument document)
	{
		XmlNode		Node = base.SaveToXmlNode(document);
		
		XmlUtility.AddInnerTextNode(Node, "outcome", m_interactionOutcome.ToString());
		
		return (Node);
	}
}
