/*
 * Tracks an entity's level, experience, primary stats and growth accumulators, and turns them into
 * derived combat values using integer math scaled by 100. Experience comes in through
 * AwardExperience, which first applies health and cooldown effects and then levels up as many
 * times as the total covers. Each level adds bonus points for players; for every other entity it
 * feeds AutoAllocate, which spreads points using growth accumulators refilled by per-stat growth
 * rates. GetDerivedStatValue combines primary totals (with brand adjustments), the level and
 * enchantment multipliers. Levels are stored without k_baseLevel, and the XML save and load pair
 * writes and reads those raw fields.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

[AddComponentMenu("Entity/Components/Attributes")]
public class Attributes : EntityComponent
{
	public const int		k_statPrecision				= 100; // Scale up for percentages for integer division accuracy.
	/// <summary>
	/// Offset between stored and effective levels: currentLevel and startingLevel add it to the
	/// stored fields, so a stored level of 1 reads as 10, while displayLevel and the XML fields use
	/// the stored value.
	/// </summary>
	public const int		k_baseLevel					= 9;
	public const int		k_assumedAccuracy			= 85;
	public const int		k_attacksToKill				= 540;
	public const int		k_damagePerLevel			= 61;
	public const int		k_healthPerLevel			= 275;
	public const int		k_powerToPercentHealth		= 450;
	public const int		k_averageDerivedStatValue	= 100;
	public const int		k_baseStatCount				= 5;
	/// <summary>
	/// Points handed out per level. It is also part of the divisor in every primary-based derived
	/// stat, so a stat total of 5 per effective level adds exactly the per-percent value.
	/// </summary>
	public const int		k_pointsPerLevel			= 5;
	public const int		k_baseDamageValue			= 75;
	public const int		k_damageValuePerPercent		= 125;
	public const int		k_baseDefenseValue			= 87;
	public const int		k_defenseValuePerPercent	= 62;
	public const int		k_baseHealthValue			= 87;
	public const int		k_healthValuePerPercent		= 112;
	public const int		k_baseAgilityValue			= 75;
	public const int		k_agilityValuePerPercent	= 125;
	public const int		k_baseCunningValue			= 75;
	public const int		k_cunningValuePerPercent	= 125;
	public const int		k_baseStatusDefenseValue	= 75;
	public const int		k_statusDefenseValuePerPercent= 125;

	/// <summary>
	/// Multiplied by the effective call level in callCost.
	/// </summary>
	public const int		k_baseCallCost				= 101;

	[SerializeField]
	protected int		m_healthModifier				= 0;
	
	[SerializeField]
	protected int		m_speedModifier					= 0;
	
	[SerializeField]
	protected int		m_currentLevel					= 1;
	
	[SerializeField]
	protected int		m_startingLevel					= 1;

	[SerializeField]
	protected int		m_strengthGrowthRate			= k_statPrecision;
	
	[SerializeField]
	protected int		m_magicGrowthRate				= k_statPrecision;
	
	[SerializeField]
	protected int		m_vitalityGrowthRate			= k_statPrecision;
	
	[SerializeField]
	protected int		m_agilityGrowthRate				= k_statPrecision;
	
	[SerializeField]
	protected int		m_cunningGrowthRate				= k_statPrecision;
	
	/// <summary>
	/// Base primary stat values, one slot per PrimaryStat, indexed by its cast value; six slots are
	/// created up front so indexing never has to grow the list.
	/// </summary>
	protected List<int> m_primaryStats					= new List<int>(new int[6]);
	
	/// <summary>
	/// Growth accumulators in hundredths of a point, carried between AutoAllocate calls and saved
	/// to XML so fractional progress is kept.
	/// </summary>
	protected List<int> m_growthValues					= new List<int>(new int[6]);

	/// <summary>
	/// Unspent points, granted at level-up only to Player entities.
	/// </summary>
	protected int		m_bonusPoints					= 0;
	
	/// <summary>
	/// Experience toward the next level only; AwardExperience subtracts each level's cost when it
	/// levels up.
	/// </summary>
	protected int		m_experience					= 0;
	
	protected bool		m_worthNoExperience				= false;
	
	/// <summary>
	/// Lowers the stored health modifier by rank: heroes and players lose 25, while other entities
	/// lose 13 when unique and 12 when they have a prefix. A unique prefixed enemy with modifier 0
	/// therefore ends at -25, the same as a hero.
	/// </summary>
	public int adjustedHealthModifier
	{
		get
		{
			int modifierValue = m_healthModifier;

			if (entity.rank == CharacterRank.Hero || entity is Player)
			{
				return modifierValue - 25;
			}
			else
			{
				if (entity.unique)
				{
					modifierValue -= 13;
				}

				Character entityCharacter = entity as Character;

				if (entityCharacter.prefix != string.Empty)
				{
					modifierValue -= 12;
				}
			}

			return modifierValue;
		}
	}

	/// <summary>
	/// Returns half of the entity's health percentage above 25, applied to base maximum health. At
	/// 100 percent and 200 base health, (100 - 25) / 2 = 37 and 200 * 37 / 100 = 74.
	/// </summary>
	public int consumeHPRestored
	{
		get
		{
			if (entity.damageable == null || entity.damageable.percentMaximumHealth < 25)
			{
				return 0;
			}

			int percentHealthRestored = (entity.damageable.percentMaximumHealth - 25) / 2;
			int healthRestored = entity.damageable.baseMaximumHealth * percentHealthRestored / k_statPrecision;

			return healthRestored;
		}
	}

	/// <summary>
	/// Returns a percentage, not an amount: the health percentage above 25, rounded up to a
	/// multiple of 5 by adding 4 before integer division. At 62 percent, 37 becomes 41 / 5 * 5 =
	/// 40.
	/// </summary>
	public int consumeSPRestored
	{
		get
		{
			if (entity.damageable == null || entity.damageable.percentMaximumHealth < 25)
			{
				return 0;
			}

			int covertPowerRestored = entity.damageable.percentMaximumHealth - 25;
			int percentCovertPowerRestored = (covertPowerRestored + 4) / 5 * 5;

			return percentCovertPowerRestored;
		}
	}
	
	/// <summary>
	/// Same shape as consumeHPRestored but with a threshold of 75: at 100 percent and 200 base
	/// health, (100 - 75) / 2 = 12 and the result is 24.
	/// </summary>
	public int consumeMaxHPRestored
	{
		get
		{
			if (entity.damageable == null || entity.damageable.percentMaximumHealth < 75)
			{
				return 0;
			}
			
			int percentHealthRestored = (entity.damageable.percentMaximumHealth - 75) / 2;
			int healthRestored = entity.damageable.baseMaximumHealth * percentHealthRestored / k_statPrecision;
			
			return healthRestored;
		}
	}

	public int agilityGrowthRate
	{
		get { return m_agilityGrowthRate; }
		set { m_agilityGrowthRate = value; }
	}

	public int bonusPoints
	{
		get { return m_bonusPoints; }
		set { m_bonusPoints = value; }
	}

	/// <summary>
	/// Starts from this entity's effective starting level and raises it to half the player's level
	/// when that is higher. If the player's level is below it, the gap is added on top. With
	/// starting level 15 and player level 12 the level becomes 15 + 3 = 18, costing 1818; with
	/// player level 40 it becomes 20, costing 2020.
	/// </summary>
	public int callCost
	{
		get
		{
			int callLevel = startingLevel;

			if (Demon.player.attributes != null)
			{
				if (Demon.player.attributes.currentLevel / 2 > callLevel)
					callLevel = Demon.player.attributes.currentLevel / 2;
				if (Demon.player.attributes.currentLevel < callLevel)
					callLevel += callLevel - Demon.player.attributes.currentLevel;
			}

			return callLevel * k_baseCallCost;
		}
	}

	public int cunningGrowthRate
	{
		get { return m_cunningGrowthRate; }
		set { m_cunningGrowthRate = value; }
	}

	public int currentLevel
	{
		get { return m_currentLevel + k_baseLevel; }
		// Accepts an effective level and stores it without the offset.
		set { m_currentLevel = value - k_baseLevel; }
	}
	
	public int displayLevel
	{
		// Returns the stored level without k_baseLevel, which is the number level-up messages
		// show.
		get { return m_currentLevel; }
	}

	/// <summary>
	/// Square of the effective level, scaled by rank (heroes x4, unique normals x1.5, minions
	/// x0.25) and then by x1.25 for a non-empty prefix. A level-12 hero yields 144 * 4 = 576, or
	/// 720 with a prefix.
	/// </summary>
	public int experienceValue
	{
		get
		{
			if (worthNoExperience)
			{
				return 0;
			}

			int returnValue = currentLevel * currentLevel;

			Character entityCharacter = entity as Character;

			// Entities that are not a Character keep the plain square.
			if (entityCharacter)
			{
				switch (entityCharacter.rank)
				{
					case CharacterRank.Hero:
					{
						returnValue = returnValue * 400 / k_statPrecision;
						break;
					}
					case CharacterRank.Normal:
					{
						if (entity.unique == true)
						{
							returnValue = returnValue * 150 / k_statPrecision;
						}
						break;
					}
					case CharacterRank.Minion:
					{
						returnValue = returnValue * 25 / k_statPrecision;
						break;
					}
				}
			}

			if (entityCharacter && entityCharacter.prefix != string.Empty)
			{
				returnValue = returnValue * 125 / k_statPrecision;
			}

			return returnValue;
		}
	}

	public int healthModifier
	{
		get { return m_healthModifier; }
		set { m_healthModifier = value; }
	}

	/// <summary>
	/// Percentage of the way to the next level, truncated. It divides by requiredExperience, so it
	/// follows the level cost formula below.
	/// </summary>
	public int levelProgress
	{
		get
		{
			return m_experience * k_statPrecision / requiredExperience;
		}
	}

	public int magicGrowthRate
	{
		get { return m_magicGrowthRate; }
		set { m_magicGrowthRate = value; }
	}

	/// <summary>
	/// The bonus percentage grows with levels gained beyond the starting level. The loop sums 1..n,
	/// so 0, 1, 2, 3 and 4 levels give 1, 3, 7, 13 and 21 percent, and 5 or more hit the cap of 25.
	/// The percentage is then applied to the base recycle gain.
	/// </summary>
	public int recycleCreditsGained
	{
		get
		{
			int levelIncrease = currentLevel - startingLevel;

			if (levelIncrease < 0)
				levelIncrease = 0;

			int totalPercentRecycleGain = 0;

			for (int i = 1; i <= levelIncrease; i++)
			{
				totalPercentRecycleGain += i;
			}

			int percentRecycleGainBonus = 1 + 2 * totalPercentRecycleGain;

			if (percentRecycleGainBonus > 25)
			{
				percentRecycleGainBonus = 25;
			}

			if (entity.damageable != null)
			{
				return entity.damageable.baseRecycleGain * percentRecycleGainBonus / k_statPrecision;
			}
			else
			{
				return 0;
			}
		}
	}
	
	/// <summary>
	/// Cost of the current level. Effective levels 10 and 11 are costed as if they were 4 and 9,
	/// and players pay 29 times the square. At effective level 10 a player needs 29 * 16 = 464; at
	/// 11 it needs 2349.
	/// </summary>
	public int requiredExperience
	{
		get { 
			int levelRequired = currentLevel;

			if (currentLevel == 10) {
				levelRequired = 4;
			} else if (currentLevel == 11) {
				levelRequired = 9;
			}

			if ((entity is Player))
			{
				return 29 * (levelRequired * levelRequired);
			}
			else
			{
				// Non-players also pay a surcharge of 2 percent per unit of the sum 0..(costed
				// level - start). With level 12 and start 10 the sum 0+1+2 = 3 gives 4176 * 106 /
				// 100 = 4426. When the costed level is below the start the loop does not run and
				// no surcharge applies.
				int totalPercentExperienceCost = 0;
				for (int i = 0; i <= levelRequired - startingLevel; i++) 
				{
					totalPercentExperienceCost += i;
				}

				return 29 * (levelRequired * levelRequired) * (k_statPrecision + 2 * totalPercentExperienceCost) / k_statPrecision;
			}
		}
	}

	public int speedModifier
	{
		get { return m_speedModifier; }
		set { m_speedModifier = value; }
	}

	public int startingLevel
	{
		get { return m_startingLevel + k_baseLevel; }
		set { m_startingLevel = value; }
	}

	public int strengthGrowthRate
	{
		get { return m_strengthGrowthRate; }
		set { m_strengthGrowthRate = value; }
	}
	
	public int vitalityGrowthRate
	{
		get { return m_vitalityGrowthRate; }
		set { m_vitalityGrowthRate = value; }
	}

	public bool worthNoExperience
	{
		get { return m_worthNoExperience; }
		set { m_worthNoExperience = value; }
	}

	/// <summary>
	/// Changes the base value in place; None and zero amounts are ignored, so callers can pass them
	/// without checks.
	/// </summary>
	public void AdjustPrimaryStat(PrimaryStat stat, int amount)
	{
		if (stat == PrimaryStat.None || amount == 0)
		{
			return;
		}

		m_primaryStats[(int)stat] += amount;
	}

	/// <summary>
	/// Restores maximum health and reduces kill-based cooldowns by the progress percentage the
	/// award is worth. It then adds the experience and levels up as many times as the new total
	/// covers.
	/// </summary>
	public void AwardExperience(int amount)
	{
		// ComputeProgressChange reads m_experience, so both calls must come before the experience
		// is added; otherwise they would measure from the new total.
		if (entity.damageable != null)
		{
			entity.damageable.RestoreMaximumHealth(ComputeProgressChange(amount));
		}

		if (entity.abilitySet != null)
		{
			entity.abilitySet.ReduceKillBasedCooldowns(ComputeProgressChange(amount));
		}

		m_experience += amount;

		Player player = entity as Player;

		if (player != null)
		{
			player.DistributeXp(amount);
		}

		// Each pass pays for the level being left: requiredExperience is read before
		// m_currentLevel is incremented, and the loop then re-checks against the next level's
		// cost. A large award can raise several levels, leaving the remainder in m_experience.
		while (m_experience >= requiredExperience)
		{
			m_experience -= requiredExperience;
			
			++m_currentLevel;

			// Players get bonus points and an upgrade point to spend themselves. Other
			// player-faction entities get a message and automatic allocation; all remaining
			// entities get automatic allocation silently.
			if (entity is Player)
			{
				m_bonusPoints += k_pointsPerLevel;

				MessageLog.AddMessage(GrammarUtility.CreateActionMessage(entity, null, "reach Level " + displayLevel, "!", string.Empty, string.Empty), MessageColor.VeryGood, true);
				MessageLog.AddMessage(GrammarUtility.CreateActionMessage(entity, null, "gain " + k_pointsPerLevel + " bonus points", "!", string.Empty, string.Empty), MessageColor.VeryGood, false);
				
				Demon.player.AddUpgradePoint();
				MessageLog.AddMessage("You gain 1 relic upgrade point, and now have " + Demon.player.upgradePoints + " total.", MessageColor.VeryGood, true);
			}
			else if (entity.faction == Faction.Player)
			{
				MessageLog.AddMessage(GrammarUtility.CreateActionMessage(entity, null, "reach Level " + displayLevel, "!", string.Empty, string.Empty), MessageColor.VeryGood, false);
				
				AutoAllocate(k_pointsPerLevel);
			}
			else
			{
				AutoAllocate(k_pointsPerLevel);
			}

			// Called once for every level gained, after that level's points are applied.
			if (entity.damageable != null)
			{
				entity.damageable.UpdateFromAttributes();
			}
		}
	}

	/// <summary>
	/// Each iteration awards exactly the current level's cost, so partial progress already in
	/// m_experience survives as the remainder. Each award also triggers the health and cooldown
	/// effects in AwardExperience.
	/// </summary>
	public void AwardLevels(int numberOfLevels)
	{
		for(int i = 1; i <= numberOfLevels; i++) {
			AwardExperience(requiredExperience);
		}
	}

	/// <summary>
	/// Hands out points one at a time to the stat whose growth accumulator is highest and at least
	/// 100, charging it 100. When no stat qualifies, every accumulator gains its growth rate and
	/// the search repeats. Ties go to the stat earliest in PrimaryStat order because the comparison
	/// is strict.
	/// </summary>
	public void AutoAllocate(int points)
	{
		int remainingPoints = points;
		
		List<int> autoAllocated = new List<int>(new int[6]);

		while(remainingPoints > 0)
		{
			// Starting at 99 with a strict comparison means only accumulators of 100 or more
			// qualify.
			int growthValueMax = 99;
			PrimaryStat allocationTarget = PrimaryStat.None;
			
			foreach(PrimaryStat s in System.Enum.GetValues(typeof(PrimaryStat)))
			{
				if (s == PrimaryStat.None)
				{
					continue;
				}

				if (m_growthValues[(int)s] > growthValueMax)
				{
					growthValueMax = m_growthValues[(int)s];
					allocationTarget = s;
				}
			}

			// Suppose strength's rate is 150, the others' are 100 and all accumulators start
			// empty. The first refill gives 150/100/100/100/100, five points go one to each stat,
			// and strength keeps 50. The next call refills strength to 200 and gives it two of the
			// five points, leaving cunning with none.
			if (allocationTarget != PrimaryStat.None)
			{
				autoAllocated[(int)allocationTarget] += 1;
				m_growthValues[(int)allocationTarget] -= k_statPrecision;
				remainingPoints -= 1;
				continue;
			}
			else
			{
				m_growthValues[(int)PrimaryStat.Strength] += m_strengthGrowthRate;
				m_growthValues[(int)PrimaryStat.Magic] += m_magicGrowthRate;
				m_growthValues[(int)PrimaryStat.Vitality] += m_vitalityGrowthRate;
				m_growthValues[(int)PrimaryStat.Agility] += m_agilityGrowthRate;
				m_growthValues[(int)PrimaryStat.Cunning] += m_cunningGrowthRate;
				continue;
			}
		}

		// Once all allocation is complete, the temporary auto allocations are moved onto the permanent list.
		foreach(PrimaryStat s in System.Enum.GetValues(typeof(PrimaryStat)))
		{
			if (autoAllocated[(int)s] > 0)
			{
				m_primaryStats[(int)s] += autoAllocated[(int)s];
			}
		}
	}
	
	/// <summary>
	/// Difference between the truncated progress percentage after and before the change, measured
	/// against the current level's cost; an award larger than that cost returns more than 100. With
	/// 464 required, 200 held and 100 awarded, 30000 / 464 = 64 minus 20000 / 464 = 43 gives 21.
	/// </summary>
	public int ComputeProgressChange(int experienceChange)
	{
		return (m_experience + experienceChange) * k_statPrecision / requiredExperience - levelProgress;
	}

	/// <summary>
	/// Overwrites the base value without clamping; unlike AdjustPrimaryStat, it does not filter out
	/// None.
	/// </summary>
	public void SetPrimaryStatBase(PrimaryStat stat, int value)
	{
		m_primaryStats[(int)stat] = value;
	}
	
	public int GetPrimaryStatBase(PrimaryStat stat)
	{
		return m_primaryStats[(int)stat];
	}
	
	/// <summary>
	/// Adds the brand adjustment to the base. The floor of 1 applies only when a brandable exists,
	/// so without one a base of 0 stays 0.
	/// </summary>
	public int GetPrimaryStatTotal(PrimaryStat stat)
	{
		int returnValue = GetPrimaryStatBase(stat);

		if (entity.brandable != null)
		{
			returnValue += entity.brandable.GetStatAdjust(stat);

			if (returnValue < 1)
			{
				returnValue = 1;
			}
		}

		return returnValue;
	}

	/// <summary>
	/// Returns the brand contribution as actually applied, including any raise caused by the floor
	/// of 1.
	/// </summary>
	public int GetPrimaryStatModifier(PrimaryStat stat)
	{
		return GetPrimaryStatTotal(stat) - GetPrimaryStatBase(stat);
	}
	
	/// <summary>
	/// Primary-based stats follow base + total * perPercent / (5 * level), so at a higher level the
	/// same stat total contributes less. Stats not listed in the switch return 0. Passing -1 (the
	/// default) uses currentLevel.
	/// </summary>
	public int GetDerivedStatValue(DerivedStat stat, int levelOverride = -1)
	{
		int value = 0;
		int level = currentLevel;
		
		if (levelOverride != -1) {
			level = levelOverride;
		}

		switch(stat)
		{
		// With vitality 50 at effective level 10: 87 + 50 * 112 / 50 = 199, and a health modifier
		// of 10 adds 199 * 10 / 100 = 19, giving 218. This uses m_healthModifier, not
		// adjustedHealthModifier.
		case DerivedStat.Health:
			value = k_baseHealthValue + GetPrimaryStatTotal(PrimaryStat.Vitality) * k_healthValuePerPercent / (k_pointsPerLevel * level);
			value += value * m_healthModifier / k_statPrecision;
			break;
		case DerivedStat.PhysicalPower:
			value = k_baseDamageValue + GetPrimaryStatTotal(PrimaryStat.Strength) * k_damageValuePerPercent / (k_pointsPerLevel * level);

			// Enchantment multipliers apply one after another, each truncated, so holding both
			// OffenseUp and OffenseDown turns 100 into 125 and then back into 100.
			if (entity.enchantable != null)
			{
				if (entity.enchantable.HasEnchantment(EnchantmentType.OffenseUp))
				{
					value = value * 125 / k_statPrecision;
				}
				if (entity.enchantable.HasEnchantment(EnchantmentType.OffenseDown))
				{
					value = value * 80 / k_statPrecision;
				}
				if (entity.enchantable.HasEnchantment(EnchantmentType.Hex))
				{
					value = value * 50 / k_statPrecision;
				}
			}
			
			break;
		case DerivedStat.PhysicalAccuracy:
			value = k_baseAgilityValue + GetPrimaryStatTotal(PrimaryStat.Agility) * k_agilityValuePerPercent / (k_pointsPerLevel * level);

			if (entity.enchantable != null)
			{
				if (entity.enchantable.HasEnchantment(EnchantmentType.AccuracyUp))
				{
					value = value * 125 / k_statPrecision;
				}
				if (entity.enchantable.HasEnchantment(EnchantmentType.AccuracyDown))
				{
					value = value * 80 / k_statPrecision;
				}
				if (entity.enchantable.HasEnchantment(EnchantmentType.Blind))
				{
					value = value * 50 / k_statPrecision;
				}
				if (entity.enchantable.HasEnchantment(EnchantmentType.Chill))
				{
					value = value * 88 / k_statPrecision;
				}
				if (entity.enchantable.HasEnchantment(EnchantmentType.Held))
				{
					value = value * 90 / k_statPrecision;
				}
				if (entity.enchantable.HasEnchantment(EnchantmentType.HeldPlus))
				{
					value = value * 80 / k_statPrecision;
				}
				if (entity.enchantable.HasEnchantment(EnchantmentType.HeldPlusPlus))
				{
					value = value * 70 / k_statPrecision;
				}
			}

			break;
		case DerivedStat.MagicalPower:
			value = k_baseDamageValue + GetPrimaryStatTotal(PrimaryStat.Magic) * k_damageValuePerPercent / (k_pointsPerLevel * level);

			if (entity.enchantable != null)
			{
				if (entity.enchantable.HasEnchantment(EnchantmentType.OffenseUp))
				{
					value = value * 125 / k_statPrecision;
				}
				if (entity.enchantable.HasEnchantment(EnchantmentType.OffenseDown))
				{
					value = value * 80 / k_statPrecision;
				}
			}

			break;
		case DerivedStat.MagicalAccuracy:
			value = k_baseAgilityValue + GetPrimaryStatTotal(PrimaryStat.Agility) * k_agilityValuePerPercent / (k_pointsPerLevel * level);

			if (entity.enchantable != null)
			{
				if (entity.enchantable.HasEnchantment(EnchantmentType.AccuracyUp))
				{
					value = value * 125 / k_statPrecision;
				}
				if (entity.enchantable.HasEnchantment(EnchantmentType.AccuracyDown))
				{
					value = value * 80 / k_statPrecision;
				}
				if (entity.enchantable.HasEnchantment(EnchantmentType.Blind))
				{
					value = value * 50 / k_statPrecision;
				}
				if (entity.enchantable.HasEnchantment(EnchantmentType.Chill))
				{
					value = value * 88 / k_statPrecision;
				}
				if (entity.enchantable.HasEnchantment(EnchantmentType.Held))
				{
					value = value * 90 / k_statPrecision;
				}
				if (entity.enchantable.HasEnchantment(EnchantmentType.HeldPlus))
				{
					value = value * 80 / k_statPrecision;
				}
				if (entity.enchantable.HasEnchantment(EnchantmentType.HeldPlusPlus))
				{
					value = value * 70 / k_statPrecision;
				}
			}

			break;
		case DerivedStat.PhysicalDefense:
			value = k_baseDefenseValue + GetPrimaryStatTotal(PrimaryStat.Strength) * k_defenseValuePerPercent / (k_pointsPerLevel * level);

			if (entity.enchantable != null)
			{
				if (entity.enchantable.HasEnchantment(EnchantmentType.DefenseUp))
				{
					value = value * 125 / k_statPrecision;
				}
				if (entity.enchantable.HasEnchantment(EnchantmentType.DefenseDown))
				{
					value = value * 80 / k_statPrecision;
				}
			}
			
			break;
		case DerivedStat.PhysicalEvasion:
			value = k_baseAgilityValue + GetPrimaryStatTotal(PrimaryStat.Agility) * k_agilityValuePerPercent / (k_pointsPerLevel * level);

			if (entity.enchantable != null)
			{
				// Any evasion-compromising enchantment overrides everything else and returns 1 at
				// once, skipping the multipliers below.
				if (entity.enchantable.AnyEvasionCompromisingEnchantment())
				{
					return 1;
				}
				if (entity.enchantable.HasEnchantment(EnchantmentType.EvasionUp))
				{
					value = value * 125 / k_statPrecision;
				}
				if (entity.enchantable.HasEnchantment(EnchantmentType.EvasionDown))
				{
					value = value * 80 / k_statPrecision;
				}
				if (entity.enchantable.HasEnchantment(EnchantmentType.Blind))
				{
					value = value * 50 / k_statPrecision;
				}
				if (entity.enchantable.HasEnchantment(EnchantmentType.Chill))
				{
					value = value * 88 / k_statPrecision;
				}
				if (entity.enchantable.HasEnchantment(EnchantmentType.Held))
				{
					value = value * 75 / k_statPrecision;
				}
				if (entity.enchantable.HasEnchantment(EnchantmentType.HeldPlus))
				{
					value = value * 50 / k_statPrecision;
				}
			}
			break;
		case DerivedStat.MagicalDefense:
			value = k_baseDefenseValue + GetPrimaryStatTotal(PrimaryStat.Strength) * k_defenseValuePerPercent / (k_pointsPerLevel * level);

			if (entity.enchantable != null)
			{
				if (entity.enchantable.HasEnchantment(EnchantmentType.DefenseUp))
				{
					value = value * 125 / k_statPrecision;
				}
				if (entity.enchantable.HasEnchantment(EnchantmentType.DefenseDown))
				{
					value = value * 80 / k_statPrecision;
				}
			}

			break;
		case DerivedStat.MagicalEvasion:
			value = k_baseAgilityValue + GetPrimaryStatTotal(PrimaryStat.Agility) * k_agilityValuePerPercent / (k_pointsPerLevel * level);

			if (entity.enchantable != null)
			{
				if (entity.enchantable.AnyEvasionCompromisingEnchantment())
				{
					return 1;
				}
				if (entity.enchantable.HasEnchantment(EnchantmentType.EvasionUp))
				{
					value = value * 125 / k_statPrecision;
				}
				if (entity.enchantable.HasEnchantment(EnchantmentType.EvasionDown))
				{
					value = value * 80 / k_statPrecision;
				}
				if (entity.enchantable.HasEnchantment(EnchantmentType.Blind))
				{
					value = value * 50 / k_statPrecision;
				}
				if (entity.enchantable.HasEnchantment(EnchantmentType.Chill))
				{
					value = value * 88 / k_statPrecision;
				}
				if (entity.enchantable.HasEnchantment(EnchantmentType.Held))
				{
					value = value * 75 / k_statPrecision;
				}
				if (entity.enchantable.HasEnchantment(EnchantmentType.HeldPlus))
				{
					value = value * 50 / k_statPrecision;
				}
			}
			
			break;
		case DerivedStat.StatusAccuracy:
			value = k_baseAgilityValue + GetPrimaryStatTotal(PrimaryStat.Cunning) * k_agilityValuePerPercent / (k_pointsPerLevel * level);
			break;
		case DerivedStat.StatusEvasion:
			value = k_baseAgilityValue + GetPrimaryStatTotal(PrimaryStat.Vitality) * k_agilityValuePerPercent / (k_pointsPerLevel * level);
			break;
		// Speed ignores primary stats and level. It is 100 plus the speed modifier, scaled by
		// enchantments, then the flat brand value is added after scaling, with a floor of 10. With
		// SpeedUp and SpeedDown together, 100 becomes 133 and then 89.
		case DerivedStat.Speed:
			value = k_averageDerivedStatValue;

			value += m_speedModifier;

			if (entity.enchantable != null)
			{
				if (entity.enchantable.HasEnchantment(EnchantmentType.SpeedUp))
				{
					value = value * 133 / k_statPrecision;
				}
				if (entity.enchantable.HasEnchantment(EnchantmentType.SpeedDown))
				{
					value = value * 67 / k_statPrecision;
				}
			}

			if (entity.brandable != null)
			{
				value += entity.brandable.GetBrandEffectValue(BrandEffect.Speed);
			}
			
			if (value < 10)
			{
				value = 10;
			}

			break;
		case DerivedStat.AreaEvasion:
			value = k_baseAgilityValue + GetPrimaryStatTotal(PrimaryStat.Agility) * k_agilityValuePerPercent / (k_pointsPerLevel * level);

			if (entity.enchantable != null)
			{
				if (entity.enchantable.AnyEvasionCompromisingEnchantment())
				{
					return 1;
				}
				if (entity.enchantable.HasEnchantment(EnchantmentType.EvasionUp))
				{
					value = value * 125 / k_statPrecision;
				}
				if (entity.enchantable.HasEnchantment(EnchantmentType.EvasionDown))
				{
					value = value * 80 / k_statPrecision;
				}
				if (entity.enchantable.HasEnchantment(EnchantmentType.Blind))
				{
					value = value * 50 / k_statPrecision;
				}
				if (entity.enchantable.HasEnchantment(EnchantmentType.Chill))
				{
					value = value * 88 / k_statPrecision;
				}
				if (entity.enchantable.HasEnchantment(EnchantmentType.Held))
				{
					value = value * 75 / k_statPrecision;
				}
				if (entity.enchantable.HasEnchantment(EnchantmentType.HeldPlus))
				{
					value = value * 50 / k_statPrecision;
				}
			}
			
			break;
		}
		
		return value;
	}

	/// <summary>
	/// Allocates five points per effective level, so a stored level of 1 yields 50 points. It adds
	/// to the current stats and growth values without clearing them; ResetAllocation is the path
	/// that clears first.
	/// </summary>
	public void Initialize ()
	{
		AutoAllocate(currentLevel * k_pointsPerLevel);
	}
	
	/// <summary>
	/// Reads the raw stored fields by element name; unknown elements are ignored and missing ones
	/// leave the current value in place. Levels are read without k_baseLevel, matching
	/// SaveToXmlNode. Convert.ToInt32 throws on text that is not a number.
	/// </summary>
	public override void LoadFromXmlNode(XmlNode node)
	{
		foreach(XmlNode childNode in node.ChildNodes)
		{
			switch (childNode.Name)
			{
			case "currentLevel":
				m_currentLevel = System.Convert.ToInt32(childNode.InnerText);
				break;
			case "startingLevel":
				m_startingLevel = System.Convert.ToInt32(childNode.InnerText);
				break;
			case "healthModifier":
				m_healthModifier = System.Convert.ToInt32(childNode.InnerText);
				break;
			case "speedModifier":
				m_speedModifier = System.Convert.ToInt32(childNode.InnerText);
				break;
			case "strengthGrowthRate":
				m_strengthGrowthRate = System.Convert.ToInt32(childNode.InnerText);
				break;
			case "magicGrowthRate":
				m_magicGrowthRate = System.Convert.ToInt32(childNode.InnerText);
				break;
			case "vitalityGrowthRate":
				m_vitalityGrowthRate = System.Convert.ToInt32(childNode.InnerText);
				break;
			case "agilityGrowthRate":
				m_agilityGrowthRate = System.Convert.ToInt32(childNode.InnerText);
				break;
			case "cunningGrowthRate":
				m_cunningGrowthRate = System.Convert.ToInt32(childNode.InnerText);
				break;
			case "strength":
				SetPrimaryStatBase(PrimaryStat.Strength, System.Convert.ToInt32(childNode.InnerText));
				break;
			case "magic":
				SetPrimaryStatBase(PrimaryStat.Magic, System.Convert.ToInt32(childNode.InnerText));
				break;
			case "vitality":
				SetPrimaryStatBase(PrimaryStat.Vitality, System.Convert.ToInt32(childNode.InnerText));
				break;
			case "agility":
				SetPrimaryStatBase(PrimaryStat.Agility, System.Convert.ToInt32(childNode.InnerText));
				break;
			case "cunning":
				SetPrimaryStatBase(PrimaryStat.Cunning, System.Convert.ToInt32(childNode.InnerText));
				break;
			case "strengthGrowth":
				m_growthValues[(int)PrimaryStat.Strength] = System.Convert.ToInt32(childNode.InnerText);
				break;
			case "magicGrowth":
				m_growthValues[(int)PrimaryStat.Magic] = System.Convert.ToInt32(childNode.InnerText);
				break;
			case "vitalityGrowth":
				m_growthValues[(int)PrimaryStat.Vitality] = System.Convert.ToInt32(childNode.InnerText);
				break;
			case "agilityGrowth":
				m_growthValues[(int)PrimaryStat.Agility] = System.Convert.ToInt32(childNode.InnerText);
				break;
			case "cunningGrowth":
				m_growthValues[(int)PrimaryStat.Cunning] = System.Convert.ToInt32(childNode.InnerText);
				break;
			case "bonusPoints":
				m_bonusPoints = System.Convert.ToInt32(childNode.InnerText);
				break;
			case "experience":
				m_experience = System.Convert.ToInt32(childNode.InnerText);
				break;
			case "worthNoExperience":
				// Only the exact lowercase text true sets the flag; SaveToXmlNode writes exactly
				// true or false.
				if (childNode.InnerText == "true") {
					m_worthNoExperience = true;
				} else {
					m_worthNoExperience = false;
				}
				break;
			}
		}
	}

	/// <summary>
	/// Converts a percentage of health into power. It scales by 450/100, then by this entity's
	/// level over the source's, then by the Health derived stat over 100, then by any resistance
	/// health modifier. Each step truncates, so the order matters. Ten percent between equal levels
	/// with Health 199 gives 45, then 45 * 199 / 100 = 89.
	/// </summary>
	public int PercentHealthToPower(int percentHealth, Entity source, bool isHealing = true)
	{
		if (percentHealth == 0)
		{
			return 0;
		}

		int power = percentHealth * k_powerToPercentHealth / k_statPrecision;
		power = power * currentLevel / source.attributes.currentLevel;
		power = power * GetDerivedStatValue(DerivedStat.Health, -1) / k_statPrecision;

		if (entity.resistances != null)
		{
			if (entity.resistances.healthModifier != 0)
			{
				power = power * (k_statPrecision + entity.resistances.healthModifier) / k_statPrecision;
			}
		}

		// For non-healing power, minions get half and heroic entities double. Summoners are
		// divided by 100 minus 17 per aux guard level, with the reduction capped at 50. One level
		// gives power * 100 / 83; three or more double it.
		if (isHealing == false)
		{
			if (entity.rank == CharacterRank.Minion)
			{
				power = power * k_statPrecision / 200;
			}

			if (entity.heroic)
			{
				power = power * k_statPrecision / 50;
			}

			// Apply the aux guard bonus to Summoners.
			Summoner summoner = entity as Summoner;
			if (summoner != null)
			{
				power = power * k_statPrecision / (k_statPrecision - Mathf.Min(50, summoner.auxGuardLevel * 17));
			}
		}

		return power;
	}

	/// <summary>
	/// Clears the five base stats and every growth accumulator, then reallocates five points per
	/// effective level from scratch. Bonus points and experience are left untouched.
	/// </summary>
	public void ResetAllocation()
	{
		SetPrimaryStatBase(PrimaryStat.Strength, 0);
		SetPrimaryStatBase(PrimaryStat.Magic, 0);
		SetPrimaryStatBase(PrimaryStat.Vitality, 0);
		SetPrimaryStatBase(PrimaryStat.Agility, 0);
		SetPrimaryStatBase(PrimaryStat.Cunning, 0);
		
		for (int i = 0; i < m_growthValues.Count; i++)
		{
			m_growthValues[i] = 0;
		}
		
		AutoAllocate(k_pointsPerLevel * currentLevel);
	}

	/// <summary>
	/// Writes the same element names LoadFromXmlNode reads, storing levels without k_baseLevel. The
	/// growth accumulators are saved too, so allocation resumes where it stopped.
	/// </summary>
	public override XmlNode SaveToXmlNode(XmlDocument document)
	{
		XmlNode attributesNode = document.CreateElement("Attributes");

		XmlUtility.AddInnerTextNode(attributesNode, "currentLevel", m_currentLevel.ToString());
		XmlUtility.AddInnerTextNode(attributesNode, "startingLevel", m_startingLevel.ToString());
		XmlUtility.AddInnerTextNode(attributesNode, "healthModifier", m_healthModifier.ToString());
		XmlUtility.AddInnerTextNode(attributesNode, "speedModifier", m_speedModifier.ToString());
		XmlUtility.AddInnerTextNode(attributesNode, "strengthGrowthRate", m_strengthGrowthRate.ToString());
		XmlUtility.AddInnerTextNode(attributesNode, "magicGrowthRate", m_magicGrowthRate.ToString());
		XmlUtility.AddInnerTextNode(attributesNode, "vitalityGrowthRate", m_vitalityGrowthRate.ToString());
		XmlUtility.AddInnerTextNode(attributesNode, "agilityGrowthRate", m_agilityGrowthRate.ToString());
		XmlUtility.AddInnerTextNode(attributesNode, "cunningGrowthRate", m_cunningGrowthRate.ToString());
		
		XmlUtility.AddInnerTextNode(attributesNode, "strength", GetPrimaryStatBase(PrimaryStat.Strength).ToString());
		XmlUtility.AddInnerTextNode(attributesNode, "magic", GetPrimaryStatBase(PrimaryStat.Magic).ToString());
		XmlUtility.AddInnerTextNode(attributesNode, "vitality", GetPrimaryStatBase(PrimaryStat.Vitality).ToString());
		XmlUtility.AddInnerTextNode(attributesNode, "agility", GetPrimaryStatBase(PrimaryStat.Agility).ToString());
		XmlUtility.AddInnerTextNode(attributesNode, "cunning", GetPrimaryStatBase(PrimaryStat.Cunning).ToString());
		
		XmlUtility.AddInnerTextNode(attributesNode, "strengthGrowth", m_growthValues[(int)PrimaryStat.Strength].ToString());
		XmlUtility.AddInnerTextNode(attributesNode, "magicGrowth", m_growthValues[(int)PrimaryStat.Magic].ToString());
		XmlUtility.AddInnerTextNode(attributesNode, "vitalityGrowth", m_growthValues[(int)PrimaryStat.Vitality].ToString());
		XmlUtility.AddInnerTextNode(attributesNode, "agilityGrowth", m_growthValues[(int)PrimaryStat.Agility].ToString());
		XmlUtility.AddInnerTextNode(attributesNode, "cunningGrowth", m_growthValues[(int)PrimaryStat.Cunning].ToString());

		XmlUtility.AddInnerTextNode(attributesNode, "bonusPoints", m_bonusPoints.ToString());
		XmlUtility.AddInnerTextNode(attributesNode, "experience", m_experience.ToString());
		if (worthNoExperience) {
			XmlUtility.AddInnerTextNode(attributesNode, "worthNoExperience", "true");
		} else {
			XmlUtility.AddInnerTextNode(attributesNode, "worthNoExperience", "false");
		}
		
		return attributesNode;
	}
	
	/// <summary>
	/// Writes a derived stat's value. Speed also gets a percent sign and, when a brandable exists,
	/// a colour and trailing marker character chosen by the sign of the brand speed effect. Other
	/// stats are written in whatever colour is current; the colour is reset to the default after
	/// every write.
	/// </summary>
	public void WriteStatValue(TextArea textArea, DerivedStat stat)
	{
		string text = string.Empty;

		text = GetDerivedStatValue(stat).ToString();

		if (stat == DerivedStat.Speed)
		{
			text += "%";
			if (entity.brandable != null)
			{
				if (entity.brandable.GetBrandEffectValue(BrandEffect.Speed) > 0)
				{
					textArea.SetTextColor(new Color32(96, 96, 255, 255));
					text = text.PadLeft(3);
					text += '\u001E';
				}
				else if (entity.brandable.GetBrandEffectValue(BrandEffect.Speed) < 0)
				{
					textArea.SetTextColor(new Color32(255, 128, 0, 255));
					text = text.PadLeft(3);
					text += '\u001F';
				}
				else
				{
					textArea.SetTextColor(TextArea.k_defaultTextColor);
					text = text.PadLeft(3);
				}
			}
		}
		textArea.Write(text);
		textArea.SetTextColor(TextArea.k_defaultTextColor);
	}
}
