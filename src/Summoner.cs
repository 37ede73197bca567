using UnityEngine;
using System.Collections.Generic;
using System.Xml;

[AddComponentMenu("Entity/Types/Summoner")]
public class Summoner : Character
{
	public const int k_activeLimit = 3;
	public const int k_startingStableSize = 3;
	public const int k_stableLimit = 12;
	public const string k_currencyTag = "C";
	protected List<Character> m_active = new List<Character>(k_activeLimit);
	protected List<Character> m_stable = new List<Character>(k_stableLimit);
	protected int m_stableSize = 6;
	protected int m_currency = 0;
	protected int m_upgradePoints = 0;
	protected List<UpgradeFlag> m_upgradeFlags = new List<UpgradeFlag>();

	// Used for deserialization.
	protected List<int> m_activeUids;
	protected List<int> m_stableUids;

	[SerializeField]
	protected List<Upgrade> m_upgrades;

	[SerializeField]
	protected List<CharacterModifier> m_stockModifiers = new List<CharacterModifier>();

	[SerializeField]
	protected List<Ability> m_stockAbilities = new List<Ability>();

	[SerializeField]
	protected SpawnTable m_initialSpawnTable;

	[SerializeField]
	protected SpawnTable m_brandSpawnTable;

    public int activeCount
    {
        get { return m_active.Count; }
    }

    public List<Character> actives
    {
        get { return new List<Character>(m_active); }
    }

    /// <summary>
    /// Free slots above the actives, up to the upgrade potential. A heroic Summoner gets none.
    /// </summary>
    public int auxGuardLevel
    {
        get
        {
            if(heroic)
            {
                return 0;
            }
            // Heroic motif makes active Summoner distracted by the support role.
            else
            {
                return Mathf.Min(k_activeLimit - activeCount,
                                 auxGuardPotential);
            }
        }
    }

    public int auxGuardPotential
    {
        get
        {
            if(HasUpgradeFlag(UpgradeFlag.AuxGuardIII))
            {
                return 3;
            }
            else if(HasUpgradeFlag(UpgradeFlag.AuxGuardII))
            {
                return 2;
            }
            else if(HasUpgradeFlag(UpgradeFlag.AuxGuardI))
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
    }

    public int auxPotential
    {
        get { return Mathf.Min(auxGuardPotential, auxPowerPotential); }
    }

    public int auxPowerLevel
    {
        get
        {
            if(heroic)
            {
                return 0;
            }
            // Heroic motif makes active guys distracted by the support role.
            else
            {
                return Mathf.Min(k_activeLimit - activeCount,
                                 auxPowerPotential);
            }
        }
    }

    public int auxPowerPotential
    {
        get
        {
            if(HasUpgradeFlag(UpgradeFlag.AuxPowerIII))
            {
                return 3;
            }
            else if(HasUpgradeFlag(UpgradeFlag.AuxPowerII))
            {
                return 2;
            }
            else if(HasUpgradeFlag(UpgradeFlag.AuxPowerI))
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
    }

    public int currency
    {
        get { return m_currency; }
        set { m_currency = value; }
    }

    /// <summary>
    /// Fewer actives are wanted when aux bonuses are available. Example: potential 1 gives 2
    /// desired actives.
    /// </summary>
    public int desiredActives
    {
        get
        {
            int auxPotential = this.auxPotential;
			return k_activeLimit - auxPotential;
        }
    }

    // This includes the Summoner and all of his stable - a real freak show.
    public List<Character> entireParty
    {
        get
        {
            List<Character> party = new List<Character>(stableCount + 1);
            party.Add(this);
            foreach(Character stablemate in stable)
            {
                party.Add(stablemate);
            }
            return party;
        }
    }

	/// <summary>
	/// Capacity comes from m_stableSize, but every non-active member is returned, even in an
	/// overflowing stable.
	/// </summary>
	public List<Character> inactives
	{
		get
		{
			List<Character> result = new List<Character>(m_stableSize);
			foreach(Character character in m_stable)
			{
				if(!ActiveContains(character))
				{
					result.Add(character);
				}
			}
			return result;
		}
	}

    public List<Character> stable
    {
        get { return new List<Character>(m_stable); }
    }

    public int stableCount
    {
        get { return m_stable.Count; }
    }

    public bool stableOverflowing
    {
        get {return m_stable.Count > m_stableSize;}
    }

    public int stableSize
    {
        get { return m_stableSize; }
    }

    public List<Upgrade> upgrades
    {
        get { return m_upgrades; }
    }

    public int upgradePoints
    {
        get { return m_upgradePoints; }
    }

	public bool ActiveContains(Character character)
	{
		return m_active.Contains(character);
	}

	public bool ActiveSlotAvailable()
	{
		if(m_active.Count < k_activeLimit)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Unlike Activate, this only adds to m_active and sets the leader. It does not place the
	/// character in the level or reset its AI.
	/// </summary>
	public void ActivateQuietly(int slotNumber)
	{
		// The guard fails whenever all active slots are full.
		if(!ActiveSlotAvailable())
		{
			Debug.LogWarning("Summoner.ActivateQuietly: No active slot " +
				"available.");
			return;
		}

		// A slot must lie inside both the current stable size and the list, so an overflowing
		// stable can't field members beyond m_stableSize.
		if(slotNumber < 0 || slotNumber >= m_stableSize ||
			slotNumber >= m_stable.Count)
		{
			Debug.LogWarning("Summoner.ActivateQuietly: Slot " + slotNumber +
				" does not exist.");
			return;
		}

		if(m_active.Contains(m_stable[slotNumber]))
		{
			Debug.LogWarning("Summoner.ActivateQuietly: " +
				m_stable[slotNumber].name + " is already active.");
			return;
		}

		m_stable[slotNumber].aiController.leader = this;
		m_active.Add(m_stable[slotNumber]);

		if(m_stable[slotNumber].captureable != null)
		{
			m_stable[slotNumber].captureable.UpdateIndicator();
		}
	}

	public Character Activate(int slotNumber, IVector2 targetPosition)
	{
		if(!ActiveSlotAvailable())
		{
			Debug.LogWarning("Summoner.Activate: No active slot available.");
			return null;
		}

		if(slotNumber < 0 || slotNumber >= m_stableSize ||
			slotNumber >= m_stable.Count)
		{
			Debug.LogWarning("Summoner.Activate: Slot " + slotNumber +
				" does not exist.");
			return null;
		}

		if(m_active.Contains(m_stable[slotNumber]))
		{
			Debug.LogWarning("Summoner.Activate: " +
				m_stable[slotNumber].name + " is already active.");
			return null;
		}

		// A member is tied to the Summoner only if it was placed successfully. If the Summoner is
		// down, the member is placed as a free agent with no leader and is not listed as active.
		if(Demon.activeLevel.AddEntity(m_stable[slotNumber], targetPosition))
		{
			m_stable[slotNumber].aiController.Reset();

			// Add to conga line if Summoner is conscious; if not, fresh start.
			if(IsAlive())
			{
				m_stable[slotNumber].aiController.leader = this;
				m_active.Add(m_stable[slotNumber]);
			}
			else
			{
				m_stable[slotNumber].aiController.leader = null;
			}

			if(m_stable[slotNumber].captureable != null)
			{
				m_stable[slotNumber].captureable.UpdateIndicator();
			}

			if(m_stable[slotNumber].abilitySet != null)
			{
				// Seeds lastUsedAbility with BasicPass so a fresh summon has a valid last ability.
				m_stable[slotNumber].abilitySet.lastUsedAbility =
					CommonAbilitySet.Get(CommonAbilityId.BasicPass);
			}

			// Identify the stable index, return a reference.
			return m_stable[slotNumber];
		}
		else
		{
			Debug.LogWarning("Summoner.Activate: " + m_stable[slotNumber].name
				+ " could not be added to the level at " + targetPosition.x +
				"," + targetPosition.y + ".");
		}
		return null;
	}

	/// <summary>
	/// Invalid characters are logged and ignored. On success the faction is taken, the AI is reset
	/// with this as leader, and the character is parked off-grid at (-500,-500) when a level is
	/// loaded.
	/// </summary>
	public void AddToStable(Character character)
	{
		if(!CanAddToStable(character))
		{
			Debug.LogWarning("Summoner.AddToStable: " + character.name +
				" cannot be added to " + name + "'s stable.");
			return;
		}

		character.faction = faction;
		character.aiController.Reset();

		character.aiController.leader = this;
		if(Demon.activeLevel != null)
		{
			Demon.activeLevel.RemoveEntity(character);
			character.position = new IVector2(-500, -500);
		}

		m_stable.Add(character);
		// Hook called after the list add, so overrides already see the character in m_stable.
		_AddToStable(character);
	}

	public virtual void _AddToStable(Character character)
	{
	}

	public bool AddUpgrade(Upgrade upgrade)
	{
		// CanAddUpgrade returns null for a rejected upgrade, so comparing against the argument is
		// the validity test.
		if(CanAddUpgrade(upgrade) != upgrade)
		{
			Debug.LogError("AddUpgrade: " + upgrade.name + " is not valid for "
				+ name + "!");
			return false;
		}

		// A tiered upgrade replaces its predecessor, so only the newest tier of a chain is held.
		if(upgrade.replacesUpgrade != null)
		{
			m_upgrades.Remove(upgrade.replacesUpgrade);
		}

		m_upgrades.Add(upgrade);
		UpdateUpgradeFlags();

		// Message for demons - refresh minimap.
		if(this is Player)
		{
			Demon.miniMapDisplay.UpdateWithLevel(Demon.activeLevel);
		}

		return true;
	}

	public void AddUpgradePoint()
	{
		++m_upgradePoints;
	}

	/// <summary>
	/// Rejects null, non-captureable and Summoner characters, the player's current capture target,
	/// characters with Distrust, and anyone led by a different Summoner.
	/// </summary>
	public virtual bool CanAddToStable(Character character)
	{
		if(character == null || character.captureable == null ||
			character.captureable == Demon.player.captureTarget ||
			character is Summoner)
		{
			return false;
		}

        // Cannot add a character who is under the control of another Summoner.
        if(character.enchantable != null &&
            character.enchantable.HasEnchantment(EnchantmentType.Distrust))
        {
            return false;
        }

        Entity characterLeader =
            AiController.GetLeaderOf(character.aiController);
        if(characterLeader != null && characterLeader is Summoner &&
            characterLeader != this)
        {
            return false;
        }

		return true;
	}

	/// <summary>
	/// Returns the upgrade when it may be taken, null otherwise. Any one listed prerequisite is
	/// enough, and an empty list always passes.
	/// </summary>
	public Upgrade CanAddUpgrade(Upgrade upgrade)
	{
		// Don't add a duplicate upgrade.
		if(m_upgrades.Contains(upgrade))
		{
			return null;
		}

		// Verify the prerequisites (if any) pass.
		bool prerequisitePasses = false;
		foreach(Upgrade prerequisite in upgrade.prerequisites)
		{
			if(m_upgrades.Contains(prerequisite))
			{
				prerequisitePasses = true;
				break;
			}
		}
		if(!prerequisitePasses && upgrade.prerequisites.Count > 0)
		{
			return null;
		}

		// Lastly, verify an upgrade in the chain doesn't already supersede
		// this. There must be a better way to do this...
		foreach(Upgrade grade in m_upgrades)
		{
			Upgrade innerGrade = grade;
			while(innerGrade.replacesUpgrade != null)
			{
				if(innerGrade.replacesUpgrade == upgrade)
				{
					return null;
				}
				innerGrade = innerGrade.replacesUpgrade;
			}
		}
			
		return upgrade;
	}

	// Copy ability savings (by percent) from upgrades.
	protected int CalculateCopyAbilityUses()
	{
		// Count down to 0 from this number.
		int copyAbilityUses = 20;
		if(attributes != null && attributes.displayLevel <= 5)
		{
			copyAbilityUses = attributes.displayLevel * 4;
		}

		int ehranceAbilityCopyUseChange = 0;
		if(HasUpgradeFlag(UpgradeFlag.SoulArmor))
		{
			ehranceAbilityCopyUseChange -= 38;
		}
		if(HasUpgradeFlag(UpgradeFlag.TransposeSoul))
		{
			ehranceAbilityCopyUseChange -= 13;
		}
		if(HasUpgradeFlag(UpgradeFlag.Translator))
		{
			ehranceAbilityCopyUseChange += 13;
		}
		if(HasUpgradeFlag(UpgradeFlag.ItemSense))
		{
			ehranceAbilityCopyUseChange += 13;
		}
		if(HasUpgradeFlag(UpgradeFlag.SEPI))
		{
			ehranceAbilityCopyUseChange += 13;
		}
		if(HasUpgradeFlag(UpgradeFlag.Recycle))
		{
			ehranceAbilityCopyUseChange += 13;
		}
		if(HasUpgradeFlag(UpgradeFlag.CopySaver))
		{
			ehranceAbilityCopyUseChange += 25;
		}

		// Integer division truncates toward zero. If the modifiers go below -100 the result turns
		// negative and the copy loop simply doesn't run.
		copyAbilityUses = copyAbilityUses * (100 + ehranceAbilityCopyUseChange)
			/ 100;

		return copyAbilityUses;
	}

	// Apply the health and defense mods from upgrades to repatration odds.
	protected int CalculateModifiedDemonPercentage()
	{
		// Higher levels means higher demon repatriation percentage.
		int demonPercentage = k_stableLimit;
		demonPercentage += attributes.displayLevel * 3;
		if(demonPercentage > 66)
		{
			demonPercentage = 66;
		}

		// The enhancement percentages for each.
		int ehranceDemonPercent = 0;
		if(HasUpgradeFlag(UpgradeFlag.SoulArmor))
		{
			ehranceDemonPercent -= 37;
		}
		if(HasUpgradeFlag(UpgradeFlag.TransposeSoul))
		{
			ehranceDemonPercent -= k_stableLimit;
		}
		if(HasUpgradeFlag(UpgradeFlag.Translator))
		{
			ehranceDemonPercent += k_stableLimit;
		}
		if(HasUpgradeFlag(UpgradeFlag.ItemSense))
		{
			ehranceDemonPercent += k_stableLimit;
		}
		if(HasUpgradeFlag(UpgradeFlag.SEPI))
		{
			ehranceDemonPercent += k_stableLimit;
		}
		if(HasUpgradeFlag(UpgradeFlag.Recycle))
		{
			ehranceDemonPercent += k_stableLimit;
		}

		demonPercentage = demonPercentage * (100 + ehranceDemonPercent) / 100;
		return demonPercentage;
	}

	/// <summary>
	/// Parks the member off-grid but keeps it as led by this Summoner, so it stays bound while
	/// benched. Assumes a loaded level.
	/// </summary>
	public void Deactivate(Character character)
	{
		if(!m_active.Contains(character))
		{
			return;
		}

		character.aiController.Reset();
		character.aiController.leader = this;
		Demon.activeLevel.RemoveEntity(character);
		character.position = new IVector2(-500, -500);
		m_active.Remove(character);
		// Also prunes destroyed members, whose Unity null check makes them compare equal to null.
		m_active.RemoveAll((item) => item == null);
	}

	public void DeductUpgradePoints(int amount)
	{
		m_upgradePoints -= amount;
		if(m_upgradePoints < 0)
		{
			m_upgradePoints = 0;
		}
	}

	/// <summary>
	/// Candidates with a disabling or lose-a-turn enchantment, or no damageable, are skipped.
	/// Health above 67% counts as best and above 40% as okay; lower is never offered.
	/// </summary>
	public void GetAdvisableSummonables(out LinkedList<Character>
		bestSummonables, out LinkedList<Character> okaySummonables)
	{
		// "Excellent," will be used if the party would benefit more from
		//    the advisable summoning than from the others.

		LinkedList<Character> excellentSummonables =
			new LinkedList<Character>();

		bestSummonables = new LinkedList<Character>();
		okaySummonables = new LinkedList<Character>();

		// Once any active is a full pacifist, a pacifist candidate is no better than anyone else
		// and goes into best.
		bool assumeSubParty = false;
		{
			foreach(Character active in actives)
			{
				if(active.abilitySet != null &&
					active.abilitySet.isFullPacifist)
				{
					assumeSubParty = true;
					break;
				}
			}
		}

		foreach(Character character in inactives)
		{
			// No good options can have Delay, Berserk, Confuse, or Stasis;
			// giving them the other two instead.
			if(character.enchantable != null)
			{
				if(character.enchantable.AnyDisablingEnchantment() ||
					character.enchantable.AnyLoseATurnEnchantment())
				{
					continue;
				}
			}

			if(character.damageable == null)
			{
				continue;
			}

			if(character.damageable.basePercentHealth > 67)
			{
				if(assumeSubParty)
				{
					bestSummonables.AddLast(character);
					continue;
				}
				else if(character.abilitySet != null &&
					character.abilitySet.isFullPacifist)
				{
					excellentSummonables.AddLast(character);
					continue;
				}
				else
				{
					// A non-pacifist falls through the if-chain without a continue, which has the
					// same effect here because nothing follows.
					bestSummonables.AddLast(character);
				}
			}
			else if(character.damageable.basePercentHealth > 40)
			{
				okaySummonables.AddLast(character);
			}
		}

		// When a pacifist exists with no pacifist already active, pacifists become best and the
		// former best list is demoted to okay. The original okay list is discarded.
		if(excellentSummonables.Count > 0)
		{
			okaySummonables = new LinkedList<Character>(bestSummonables);
			bestSummonables = new LinkedList<Character>(excellentSummonables);
		}
	}

	// Returns -1 if character is not in the stable.
	public int GetSlotOfCharacter(Character character)
	{
		// Indexes the copied list, so the slot matches m_stable order. Each access allocates a
		// copy.
		if(stable.Contains(character))
		{
			return stable.IndexOf(character);
		}
		else
		{
			return -1;
		}
	}

	/// <summary>
	/// QuickSummon and QuickDismiss only count while their cooldown is at zero. Every other flag is
	/// a plain membership test.
	/// </summary>
	public bool HasUpgradeFlag(UpgradeFlag flag)
	{
		switch(flag)
		{
			case UpgradeFlag.QuickSummon:
			{
				if(m_upgradeFlags.Contains(UpgradeFlag.QuickSummon))
				{
					if(abilitySet != null && abilitySet.GetCooldownAmount(
						CooldownType.Summon) > 0)
					{
						return false;
					}

					return true;
				}

				return false;
			}
			case UpgradeFlag.QuickDismiss:
			{
				if(m_upgradeFlags.Contains(UpgradeFlag.QuickDismiss))
				{
					if(abilitySet != null && abilitySet.GetCooldownAmount(
						CooldownType.Dismiss) > 0)
					{
						return false;
					}

					return true;
				}

				return false;
			}
			default:
			{
				return m_upgradeFlags.Contains(flag);
			}
		}
	}

	/// <summary>
	/// Flags must be rebuilt before base.Initialize and before any flag checks. Rebuilding also
	/// sets m_stableSize, which bounds the fill loop below.
	/// </summary>
	public override void Initialize()
	{
		UpdateUpgradeFlags();
		base.Initialize();

		if(!(this is Player))
		{
			// This is used by some flag effects, which apply to
			// non-player summoners.
			int levelPercentGain = 0;
			if(HasUpgradeFlag(UpgradeFlag.EnemySense))
			{
				levelPercentGain += 6;
			}
			if(HasUpgradeFlag(UpgradeFlag.EnemyLure))
			{
				levelPercentGain += 6;
			}
			if(HasUpgradeFlag(UpgradeFlag.CallDemon))
			{
				levelPercentGain += 6;
			}
			if(HasUpgradeFlag(UpgradeFlag.ReviveDemon))
			{
				levelPercentGain += 6;
			}
			if(levelPercentGain > 0 && attributes != null)
			{
				int levels = attributes.displayLevel * levelPercentGain / 100;
				attributes.AwardLevels(levels);
				FullyHeal();
			}

			if(HasUpgradeFlag(UpgradeFlag.SoulArmor))
			{
				InitializeSoulArmor();
			}
		}

		// Do post-initialization customization if we have a valid spawn table.
		if(m_initialSpawnTable != null)
		{
			// Prepare to add the characters.
			int loopFailSafe = 0;

			int demonPercent = CalculateModifiedDemonPercentage();

			// Break out of this loop if we get the needed amount or the
			// attempts exceed 100.
			while(stableCount < m_stableSize && loopFailSafe < 100)
			{
				LinkedList<Entity> spawnResult = new LinkedList<Entity>();

				if (Demon.activeLevel != null)
					m_initialSpawnTable.GetSpawnResult(spawnResult,
						Demon.activeLevel.levelName);
				else // used by loading to create temp summoners & demon sets
					m_initialSpawnTable.GetSpawnResult(spawnResult,
						string.Empty);	// "all" contents, no level-specific

				if(spawnResult == null || spawnResult.Count == 0)
				{
					++loopFailSafe;
					continue;
				}

				// Add the created copy.
				Character character =
					Instantiate(spawnResult.First.Value) as Character;
				character.Initialize();

				// Demon substitution.
				if(Random.Range(0, 101) <= demonPercent)
				{
					List<CharacterModifier> allModifiers =
						new List<CharacterModifier>(m_stockModifiers);
					bool demonized = false;
					while(!demonized && allModifiers.Count > 0)
					{
						int pickedIndex = Random.Range(0, allModifiers.Count);
						CharacterModifier pickedModifier =
							allModifiers[pickedIndex];
						allModifiers.RemoveAt(pickedIndex);
						demonized = pickedModifier.Apply(character, false,
							true);
					}
				}

				// Stable is filled by appropriate type - repeat the loop to
				// replenish the stock.
				if(!CanAddToStable(character))
				{
					Object.DestroyImmediate(character.gameObject);
					++loopFailSafe;
					continue;
				}
				else
				{
					AddToStable(character);

					// Servants are brought up to between zero and two levels
					// below their summoner.
					int converseLevel =
						attributes.currentLevel - character.attributes.currentLevel -
						Random.Range(0, 3);
					// Servant level may go no higher than max servant level.
					if(converseLevel > 0)
					{
						if(converseLevel > 10)
						{
							converseLevel -= Random.Range(
								0, converseLevel - 10 + 1);
						}
						character.attributes.AwardLevels(converseLevel);
					}

					// More special effects - these have to be applied per-guy,
					// because some of them make the characters different in
					// default stats.
					if(attributes != null)
					{
						int deltaLevel = 0;
						int levelPercentGain = 0;
						if(HasUpgradeFlag(UpgradeFlag.EnemySense))
						{
							levelPercentGain += 6;
						}
						if(HasUpgradeFlag(UpgradeFlag.EnemyLure))
						{
							levelPercentGain += 6;
						}
						if(HasUpgradeFlag(UpgradeFlag.CallDemon))
						{
							levelPercentGain += 6;
						}

						deltaLevel = character.attributes.displayLevel *
							levelPercentGain / 100;
						// Make sure to apply the smallest magnitute of the
						// delta - not to exceed the level of the original
						// guy, so as not to exceed him later.
						if(deltaLevel + character.attributes.displayLevel <=
							attributes.displayLevel)
						{
							character.attributes.AwardLevels(
								deltaLevel);
						}
						else
						{
							character.attributes.AwardLevels(
									attributes.displayLevel -
									character.attributes.displayLevel);
						}
					}

					// Make sure all the regular characters are at full health.
					character.FullyHeal();

					character.SetVisibilityLevel(VisibilityLevel.OutOfSight);
				}
			}

			// Remove the unused characters.
			Resources.UnloadUnusedAssets();

			bool alreadyLearnedAllAbilities = false;
			List<Character> summonableCharacters = new List<Character>(stable);
			// Each pass spends one use on one random stock ability. It ends when uses run out, no
			// one can take it, or every member has been dropped. Throws if m_stockAbilities is
			// empty.
			int copyAbilityUses = CalculateCopyAbilityUses();
			while(!alreadyLearnedAllAbilities &&
				summonableCharacters.Count > 0 &&
				copyAbilityUses > 0)
			{
				copyAbilityUses--;

				// Params used when picking abilities to copy.
				int preferPhysicalAccuracy = 0; //  For offensive.
				int preferPhysicalPower = 0;
				int preferMagicalAccuracy = 0; //  For offensive.
				int preferMagicalPower = 0;
				int preferStatusAccuracy = 0; //  For all hostile effects.
				int preferGoodStatus = 0; //  For melee abilities.

				// Pick an ability.
				Ability pickedAbility =
					m_stockAbilities[Random.Range(0, m_stockAbilities.Count)];

				// Check cast against preferences.
				ActiveAbility castedAbility = pickedAbility as ActiveAbility;
				if(castedAbility != null)
				{
					// Defensive, neutral, or offensive?
					if(castedAbility.hostile)
					{
						if(castedAbility.aimingType == AimingType.Physical)
						{
							preferPhysicalAccuracy = 10;
						}
						else if(castedAbility.aimingType == AimingType.Magical)
						{
							preferMagicalAccuracy = 10;
						}

						if(castedAbility.directlyDamaging)
						{
							if(castedAbility.resistanceType ==
								ResistanceType.Slash ||
								castedAbility.resistanceType ==
								ResistanceType.Impact ||
								castedAbility.resistanceType ==
								ResistanceType.Pierce)
							{
								preferPhysicalPower = 10;
							}
							else
							{
								preferMagicalPower = 10;
							}
						}
						if(castedAbility.HasEffectOfType<HealEffect>())
						{
							preferMagicalPower = 10;
						}

						// Hostile effect preferences are additive with power
						// and accuracy.
						if(castedAbility.debuffing)
						{
							if(preferPhysicalAccuracy + preferPhysicalPower +
								preferMagicalAccuracy + preferMagicalPower > 0)
							{
								preferStatusAccuracy = 3;
							}
							else
							{
								preferStatusAccuracy = 10;
							}
						}

						// See if the ability is a melee ability.
						if(castedAbility.minRange == 1 &&
							castedAbility.GetMaxRangeForUser(this) == 1)
						{
							preferGoodStatus = 3;
						}
					}
					else
					{
						preferGoodStatus = 10;
					}
				}
				else if(pickedAbility.hostile)
				{
					preferStatusAccuracy = 10;
				}

				// Pick a character to get the ability.
				int characterPriority = 0;
				bool statusAffinitySatisfied = true;
				Character bestCharacter = null;
				foreach(Character character in summonableCharacters)
				{
					// If this character is a poor match, continue.
					if(character.abilitySet == null ||
						character.attributes == null ||
						character.abilitySet.abilitySlots -
						character.abilitySet.abilityCount <= 0 ||
						character.abilitySet.Contains(pickedAbility))
					{
						continue;
					}

					int thisCharacterPriority = 0;
					bool thisStatusAffinitySatisfied = false;

					// See if a castable ability to steal is melee when
					// no melee ability is obtained.
					if(castedAbility != null &&
						castedAbility.isMeleeAttack &&
						!character.abilitySet.meleeCombatant)
					{
						continue;
					}

					// Define preference.
					if(preferPhysicalAccuracy > 0)
					{
						thisCharacterPriority += preferPhysicalAccuracy *
							character.attributes.GetDerivedStatValue(
							DerivedStat.PhysicalAccuracy);
						if(character.attributes.GetDerivedStatValue(
							DerivedStat.PhysicalAccuracy) <= 90)
						{
							thisStatusAffinitySatisfied = true;
						}
					}
					if(preferPhysicalPower > 0)
					{
						thisCharacterPriority += preferPhysicalPower *
							character.attributes.GetDerivedStatValue(
							DerivedStat.PhysicalPower);
						if(character.attributes.GetDerivedStatValue(
							DerivedStat.PhysicalPower) <= 90)
						{
							thisStatusAffinitySatisfied = true;
						}
					}
					if(preferMagicalAccuracy > 0)
					{
						thisCharacterPriority += preferMagicalAccuracy *
							character.attributes.GetDerivedStatValue(
							DerivedStat.MagicalAccuracy);
						if(character.attributes.GetDerivedStatValue(
							DerivedStat.MagicalAccuracy) <= 90)
						{
							thisStatusAffinitySatisfied = true;
						}
					}
					if(preferMagicalPower > 0)
					{
						thisCharacterPriority += preferMagicalPower *
							character.attributes.GetDerivedStatValue(
							DerivedStat.MagicalPower);
						if(character.attributes.GetDerivedStatValue(
							DerivedStat.MagicalPower) <= 90)
						{
							thisStatusAffinitySatisfied = true;
						}
					}
					if(preferStatusAccuracy > 0)
					{
						// The status term adds its weight rather than multiplying it, unlike the
						// other stats.
						thisCharacterPriority += preferStatusAccuracy +
							character.attributes.GetDerivedStatValue(
							DerivedStat.StatusAccuracy);
						if(character.attributes.GetDerivedStatValue(
							DerivedStat.StatusAccuracy) <= 90)
						{
							thisStatusAffinitySatisfied = true;
						}
					}
					if(preferGoodStatus > 0)
					{
						int desirableValue = preferGoodStatus *
							character.attributes.GetDerivedStatValue(
								DerivedStat.Health) * 2 +
							preferGoodStatus *
							character.attributes.GetDerivedStatValue(
								DerivedStat.PhysicalEvasion) +
							preferGoodStatus *
							character.attributes.GetDerivedStatValue(
								DerivedStat.MagicalEvasion) / 4;

						thisCharacterPriority += preferGoodStatus *
							desirableValue;

						// A stat at or below 90 marks an affinity match, which gates the
						// Revelation swap.
						if(desirableValue <= 90)
						{
							thisStatusAffinitySatisfied = true;
						}
					}

					// Level biases the current pick.
					thisCharacterPriority +=
						character.attributes.currentLevel * 20;

					// Pacifists don't get offense, al al.
					if(character.abilitySet.isFullPacifist)
					{
						if(pickedAbility.hostile)
						{
							if(castedAbility != null &&
								castedAbility.reactionTriggers.Count == 0)
							{
								// Lifting curses and the like are pretty good
								// for finishing off a fight you might not
								// want to waste a turn with otherwise.
								thisCharacterPriority /= 2;
								thisStatusAffinitySatisfied = true;
							}
							else
							{
								continue;
							}
						}
						else if(pickedAbility is ActiveAbility)
						{
							// Support abilities are a bit better for pacifists.
							thisCharacterPriority = thisCharacterPriority *
								110 / 100;
							thisStatusAffinitySatisfied = false;
						}
					}

					// Cooldown-exhausted abilities are definitely undesirable.
					foreach(CooldownData pickedCooldown in
						pickedAbility.GetCooldownsForUser(this))
					{
						if(character.abilitySet.GetCooldownUsageCount(
							pickedCooldown.type) > 0)
						{
							// Turn-based cooldowns reset at a different time
							// than those based on other things like steps or
							// combat victories. We're using a step-based
							// cooldown to deter weird situations where learning
							// the ability does nothing as it is quite obvious.
							if(AbilitySet.k_timeBasedCooldowns.Contains(
								pickedCooldown.type) ||
								AbilitySet.k_killBasedCooldowns.Contains(
								pickedCooldown.type))
							{
								thisCharacterPriority = 0;
							}
							else
							{
								thisCharacterPriority /= 2;
							}
						}
						// Light/dark cooldown is like a shared cooldown of sorts.
						if((character.abilitySet.GetCooldownUsageCount(CooldownType.Light) > 0 &&
							pickedCooldown.type == CooldownType.Dark) ||
							(character.abilitySet.GetCooldownUsageCount(CooldownType.Dark) > 0 &&
							pickedCooldown.type == CooldownType.Light))
						{
							thisCharacterPriority /= 2;
						}
					}

					// Pick greedily.
					if(thisCharacterPriority > characterPriority)
					{
						characterPriority = thisCharacterPriority;
						statusAffinitySatisfied = thisStatusAffinitySatisfied;
						bestCharacter = character;
					}
				}

				// Learn the ability.
				if(bestCharacter != null)
				{
					// Revelation bonus: replace a copied spell if we have
					// a limited pool and a low status affinity.
					if(HasUpgradeFlag(UpgradeFlag.Revelation) &&
						statusAffinitySatisfied &&
						bestCharacter.passedModifier != null)
					{
						List<Ability> bestAbilities =
							new List<Ability>(
							bestCharacter.passedModifier.abilityList);
						foreach(Ability learned in
							bestCharacter.abilitySet.GetAllLearnedAbilities())
						{
							bestAbilities.Remove(learned);
						}
						// If a new choice remains, upgrade what we learned to
						// something that is probably better.
						if(bestAbilities.Count >= 1)
						{
							pickedAbility = bestAbilities[
								Random.Range(0, bestAbilities.Count)];
						}
					}

					bestCharacter.abilitySet.AddAbility(pickedAbility);
					// Two draws over the free slots plus one. A member with 0 free slots is always
					// removed. Example: 1 free slot is removed with chance 1 - (1/2)^2 = 3/4.
					if(Random.Range(0, bestCharacter.abilitySet.abilitySlots -
						bestCharacter.abilitySet.abilityCount + 1) <= 0 ||
						Random.Range(0, bestCharacter.abilitySet.abilitySlots -
						bestCharacter.abilitySet.abilityCount + 1) <= 0)
					{
						summonableCharacters.Remove(bestCharacter);
					}
				}
				else
				{
					// Should not even be happening.
					alreadyLearnedAllAbilities = true;
				}
			}

			// Brands: few brands for a summoner with an initial stable - they
			// also get the highest c.o.i. first.
			if(m_brandSpawnTable != null)
			{
				// Chose random brand types.
				int presetCandidateCount = 3;
				{
					int candidateLimit = 20;
					if(HasUpgradeFlag(UpgradeFlag.CreateBrand))
					{
						presetCandidateCount *= 2;
						candidateLimit *= 2;
					}

					LinkedList<Entity> spawnResult = new LinkedList<Entity>();
					List<Brand> candidates = new List<Brand>(14);
					// One batch per level from the Summoner's level down to 10, 3 or 6 candidates
					// each, stopping once over the limit. Summoners below level 10 get no brand
					// candidates.
					for(int candidateType = attributes.currentLevel;
						candidateType >= 10; --candidateType)
					{
						for(int candidate = 1; candidate <= presetCandidateCount;
							++candidate)
						{
							m_brandSpawnTable.GetSpawnResult(
								spawnResult, string.Empty);
							Brand newCandidate =
								Instantiate(spawnResult.First.Value) as Brand;
							newCandidate.Initialize();

							if(HasUpgradeFlag(UpgradeFlag.RefineBrand) &&
								candidateType < attributes.currentLevel)
							{
								newCandidate.level = candidateType +
									Random.Range(
									0, attributes.currentLevel - candidateType);
							}
							else
							{
								newCandidate.level = candidateType;
							}

							candidates.Add(newCandidate);
						}
						// Do not overuse the spawn table.
						if(candidates.Count > candidateLimit)
						{
							break;
						}
					}

					// Apply these picks.
					if(candidates.Count > 0)
					{
						// Each member of the party picks from the same pool. Every candidate is
						// then destroyed, so a chosen Brand is presumably kept as a copy made by
						// ChooseBestBrand.
						foreach(Character character in entireParty)
						{
							if(character.brandable != null)
							{
								character.brandable.ChooseBestBrand(candidates);
								character.FullyHeal();
							}
						}

						// Destroy all leftover candidates.
						foreach(Brand candidate in candidates)
						{
							Object.DestroyImmediate(candidate.gameObject);
						}

						// Final cleanup.
						Resources.UnloadUnusedAssets();
					}
				}
			}
		}
	}

	/// <summary>
	/// Uses m_initialSpawnTable without a null check. Trial entities are instantiated and destroyed
	/// only inside the attributes/resistances branch.
	/// </summary>
	protected void InitializeSoulArmor()
	{
		// Heavily discourage gettin' treated.
		List<ResistanceType> troubleResistances =
			new List<ResistanceType>(4);
		List<ResistanceType> severeResistances =
			new List<ResistanceType>(3);
		if (abilitySet != null)
		{
			foreach(ResistanceType oncomingPhysType in
				Resistances.k_physicalResistanceTypes)
			{
				if(abilitySet.CountAbilitiesOfResistanceType(
					oncomingPhysType) >= 1)
				{
					foreach(ResistanceType comingPhysType in
						Resistances.k_physicalResistanceTypes)
					{
						troubleResistances.Add(comingPhysType);
					}
					break;
				}
			}
			foreach(ResistanceType oncomingMagicType in
				Resistances.k_magicalResistanceTypes)
			{
				// Major hostile effects are always normal and do not warrant
				// armor to protect from them in a gesture of empathy.
				if(Resistances.k_alwaysNormalResistanceTypes.Contains(oncomingMagicType))
				{
					continue;
				}
				int countOfMagicType = abilitySet.CountAbilitiesOfResistanceType(
					oncomingMagicType);
				if(countOfMagicType >= 3)
				{
					severeResistances.Add(oncomingMagicType);
				}
				if(countOfMagicType >= 2)
				{
					troubleResistances.Add(oncomingMagicType);
				}
			}
		}

		// Eh. Going for a good set of stats.
		int preferredHealthStat = 0;
		Entity preferredChoice = null;

		// Do a trial run on all possible entities to have the hot seat.
		List<Entity> trialEntities =
			new List<Entity>(m_initialSpawnTable.contents.Length);
		if(attributes != null && resistances != null)
		{
			foreach(SpawnTableEntry entry in m_initialSpawnTable.contents)
			{
				Entity contents = entry.contents as Entity;
				if(contents != null && !contents.unique)
				{
					// Add to list of summonables to reject.
					Entity testEntity = GameObject.Instantiate(
						contents.gameObject).GetComponent<Entity>();
					// Note that e.g. slime dupes fail to generate a testEntity
					// here.
					if(testEntity == null)
					{
						continue;
					}
					testEntity.Initialize();
					testEntity.SetVisibilityLevel(VisibilityLevel.OutOfSight);
					trialEntities.Add(testEntity);

					// Do not apply Soul Armor if the ally will be worse off.
					bool horribleMatch = true;
					foreach(ResistanceType severeResistanceType in
						severeResistances)
					{
						// Use base value, not modified one, as having 0
						// resistance means it will have 0 anyway. I hope.
						if((int)testEntity.resistances.GetBaseResistanceLevel(
							severeResistanceType) <= 0)
						{
							horribleMatch = false;
						}
					}
					foreach(ResistanceType troubleResistanceType in
						troubleResistances)
					{
						if(testEntity.resistances.GetBaseResistanceLevel(
							troubleResistanceType) == ResistanceLevel.Weak)
						{
							horribleMatch = false;
						}
					}
					if(!horribleMatch)
					{
						continue;
					}

					// No exceptionally slow characters.
					if(testEntity.attributes != null &&
						testEntity.attributes.speedModifier < 0)
					{
						continue;
					}

					// Discourage certain kinds of characters, giving an
					// advantage to those with more health.
					if(testEntity.resistances != null)
					{
						// Fudge healthModifier to a value between -10 and 10,
						// having cut off the more extreme influences.
						int healthModifier =
							testEntity.resistances.healthModifier;
						if(healthModifier < 0)
						{
							healthModifier = Random.Range(healthModifier, 11);
						}
						else
						{
							healthModifier = Random.Range(-10, healthModifier);
						}
						// Compares the randomized value but stores the raw modifier.
						// preferredHealthStat starts at 0, so only a negative roll can choose.
						if(healthModifier < preferredHealthStat)
						{
							preferredHealthStat =
								testEntity.resistances.healthModifier;
							preferredChoice = testEntity;
						}
					}
				}
			}

			// Apply Soul Armor.
			if(preferredChoice != null)
			{
				Upgrade.ApplySoulArmor(this, preferredChoice);
			}

			ResistanceType moreResistanceType = ResistanceType.None;
			List<ResistanceType> gettableResistances =
				new List<ResistanceType>();
			List<ResistanceType> fillableResistances =
				new List<ResistanceType>();
			foreach(ResistanceType attemptedType in
				System.Enum.GetValues(typeof(ResistanceType)))
			{
				// Debilitating hostile effects like "Stasis" are always normal
				// and cannot be augmented, and are not supposed to be anyway.
				if(Resistances.k_alwaysNormalResistanceTypes.Contains(attemptedType))
				{
					continue;
				}

				// We might not have a good enough healing type to determine
				// this, but this is still better than nothing.
				if(!Resistances.k_physicalResistanceTypes.Contains(
					attemptedType) &&
					!Resistances.k_magicalResistanceTypes.Contains(
					attemptedType))
				{
					continue;
				}

				// Add to applicable lists.
				if(resistances.GetBaseResistanceLevel(attemptedType) ==
					ResistanceLevel.Weak)
				{
					gettableResistances.Add(attemptedType);
				}
				else if(resistances.GetBaseResistanceLevel(attemptedType) ==
					ResistanceLevel.Normal)
				{
					fillableResistances.Add(attemptedType);
				}
			}
			// Careful - healing items in which the healer is not resistant...
			if(gettableResistances.Count == 1)
			{
				if(attributes.vitalityGrowthRate < 150)
				{
					fillableResistances.Remove(gettableResistances[0]);
					gettableResistances.Clear();
				}
			}
			// As far as the Summoner is concerned, "physical" is a single type.
			foreach(ResistanceType physType in
				Resistances.k_physicalResistanceTypes)
			{
				gettableResistances.Remove(physType);
				fillableResistances.Remove(physType);
			}

			if(gettableResistances.Count > 0)
			{
				moreResistanceType = gettableResistances[Random.Range(
					0, gettableResistances.Count)];
			}
			if(moreResistanceType == ResistanceType.None &&
				fillableResistances.Count > 0)
			{
				moreResistanceType = fillableResistances[Random.Range(
					0, fillableResistances.Count)];
			}

			if(moreResistanceType != ResistanceType.None)
			{
				// Display level 15 and below gains Resistant, above that Immune.
				if(attributes.displayLevel <= 15)
				{
					resistances.SetResistanceLevel(
						moreResistanceType, ResistanceLevel.Resistant);
				}
				else
				{
					resistances.SetResistanceLevel(
						moreResistanceType, ResistanceLevel.Immune);
				}
			}

			FullyHeal();

			// Do not keep useless garbage around.
			foreach(Entity trialEntity in trialEntities)
			{
				Object.DestroyImmediate(trialEntity.gameObject);
			}
		}
	}

	/// <summary>
	/// Queues summons rather than acting now, so slot indices come from the current stable.
	/// spawnedAt stops two queued summons from sharing a cell.
	/// </summary>
	public void InitialDeployment()
	{
		LinkedList<Character> optedOut = new LinkedList<Character>();

		LinkedList<IVector2> spawnedAt = new LinkedList<IVector2>();

		// Choose inactives until all active slots are filled.
		for(int slot = 0; slot < desiredActives; ++slot)
		{
			LinkedList<Character> bestSummonables;
			LinkedList<Character> okaySummonables;
			GetAdvisableSummonables(out bestSummonables, out okaySummonables);

			int highestPriority = -1;
			Character bestSummonable = null;

			// Pick the best choice for summon.
			foreach(Character option in bestSummonables)
			{
				if(optedOut.Contains(option))
				{
					continue;
				}

				int priority =
					AiEvaluationUtility.EvaluateInactiveForSummoning(
					this, option);

				if(priority > highestPriority)
				{
					highestPriority = priority;
					bestSummonable = option;
				}
			}

			// If there are no smart choices to make, make a dumb one.
			if(bestSummonable == null)
			{
				foreach(Character option in okaySummonables)
				{
					if(optedOut.Contains(option))
					{
						continue;
					}

					int priority =
						AiEvaluationUtility.EvaluateInactiveForSummoning(
						this, option);

					if(priority > highestPriority)
					{
						highestPriority = priority;
						bestSummonable = option;
					}
				}
			}

			// If we don't have anybody left, give up.
			if(bestSummonable == null)
			{
				break;
			}

			// A chosen member is opted out even if no free neighbouring cell is found, so it isn't
			// offered again.
			optedOut.AddLast(bestSummonable);

			LinkedList<IVector2> surroundings =
				GridUtility.GetPositionsAroundPoint(position, 1, 1);

			foreach(IVector2 surrounding in surroundings)
			{
				Cell surroundingCell = Demon.activeLevel.GetCell(surrounding);
				if(surroundingCell == null || surroundingCell.collision ||
					spawnedAt.Contains(surrounding))
				{
					continue;
				}

				// Summoning visual effect.
				Vfx summonMagic =
					CommonVfxSet.Get(CommonVfxId.SummonCloud);
				summonMagic.position = surrounding;
				Demon.QueueResult(new ActivateVfxResult(
					summonMagic));
				Demon.QueueResult(new CleanUpResult());

				Demon.QueueResult(new SummonResult(this,
					surrounding, GetSlotOfCharacter(bestSummonable)));
				spawnedAt.AddLast(surrounding);

				break;
			}
		}
	}

	/// <summary>
	/// Uids are collected here and resolved into m_active and m_stable only in Relink, after every
	/// entity exists. m_upgrades is replaced outright, so load must run before Relink's
	/// UpdateUpgradeFlags.
	/// </summary>
	public override void LoadFromXmlNode(XmlNode node)
	{
		m_activeUids = new List<int>(k_activeLimit);
		m_stableUids = new List<int>(k_stableLimit);
		m_upgrades = new List<Upgrade>();

		foreach(XmlNode childNode in node.ChildNodes)
		{
			switch(childNode.Name)
			{
				case "Stable":
				{
					// Throws if the "stableSize" attribute is missing. The value is overwritten
					// anyway once Relink calls UpdateUpgradeFlags.
					m_stableSize = System.Convert.ToInt32(
							childNode.Attributes["stableSize"].Value);
					foreach(XmlNode stableNode in childNode.ChildNodes)
					{
						switch(stableNode.Name)
						{
							case "activeUid":
							{
								m_activeUids.Add(System.Convert.ToInt32(
									stableNode.InnerText));
								break;
							}
							case "stableUid":
							{
								m_stableUids.Add(System.Convert.ToInt32(
										stableNode.InnerText));
								break;
							}
						}
					}
					break;
				}
				case "currency":
				{
					m_currency = System.Convert.ToInt32(childNode.InnerText);
					break;
				}
				case "Upgrades":
				{
					foreach(XmlNode upgradeNode in childNode.ChildNodes)
					{
						switch(upgradeNode.Name)
						{
							case "upgrade":
							{
								// Upgrades are saved by object name and reloaded from
								// Prefabs/Upgrade/ by that name, so renaming an upgrade prefab
								// breaks existing saves. A name with no prefab throws here.
								m_upgrades.Add(
									(Resources.Load("Prefabs/Upgrade/" +
									upgradeNode.InnerText) as
									GameObject).GetComponent<Upgrade>());
								break;
							}
						}
					}
					break;
				}
				case "upgradePoints":
				{
					m_upgradePoints = System.Convert.ToInt32(childNode.InnerText);
					break;
				}
			}
		}
		base.LoadFromXmlNode(node);
	}

	/// <summary>
	/// The dictionary indexer throws KeyNotFoundException for a uid not in linkData. Non-Character
	/// entries are skipped silently.
	/// </summary>
	public override void Relink(Dictionary<int, Entity> linkData)
	{
		foreach(int activeUid in m_activeUids)
		{
			Character activeCharacter = linkData[activeUid] as Character;
			if(activeCharacter != null)
			{
				m_active.Add(activeCharacter);
			}
		}
		foreach(int stableUid in m_stableUids)
		{
			Character stableCharacter = linkData[stableUid] as Character;
			if(stableCharacter != null)
			{
				m_stable.Add(stableCharacter);
			}
		}
		base.Relink(linkData);
		// The uid lists are cleared so a second Relink throws instead of appending duplicate
		// members.
		m_activeUids = null;
		m_stableUids = null;

		UpdateUpgradeFlags();
	}

	/// <summary>
	/// Handles both a live Summoner (normal Deactivate) and a downed one, where the member is
	/// unbound in place. Null entries are pruned afterwards.
	/// </summary>
	public void RemoveFromStable(Character character)
	{
		if(!StableContains(character))
		{
			return;
		}

		if(m_active.Contains(character))
		{
			// Regular deactivate operation handles this.
			if(IsAlive())
			{
				Deactivate(character);
			}
			// Special case for Summoner-less.
			else
			{
				m_active.Remove(character);
				character.aiController.Reset();
				character.aiController.leader = null;
				if(character.captureable != null)
				{
					character.captureable.UpdateIndicator();
				}
			}
		}
		
		m_stable.Remove(character);
		m_stable.RemoveAll((item) => item == null);

		_RemoveFromStable(character);
	}

	protected virtual void _RemoveFromStable(Character character)
	{
	}

	/// <summary>
	/// Only members with a uid other than -1 are written. Any member without one is dropped from
	/// the stable on the next load.
	/// </summary>
	public override XmlNode SaveToXmlNode(XmlDocument document)
	{
		XmlNode node = base.SaveToXmlNode(document);

		// We're being cheap and relinking these.
		XmlNode stableNode = document.CreateElement("Stable");
		XmlUtility.AddAttribute(stableNode, "stableSize",
			m_stableSize.ToString());
		foreach(Character character in m_active)
		{
			if(character != null && character.uid != -1)
			{
				XmlUtility.AddInnerTextNode(
						stableNode, "activeUid", character.uid.ToString());
			}
		}
		foreach(Character character in m_stable)
		{
			if(character != null && character.uid != -1)
			{
				XmlUtility.AddInnerTextNode(
					stableNode, "stableUid", character.uid.ToString());
			}
		}
		node.AppendChild(stableNode);

		XmlUtility.AddInnerTextNode(node, "currency",
			currency.ToString());

		XmlNode upgradesNode = document.CreateElement("Upgrades");
		foreach(Upgrade upgrade in m_upgrades)
		{
			XmlUtility.AddInnerTextNode(upgradesNode, "upgrade",
				upgrade.name);
		}
		node.AppendChild(upgradesNode);

		XmlUtility.AddInnerTextNode(node, "upgradePoints",
			m_upgradePoints.ToString());
		return node;
	}

	public bool StableContains(Character character)
	{
		return m_stable.Contains(character);
	}

	/// <summary>
	/// True only for a filled, inactive slot. It ignores m_stableSize, unlike Activate.
	/// </summary>
	public bool StableSlotContainsSummonable(int stableSlot)
	{
		if(stableSlot >= 0 && stableSlot < m_stable.Count && m_stable[stableSlot]
			!= null && !m_active.Contains(m_stable[stableSlot]))
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Rebuilds m_upgradeFlags from m_upgrades and resets m_stableSize to the starting size first,
	/// so removing a capacity upgrade shrinks the stable again. Call after any change to
	/// m_upgrades; Initialize, AddUpgrade and Relink do.
	/// </summary>
	protected void UpdateUpgradeFlags()
	{
		// Default stable size.
		m_stableSize = k_startingStableSize;

		// Collect the flags granted by all upgrades.
		m_upgradeFlags = new List<UpgradeFlag>();
		foreach(Upgrade upgrade in m_upgrades)
		{
			foreach(UpgradeFlag flag in upgrade.flagsGranted)
			{
				m_upgradeFlags.Add(flag);
			}
		}

		if(HasUpgradeFlag(UpgradeFlag.CapacityUpI))
		{
			m_stableSize = 4;
		}
		else if(HasUpgradeFlag(UpgradeFlag.CapacityUpII))
		{
			m_stableSize = 5;
		}
		else if(HasUpgradeFlag(UpgradeFlag.CapacityUpIII))
		{
			m_stableSize = 6;
		}
		else if(HasUpgradeFlag(UpgradeFlag.CapacityUpIV))
		{
			m_stableSize = 7;
		}
		else if(HasUpgradeFlag(UpgradeFlag.CapacityUpV))
		{
			m_stableSize = 8;
		}
		else if(HasUpgradeFlag(UpgradeFlag.CapacityUpVI))
		{
			m_stableSize = 9;
		}
		else if(HasUpgradeFlag(UpgradeFlag.CapacityUpVII))
		{
			m_stableSize = 10;
		}
		else if(HasUpgradeFlag(UpgradeFlag.CapacityUpVIII))
		{
			m_stableSize = 11;
		}
		else if(HasUpgradeFlag(UpgradeFlag.CapacityUpIX))
		{
			m_stableSize = k_stableLimit;
		}
	}
}
