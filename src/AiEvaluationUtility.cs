/*
 * Static scoring helpers for the AI, all in integer percent arithmetic where 100 means 100
 * percent. Per-factor "value" scores run roughly from -100 to 1000. ComputeEffectEval multiplies
 * two of them into an "effect" score and flips the sign when an effect would land on the wrong
 * side. Large bonus constants, such as fatal, savior or summon, are sized to outrank any ordinary
 * product. Several healing and fatality checks share one ratio: a power p is treated as covering p
 * * 100 / 450 percent of health.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AiEvaluationUtility
{
	public const int k_worstValueEval = -100;
	public const int k_standardValueEval = 100;
	public const int k_bestValueEval = 1000;
	public const int k_worstEffectEval = -10000;
	public const int k_standardEffectEval = 10000;
	public const int k_bestEffectEval = 1000000;
	public const int k_fatalEffectBonus = 200000;
	public const int k_saviorEffectBonus = 1000000;
	public const int k_summonerSaviorEffectBonus = 20000000;
	public const int k_healMultiplier = 1;
	public const int k_summonEffectValue = 100000;
	public const int k_dismissEffectValue = 250000;
	public const int k_minimumDurationStrengthAdjustment = 50;
	public const int k_maximumDurationStrengthAdjustment = 200;
	/// <summary>
	/// Enchantments treated as mutually exclusive: scoring gives 0 for applying one while the
	/// target already has any of them.
	/// </summary>
	public static readonly LinkedList<EnchantmentType> k_lockoutEnchantments = new LinkedList<EnchantmentType>
	(
		new EnchantmentType[]{ EnchantmentType.Sleep, EnchantmentType.Panic, EnchantmentType.Charm, EnchantmentType.Stone }
	);
	
	/// <summary>
	/// Accuracy of 100 or more is capped at 100. Values from 1 to 69 are discounted: 50 gives
	/// (180*100/200)=90, so 50*90/100=45, and 60 gives 57. Values from 70 to 99, and values of 0 or
	/// below, pass through unchanged.
	/// </summary>
	public static int AdjustAccuracy(int accuracy)
	{
		if(accuracy >= k_standardValueEval) return k_standardValueEval;
		if(accuracy < 70 && accuracy >= 1) return Mathf.Max(1, (accuracy * ((accuracy + 130) * k_standardValueEval / 200)) / k_standardValueEval);
		return accuracy;
	}
	/// <summary>
	/// Both inputs are clamped to [-100, 1000] before multiplying. Any negative product
	/// short-circuits to k_worstEffectEval, so sign flips below only ever apply to non-negative
	/// products.
	/// </summary>
	public static int ComputeEffectEval(Effect effect, Entity source, Entity target, int firstValue, int secondValue)
	{
		firstValue = Mathf.Max(firstValue, k_worstValueEval); secondValue = Mathf.Max(secondValue, k_worstValueEval);
		firstValue = Mathf.Min(firstValue, k_bestValueEval); secondValue = Mathf.Min(secondValue, k_bestValueEval);
		int effectValue = firstValue * secondValue;
		if(effectValue < 0) return k_worstEffectEval;
		if(effect.hostile)
		{
			int distance = GridUtility.GetWalkDistanceTo(source.position, target.position);
			// Scales by (101 - walk distance) percent: distance 1 keeps the full value and
			// distance 11 keeps 90 percent.
			effectValue = (effectValue * ((100 + 1) - distance)) / k_standardValueEval;
			// A "proper" hostile target is one the source is hostile to while not charmed, or
			// friendly to while charmed; charm inverts the source's loyalties.
			if(!((source.GetReaction(target) == Reaction.Hostile && (source.enchantable == null || !source.enchantable.HasEnchantment(EnchantmentType.Charm)))
			|| (source.GetReaction(target) == Reaction.Friendly && source.enchantable != null && source.enchantable.HasEnchantment(EnchantmentType.Charm))))
			{
				if(source.aiController != null && source.aiController.ruthless && source.faction == Faction.Enemy
				&& (source.enchantable == null || !source.enchantable.HasEnchantment(EnchantmentType.Charm)))
				{
					//The enemy has no reason to target allies, ever...
					effectValue *= 0;
				}
				else
				{
					// A zero score against an immune ally becomes 1 so that negation yields -1,
					// ranking it below a neutral 0.
					if(target.resistances != null && target.resistances.GetResistanceLevel(effect.resistanceType) == ResistanceLevel.Immune && effectValue == 0)
					{
						effectValue = 1;
					}
					effectValue *= -1;
				}
			}
		}
		if(effect.helpful)
		{
			// Helpful effects on the source itself are never penalised. On others, a positive
			// score turns negative unless the target is a proper ally under the same
			// charm-inverted rule.
			if(source != target && !(source.GetReaction(target) == Reaction.Friendly && (source.enchantable == null || !source.enchantable.HasEnchantment(EnchantmentType.Charm))
			|| source.GetReaction(target) == Reaction.Hostile && source.enchantable != null && source.enchantable.HasEnchantment(EnchantmentType.Charm)))
			{
				if(effectValue > 0) effectValue *= -1;
			}
		}
		return effectValue;
	}
	/// <summary>
	/// Returns the healing power worth counting. The missing percent health is scaled by the Health
	/// stat and the health modifier. If the power cannot cover that, the full power counts;
	/// otherwise only the missing part, converted back to power. Example, with no attributes or
	/// resistances: 80 percent health gives 20 missing; power 200 covers 44, so the result is
	/// 20*450/100=90.
	/// </summary>
	public static int EliminateOverkillHealing(Entity target, int adjustedPower)
	{
		if(target.damageable == null) return 0;
		int value = k_standardValueEval - target.damageable.percentHealth;
		if(target.attributes != null) value = (value * target.attributes.GetDerivedStatValue(DerivedStat.Health)) / k_standardValueEval;
		if(target.resistances != null) value = (value * (k_standardValueEval + target.resistances.healthModifier)) / k_standardValueEval;
		if(value > ((adjustedPower * k_standardValueEval) / 450)) return adjustedPower;
		return (value * 450) / k_standardValueEval;
	}
	/// <summary>
	/// Same idea for maximum health, where the shortfall is current maximum versus base, or 133
	/// percent of base when bonus maximum health is allowed. Base 100 with bonus and current
	/// maximum 100 gives (33*100)/133=24 percent. A result at or below 0 returns 0.
	/// </summary>
	public static int EliminateOverkillMaximumHealthHealing(Entity target, int adjustedPower, bool canGiveBonusMaximumHealth)
	{
		if(target.damageable == null) return 0;
		int value = 0;
		int dmg = target.damageable.maximumHealth;
		int maximumHealth = 0;
		if(canGiveBonusMaximumHealth) maximumHealth = (target.damageable.baseMaximumHealth * 133) / k_standardValueEval;
		else maximumHealth = target.damageable.baseMaximumHealth;
		int max = maximumHealth;
		value = ((max - dmg) * k_standardValueEval) / max;
		if(value <= 0) return 0;
		if(target.attributes != null) value = (value * target.attributes.GetDerivedStatValue(DerivedStat.Health)) / k_standardValueEval;
		if(target.resistances != null) value = (value * (k_standardValueEval + target.resistances.healthModifier)) / k_standardValueEval;
		if(value > ((adjustedPower * k_standardValueEval) / 450)) return adjustedPower;
		return (value * 450) / k_standardValueEval;
	}
	/// <summary>
	/// Above 25 percent base health the score runs from 66 at full health up to 98 at 26 percent;
	/// at 25 or below it drops to a flat 25.
	/// </summary>
	public static int EvaluateDefenseInvestmentValue(Entity target)
	{
		if(target.damageable == null) return 0;
		int healthValue = target.damageable.basePercentHealth;
		int value = 0;
		if(healthValue > 25) value = 66 + (((k_standardValueEval - healthValue) * 4) / 9);
		else value = 25;
		return value;
	}
	/// <summary>
	/// Scores applying an enchantment given what the target already has. The target's Iron passives
	/// halve the duration by resistance class. The duration is then compared with the type's
	/// standard, and the ratio, clamped to 50 to 200 percent, scales the strength. Example:
	/// duration 6 against a standard 3 doubles the value, and duration 1 gives 33, which is raised
	/// to 50. Held and Poison below level 3 skip the stacking checks.
	/// </summary>
	public static int EvaluateEnchantmentStacking(Entity target, EnchantmentType enchantmentType, int duration, int strengthValue)
	{
		int value = strengthValue;
		if(!target.IsAlive() || target.enchantable == null || strengthValue <= 0) return 0;
		if(Enchantable.k_loseATurnEnchantments.Contains(enchantmentType) && target.enchantable.AnyLoseATurnEnchantment()) return 0;
		if(k_lockoutEnchantments.Contains(enchantmentType))
		{
			foreach(EnchantmentType e in k_lockoutEnchantments)
			{
				if(target.enchantable.HasEnchantment(e))
				{
					return 0;
				}
			}
		}
		if(target.abilitySet != null && !Enchantable.k_loseATurnEnchantments.Contains(enchantmentType))
		{
			// k_minimumDurationStrengthAdjustment doubles here as a 50 percent multiplier. These
			// passives do not touch lose-a-turn enchantments, which return 0 earlier if any is
			// already present.
			if(target.abilitySet.HasPassiveFlag(PassiveFlag.IronHeart) && Enchantable.k_enchantmentResistanceTypes[(int)enchantmentType] == ResistanceType.Body) duration = (duration * k_minimumDurationStrengthAdjustment) / 100;
			if(target.abilitySet.HasPassiveFlag(PassiveFlag.IronMind) && Enchantable.k_enchantmentResistanceTypes[(int)enchantmentType] == ResistanceType.Mind) duration = (duration * k_minimumDurationStrengthAdjustment) / 100;
			if(target.abilitySet.HasPassiveFlag(PassiveFlag.IronForm) && Enchantable.k_enchantmentResistanceTypes[(int)enchantmentType] == ResistanceType.Matter && enchantmentType != EnchantmentType.Harden) duration = (duration * k_minimumDurationStrengthAdjustment) / 100;
			if(target.abilitySet.HasPassiveFlag(PassiveFlag.IronSpirit))
			{
				if(Enchantable.k_enchantmentResistanceTypes[(int)enchantmentType] == ResistanceType.Light
				|| Enchantable.k_enchantmentResistanceTypes[(int)enchantmentType] == ResistanceType.Dark) duration = (duration * k_minimumDurationStrengthAdjustment) / 100;
			}
			if(target.abilitySet.HasPassiveFlag(PassiveFlag.IronWill) && Enchantable.k_enchantmentResistanceTypes[(int)enchantmentType] == ResistanceType.Debuff) duration = (duration * k_minimumDurationStrengthAdjustment) / 100;
			if(target.abilitySet.HasPassiveFlag(PassiveFlag.IronCore))
			{
				if(Enchantable.k_enchantmentResistanceTypes[(int)enchantmentType] == ResistanceType.Fire
				|| Enchantable.k_enchantmentResistanceTypes[(int)enchantmentType] == ResistanceType.Ice
				|| Enchantable.k_enchantmentResistanceTypes[(int)enchantmentType] == ResistanceType.Electricity) duration = (duration * k_minimumDurationStrengthAdjustment) / 100;
			}
		}
		if(duration != Enchantable.k_enchantmentStandardDurations[(int)enchantmentType])
		{
			int adjust = (duration * k_standardValueEval) / Enchantable.k_enchantmentStandardDurations[(int)enchantmentType];
			if(adjust < k_minimumDurationStrengthAdjustment) adjust = k_minimumDurationStrengthAdjustment;
			if(adjust > k_maximumDurationStrengthAdjustment) adjust = k_maximumDurationStrengthAdjustment;
			value = (value * adjust) / k_standardValueEval;
		}
		if(enchantmentType == EnchantmentType.Held && target.enchantable.heldLevel < 3) return value;
		if(enchantmentType == EnchantmentType.Poison && target.enchantable.poisonLevel < 3) return value;
		int alreadyHas = target.enchantable.GetEnchantmentDuration(enchantmentType);
		if(alreadyHas <= 0) return value;
		if(Enchantable.k_nonStackingEnchantments.Contains(enchantmentType)) return 0;
		if(Enchantable.k_resettableEnchantments.Contains(enchantmentType))
		{
			if(alreadyHas == -1 || alreadyHas >= 11) return 0;
		}
		return value;
	}
	/// <summary>
	/// Lower stamina scores higher, with big jumps once stamina falls below one or two maximum
	/// ability costs. Example: stamina 30 with a maximum cost 40 gives 70+200=270. The result is
	/// clamped to [0, 1000].
	/// </summary>
	public static int EvaluateExhaustionValue(Entity target)
	{
		if(target.abilitySet == null) return 0;
		int stamina = target.abilitySet.stamina;
		int value = k_standardValueEval - stamina;
		if(stamina < target.abilitySet.maximumStaminaCost) value += 200;
		else if(stamina < (target.abilitySet.maximumStaminaCost * 2)) value += 50;
		if(value < 0) return 0;
		if(value > k_bestValueEval) return k_bestValueEval;
		return value;
	}
	/// <summary>
	/// Health percent, adjusted by the Health stat, the modifier and regeneration divided by 100,
	/// decides urgency. At 40 or below it returns a savior bonus that dominates other scores,
	/// larger for a Summoner. Otherwise it returns (100-value)*2 plus an extra (67-value)*3 when at
	/// 67 or less: 50 gives 100+51=151, and 80 gives 40.
	/// </summary>
	public static int EvaluateHealingValue(Entity target)
	{
		if(target.damageable == null) return 0;
		int value = target.damageable.percentHealth;
		if(target.attributes != null) value = (value * target.attributes.GetDerivedStatValue(DerivedStat.Health)) / k_standardValueEval;
		if(target.resistances != null) value = (value * (k_standardValueEval + target.resistances.healthModifier)) / k_standardValueEval;
		value += target.damageable.GetCurrentRegenerationRate() / k_standardValueEval;
		if(value <= 40) if(target is Summoner) return k_summonerSaviorEffectBonus + k_bestValueEval * k_healMultiplier; else return k_saviorEffectBonus + k_bestValueEval * k_healMultiplier;
		int eval = Mathf.Max(1, (k_standardValueEval - value) * 2);
		if(value <= 67) eval += (67 - value) * 3;
		if(eval > k_bestValueEval) return k_bestValueEval;
		return eval;
	}
	/// <summary>
	/// Base percent health times level, doubled for a prefixed character and tripled for a unique
	/// one: 80 percent, level 5 and unique gives 1200. With no damageable the score stays 0.
	/// </summary>
	public static int EvaluateInactiveForSummoning(Summoner summoner, Character inactive)
	{
		int value = 0;
		if(inactive.damageable != null) value += inactive.damageable.basePercentHealth;
		if(inactive.attributes != null) value *= inactive.attributes.currentLevel;
		if(inactive.prefix != string.Empty) value *= 2;
		if(inactive.unique) value *= 3;
		return value;
	}
	/// <summary>
	/// Scores how far the current maximum health sits below the reachable maximum. A ratio of 100
	/// percent or more scores 0. Example: 100 against a bonus maximum of 133 gives 75, so
	/// (100-75)*2=50.
	/// </summary>
	public static int EvaluateMaximumHealthHealingValue(Entity target, bool canGiveBonusMaximumHealth)
	{
		if(target.damageable == null) return 0;
		int value = 0;
		int dmg = target.damageable.maximumHealth;
		int maximumHealth = 0;
		if(canGiveBonusMaximumHealth) maximumHealth = (target.damageable.baseMaximumHealth * 133) / k_standardValueEval;
		else maximumHealth = target.damageable.baseMaximumHealth;
		int max = maximumHealth;
		value = (dmg * k_standardValueEval) / max;
		if(value >= k_standardValueEval) return 0;
		if(target.attributes != null) value = (value * target.attributes.GetDerivedStatValue(DerivedStat.Health)) / k_standardValueEval;
		if(target.resistances != null) value = (value * (k_standardValueEval + target.resistances.healthModifier)) / k_standardValueEval;
		int eval = Mathf.Max(1, (k_standardValueEval - value) * 2);
		if(eval > k_bestValueEval) return k_bestValueEval;
		return eval;
	}
	/// <summary>
	/// Relative level times 100, scaled by the target's Speed stat, halved for minions, doubled for
	/// heroic targets, and capped at 1000. Target level 10 against source level 5 with Speed 100
	/// gives 200. Missing attributes on either side give a neutral 100.
	/// </summary>
	public static int EvaluateThreatValue(Entity source, Entity target)
	{
		if(source.attributes == null || target.attributes == null) return k_standardValueEval;
		int value = (target.attributes.currentLevel * k_standardValueEval) / source.attributes.currentLevel;
		if(target.attributes != null) value = (value * target.attributes.GetDerivedStatValue(DerivedStat.Speed)) / k_standardValueEval;
		if(target.rank == CharacterRank.Minion) value /= 2;
		if(target.heroic) value *= 2;
		if(value > k_bestValueEval) return k_bestValueEval;
		return value;
	}
	/// <summary>
	/// value grows as base health falls, and is divided by the Health stat and modifier, so
	/// sturdier targets score less. healthValue is scaled the opposite way to estimate effective
	/// health. If a positive power covers that, using the shared 450 ratio, a fatal bonus is
	/// returned instead. Example: 20 percent with power 100 gives 20 at or below 22, so the result
	/// is 201000.
	/// </summary>
	public static int EvaluateVulnerabilityValue(Entity target, int adjustedPower)
	{
		if(target.damageable == null) return 0;
		int healthValue = target.damageable.basePercentHealth;
		int value = k_maximumDurationStrengthAdjustment - healthValue;
		if(target.attributes != null)
		{
			value = (value * k_standardValueEval) / target.attributes.GetDerivedStatValue(DerivedStat.Health);
			healthValue = (healthValue * target.attributes.GetDerivedStatValue(DerivedStat.Health)) / k_standardValueEval;
		}
		if(target.resistances != null)
		{
			value = (value * k_standardValueEval) / (k_standardValueEval + target.resistances.healthModifier);
			healthValue = (healthValue * (k_standardValueEval + target.resistances.healthModifier)) / k_standardValueEval;
		}
		if(adjustedPower <= 0) return value;
		if(healthValue <= (adjustedPower * k_standardValueEval) / 450) return k_fatalEffectBonus + k_bestValueEval;
		return value;
	}
}
