/*
 * Turns two entities' stats into combat outcomes using integer percent math. DamageRoll and
 * ToHitRoll each take an offense value for the source and a defense value for the target from
 * GetDamageValue or GetAimingValue, with the defense side read at the source's level through
 * GetSourceLevel. Each then scales a base by rank, heroic and Summoner modifiers, by the
 * offense/defense ratio and by the target's resistance, and finishes with a Random.Range roll.
 * Passive flags in either ability set raise the offense and defense values before the ratio is
 * taken. ComputeFactor is a separate ratio helper.
 */
using UnityEngine;

public class CombatUtility
{
	public CombatUtility ()
	{
	}

	/// <summary>
	/// Maps an offense/defense pair to a percentage near 100, and dillution pulls the result toward
	/// 100. For example, offense 150, defense 50 and dillution 1 give a ratio of 30000/200 = 150,
	/// then (150 + 100) / 2 = 125. With dillution 0 the raw ratio comes back, from 0 to 200 for
	/// non-negative inputs.
	/// </summary>
	public static int ComputeFactor (int offenseValue, int defenseValue, int dillution)
	{
		// Guards the division below, and two zero values count as an even match.
		if (offenseValue + defenseValue == 0) {
			return 100;
		} else {
			int ratio = (200 * offenseValue) / (offenseValue + defenseValue);
			return (ratio + 100 * dillution) / (dillution + 1);
		}
	}

	/// <summary>
	/// The level to read the other side's stats at: the source's level, or -1 (no override) for a
	/// source without attributes.
	/// </summary>
	public static int GetSourceLevel (Entity source)
	{
		return source.attributes != null ? source.attributes.currentLevel : -1;
	}

	/// <summary>
	/// Returns whole damage points. The base is 61 per source level; it is scaled by rank, heroic
	/// and Summoner modifiers on each side, then multiplied by offense/100, 100/defense, power/100
	/// and the target's resistance/100. Values stay a hundredfold until the last division, so
	/// truncation loses little. For example, level 10 gives 610, offense 120 over defense 100 gives
	/// 732, and power 150 gives 1098.
	/// </summary>
	public static int DamageRoll (Entity source, Entity target, DamageType damageType, ResistanceType resistanceType, int power)
	{
		int offenseValue = GetDamageValue (source, target, damageType, resistanceType, CombatantRole.Offense);
		int defenseValue = GetDamageValue (target, source, damageType, resistanceType, CombatantRole.Defense, GetSourceLevel (source));

		// A source without attributes gets 0 from GetDamageValue, so this return also keeps the
		// level read below from touching null attributes and keeps the defense divisor nonzero.
		if (offenseValue == 0 || defenseValue == 0) {
			return 0;
		}

		int factor = 0;
		factor = source.attributes.currentLevel * 61;
		if (source.rank == CharacterRank.Minion) {
			factor = (factor * 50) / 100;
		}
		if (source.heroic) {
			factor = (factor * 200) / 100;
		}
		Summoner summoner = source as Summoner;
		if (summoner != null) {
			// Each aux power level adds 34%, capped at +100%: level 2 gives ×1.68, and level 3 or
			// more doubles the factor.
			factor = (factor * (100 + Mathf.Min (100, summoner.auxPowerLevel * 34))) / 100;
		}
		if (target.rank == CharacterRank.Minion) {
			factor = (factor * 200) / 100;
		}
		if (target.heroic) {
			factor = (factor * 50) / 100;
		}
		Summoner targetSummoner = target as Summoner;
		if (targetSummoner != null) {
			// Each aux guard level removes 17%, capped at −50%: level 2 gives ×0.66, and level 3
			// or more halves the factor.
			factor = (factor * (100 - Mathf.Min (50, targetSummoner.auxGuardLevel * 17))) / 100;
		}
		factor = (factor * offenseValue) / 100;
		factor = (factor * 100) / defenseValue;
		factor = (factor * power) / 100;
		if (target.resistances != null) {
			factor = (factor * target.resistances.GetResistanceValue (resistanceType)) / 100;
		}
		// Adding 0..99 before the division by 100 rounds up by chance, in proportion to the
		// fraction. For example, 1098 becomes 11 when the roll is 2 or more (98 times in 100) and
		// 10 otherwise.
		factor += Random.Range (0, 100);

		int damage = factor / 100;
		// A hit deals at least 1 damage unless the target is Immune to this resistance type, in
		// which case 0 stays 0.
		if (target.resistances == null || target.resistances.GetResistanceLevel (resistanceType) != ResistanceLevel.Immune) {
			if (damage < 1) {
				damage = 1;
			}
		}

		return damage;
	}

	/// <summary>
	/// Returns primary's accuracy (offense) or evasion (defense) against secondary. Primary's
	/// passive bonuses then apply one after another, each compounding on the last: two +13% bonuses
	/// turn 100 into 113 and then 127. Secondary is read by several passives, so it must not be
	/// null.
	/// </summary>
	public static int GetAimingValue (Entity primary, Entity secondary, AimingType type, CombatantRole role, int overrideDefenderLevel = -1)
	{
		int aimingValue = 0;
	
		// Without attributes, or for Neutral aiming, offense is a flat 100 and defense a flat 1,
		// and no passive applies.
		if (primary.attributes == null || type == AimingType.Neutral) {
			if (role == CombatantRole.Offense) {
				aimingValue = 100;
			} else {
				aimingValue = 1; // Default to 1 here to avoid a division-by-zero error
			}
			return aimingValue;
		}

		switch (type) {
		case AimingType.Physical:
			if (role == CombatantRole.Offense) {
				aimingValue = primary.attributes.GetDerivedStatValue (DerivedStat.PhysicalAccuracy, overrideDefenderLevel);
			} else {
				aimingValue = primary.attributes.GetDerivedStatValue (DerivedStat.PhysicalEvasion, overrideDefenderLevel);
			}
			break;
		case AimingType.Magical:
			if (role == CombatantRole.Offense) {
				aimingValue = primary.attributes.GetDerivedStatValue (DerivedStat.MagicalAccuracy, overrideDefenderLevel);
			} else {
				aimingValue = primary.attributes.GetDerivedStatValue (DerivedStat.MagicalEvasion, overrideDefenderLevel);
			}
			break;
		case AimingType.Status:
			if (role == CombatantRole.Offense) {
				aimingValue = primary.attributes.GetDerivedStatValue (DerivedStat.StatusAccuracy, overrideDefenderLevel);
			} else {
				aimingValue = primary.attributes.GetDerivedStatValue (DerivedStat.StatusEvasion, overrideDefenderLevel);
			}
			break;
		case AimingType.Neutral:
		// NeutralStatus with attributes lands here as a flat 100 that still receives the passive
		// bonuses below.
		case AimingType.NeutralStatus:
			aimingValue = 100;
			break;
		default:
			break;
		}

		// Passive Abilities
		if (primary.abilitySet != null) {
			// Innocence applies in either role while secondary is at full health. It gives +33% to
			// physical or magical aiming and +16% to status aiming, scaled by secondary's Mind
			// resistance, so Mind 50 turns +33% into +16%.
			if (primary.abilitySet.HasPassiveFlag (PassiveFlag.Innocence) && secondary.damageable != null && secondary.damageable.fullHealth) {
				int mindResistance = 100;
				if (secondary.resistances != null) {
					mindResistance = secondary.resistances.GetResistanceValue (ResistanceType.Mind);
				}
				int factor = 0;
				switch (type) {
				case AimingType.Physical:
				case AimingType.Magical:
					factor = 33;
					break;
				case AimingType.Status:
					factor = 16;
					break;
				default:
					break;
				}
				factor = (factor * mindResistance) / 100;
				aimingValue += (aimingValue * factor) / 100;
			}
			// Confidence (above 50% health) and Determination (50% or less) cannot both fire, and
			// they add 13% or 20% to physical and magical aiming only.
			if (primary.abilitySet.HasPassiveFlag (PassiveFlag.Confidence) && primary.damageable != null && primary.damageable.percentHealth > 50) {
				int factor = 0;
				switch (type) {
				case AimingType.Physical:
				case AimingType.Magical:
					factor = 13;
					break;
				default:
					break;
				}
				aimingValue += (aimingValue * factor) / 100;
			}
			if (primary.abilitySet.HasPassiveFlag (PassiveFlag.Determination) && primary.damageable != null && primary.damageable.percentHealth <= 50) {
				int factor = 0;
				switch (type) {
				case AimingType.Physical:
				case AimingType.Magical:
					factor = 20;
					break;
				default:
					break;
				}
				aimingValue += (aimingValue * factor) / 100;
			}
			// MindReader applies in either role, adding 13% to physical and magical aiming, scaled
			// by secondary's Mind resistance.
			if (primary.abilitySet.HasPassiveFlag (PassiveFlag.MindReader)) {
				int mindResistance = 100;
				if (secondary.resistances != null) {
					mindResistance = secondary.resistances.GetResistanceValue (ResistanceType.Mind);
				}
				int factor = 0;
				switch (type) {
				case AimingType.Physical:
				case AimingType.Magical:
					factor = 13;
					break;
				default:
					break;
				}
				factor = (factor * mindResistance) / 100;
				aimingValue += (aimingValue * factor) / 100;
			}
			// Firewall raises status evasion by 8% for each health percent above 50: at 75% health
			// the factor is 200, tripling the value, and at 100% it is 400, giving five times the
			// value.
			if (primary.abilitySet.HasPassiveFlag (PassiveFlag.Firewall) && role == CombatantRole.Defense) {
				int factor = 0;
				if (primary.damageable != null && primary.damageable.percentHealth > 50) {
					switch (type) {
					case AimingType.Status:
					case AimingType.NeutralStatus:
						factor = (primary.damageable.percentHealth - 50) * 8;
						break;
					default:
						break;
					}
				}
				aimingValue += (aimingValue * factor) / 100;
			}
		}
	

		return aimingValue;
	}

	/// <summary>
	/// Returns the power (offense) or defense that primary brings against secondary. It returns 0
	/// when primary has no attributes, which makes DamageRoll deal 0. The passive bonuses below
	/// apply in order and compound.
	/// </summary>
	public static int GetDamageValue (Entity primary, Entity secondary, DamageType damageType, ResistanceType resistanceType, CombatantRole role, int overrideDefenderLevel = -1)
	{
		int damageValue = 0;

		if (primary.attributes == null) {
			return damageValue;
		}

		switch (damageType) {
		case DamageType.Physical:
			if (role == CombatantRole.Offense) {
				damageValue = primary.attributes.GetDerivedStatValue (DerivedStat.PhysicalPower, overrideDefenderLevel);
			} else {
				damageValue = primary.attributes.GetDerivedStatValue (DerivedStat.PhysicalDefense, overrideDefenderLevel);
			}
			break;
		case DamageType.Magical:
			if (role == CombatantRole.Offense) {
				damageValue = primary.attributes.GetDerivedStatValue (DerivedStat.MagicalPower, overrideDefenderLevel);
			} else {
				damageValue = primary.attributes.GetDerivedStatValue (DerivedStat.MagicalDefense, overrideDefenderLevel);
			}
			break;
		// Healing reads magical power on offense but a flat 100 on defense, so the receiver's
		// defensive stats never shrink a heal.
		case DamageType.Healing:
			if (role == CombatantRole.Offense) {
				damageValue = primary.attributes.GetDerivedStatValue (DerivedStat.MagicalPower, overrideDefenderLevel);
			} else {
				damageValue = 100;
			}
			break;
		case DamageType.Neutral:
			damageValue = 100;
			break;
		default:
			break;
		}

		if (primary.abilitySet != null) {
			// ExorcistMien and DemonMien each add 20% to Light or Dark values when secondary is
			// Weak to Light or to Dark respectively, and both can stack.
			if (primary.abilitySet.HasPassiveFlag (PassiveFlag.ExorcistMien)) {
				if (resistanceType == ResistanceType.Light || resistanceType == ResistanceType.Dark) {
					if (secondary.resistances != null && secondary.resistances.GetResistanceLevel (ResistanceType.Light) == ResistanceLevel.Weak) {
						damageValue += (damageValue * 20) / 100;
					}
				}
			}
			if (primary.abilitySet.HasPassiveFlag (PassiveFlag.DemonMien)) {
				if (resistanceType == ResistanceType.Light || resistanceType == ResistanceType.Dark) {
					if (secondary.resistances != null && secondary.resistances.GetResistanceLevel (ResistanceType.Dark) == ResistanceLevel.Weak) {
						damageValue += (damageValue * 20) / 100;
					}
				}
			}
			if (primary.abilitySet.HasPassiveFlag (PassiveFlag.Innocence) && secondary.damageable != null && secondary.damageable.fullHealth) {
				int mindResistance = 100;
				if (secondary.resistances != null) {
					mindResistance = secondary.resistances.GetResistanceValue (ResistanceType.Mind);
				}
				int factor = 0;
				switch (damageType) {
				case DamageType.Physical:
				case DamageType.Magical:
					factor = 33;
					break;
				default:
					break;
				}
				factor = (factor * mindResistance) / 100;
				damageValue += (damageValue * factor) / 100;
			}
			// LastDefense doubles physical or magical defense at 25% health or less.
			if (primary.abilitySet.HasPassiveFlag (PassiveFlag.LastDefense) && role == CombatantRole.Defense) {
				if (primary.damageable != null && primary.damageable.percentHealth <= 25) {
					switch (damageType) {
					case DamageType.Physical:
					case DamageType.Magical:
						damageValue += (damageValue * 100) / 100;
						break;
					default:
						break;
					}
				}
			}
			// FrostArmor adds 25% to physical or magical defense while primary's last used ability
			// has the Ice resistance type.
			if (primary.abilitySet.HasPassiveFlag (PassiveFlag.FrostArmor) && role == CombatantRole.Defense) {
				// lastUsedAbility needs no null check: before a first ability it is the basic pass.
				if (primary.abilitySet.lastUsedAbility.resistanceType == ResistanceType.Ice) {
					switch (damageType) {
					case DamageType.Physical:
					case DamageType.Magical:
						damageValue += (damageValue * 25) / 100;
						break;
					default:
						break;
					}
				}
			}
			// WinterLord adds 20% to physical or magical defense against an attacker carrying
			// Chill.
			if (primary.abilitySet.HasPassiveFlag (PassiveFlag.WinterLord) && role == CombatantRole.Defense) {
				if (secondary.enchantable != null && secondary.enchantable.HasEnchantment (EnchantmentType.Chill)) {
					int factor = 0;
					switch (damageType) {
					case DamageType.Physical:
					case DamageType.Magical:
						factor = 20;
						break;
					default:
						break;
					}
					damageValue += (damageValue * factor) / 100;
				}
			}
			// Oppressor compares raw health points, not percentages, and adds up to 25% defense
			// scaled by the attacker's Dark resistance; Dark 50 gives +12%.
			if (primary.abilitySet.HasPassiveFlag (PassiveFlag.Oppressor) && role == CombatantRole.Defense) {
				if (primary.damageable != null && secondary.damageable != null && primary.damageable.health > secondary.damageable.health) {
					int darkResistance = 100;
					if (secondary.resistances != null) {
						darkResistance = secondary.resistances.GetResistanceValue (ResistanceType.Dark);
					}
					int factor = 0;
					switch (damageType) {
					case DamageType.Physical:
					case DamageType.Magical:
						factor = 25;
						break;
					default:
						break;
					}
					factor = (factor * darkResistance) / 100;
					damageValue += (damageValue * factor) / 100;
				}
			}
			// Juggernaut adds 25% to physical or magical defense when primary's last used ability
			// was a movement ability.
			if (primary.abilitySet.HasPassiveFlag(PassiveFlag.Juggernaut) && role == CombatantRole.Defense && primary.abilitySet.lastUsedAbility.movement) {
				int factor = 0;
				switch (damageType) {
				case DamageType.Physical:
				case DamageType.Magical:
					factor = 25;
					break;
				default:
					break;
				}
				damageValue += (damageValue * factor) / 100;
			}
		}

		return damageValue;
	}
	/// <summary>
	/// Returns whether an attack lands. The score starts at accuracy, takes rank, heroic and guard
	/// modifiers for status aiming only, and is scaled by offense/100 and 100/defense. For example,
	/// accuracy 90 with offense 110 against defense 100 gives 99, which hits on 99 rolls in 100. A
	/// score of 100 or more always hits, and 0 or less never does.
	/// </summary>
	public static bool ToHitRoll (Entity source, Entity target, AimingType aimingType, ResistanceType resistanceType, int accuracy)
	{
		int offenseValue = GetAimingValue (source, target, aimingType, CombatantRole.Offense, GetSourceLevel (source));
		int defenseValue = GetAimingValue (target, source, aimingType, CombatantRole.Defense, GetSourceLevel (source));

		if (aimingType == AimingType.Neutral || offenseValue == 0 || defenseValue == 0) {
			return true; // Don't test to hit on "neutral" ability labels
		}

		int score = accuracy;

		// Unlike DamageRoll, a heroic source or a Summoner source's power level gives no bonus
		// here.
		if (aimingType == AimingType.Status || aimingType == AimingType.NeutralStatus) {
			if (source.rank == CharacterRank.Minion) {
				score = (score * 50) / 100;
			}
			if (target.heroic) {
				score = (score * 50) / 100;
			}
			if (target.rank == CharacterRank.Minion) {
				score = (score * 200) / 100;
			}
			Summoner targetSummoner = target as Summoner;
			if (targetSummoner != null) {
				score = (score * (100 - Mathf.Min (50, targetSummoner.auxGuardLevel * 17))) / 100;
			}
		}
		score = (score * offenseValue) / 100;

		score = (score * 100) / Mathf.Max (1, defenseValue);

		if (aimingType == AimingType.Status || aimingType == AimingType.NeutralStatus) {
			if (target.resistances != null) {
				score = (score * target.resistances.GetResistanceValue (resistanceType)) / 100;
			}
		}

		// Random.Range with int bounds excludes the upper bound, so the roll runs from 1 to 100
		// inclusive.
		int roll = Random.Range (1, 101);

		if (roll <= score) {
			return true;
		} else {
			return false;
		}
	}

	public static int k_minimumDamagePercentage = 80;
	public static int k_maximumDamagePercentage = 120;
}
