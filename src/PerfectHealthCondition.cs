/*
 * A condition met when current health equals maximum health, with a boon bonus of 100. Fitness
 * starts at 40 and is adjusted by the entity's combat profile. It is then scaled by base Agility
 * relative to level. It refuses Vitality stat boons and banes, max-SP boons and banes, and health
 * regeneration boons.
 */
using UnityEngine;

public class PerfectHealthCondition : BrandCondition
{
    public override int boonBonus { get { return 100; } }

    public override string syllable { get { return "Tra"; } }

    public override int EvaluateForEntity(Entity targetEntity)
    {
        int score = 40;
        if (targetEntity.abilitySet != null)
        {
            if (targetEntity.abilitySet.meleeCombatant)
            {
                // Melee gives −20, pacifist or a hostile range of 5 or more gives +20, and health
                // draining gives +20. Before scaling, the score therefore ranges from 20 to 80.
                score -= 20;
            }
            if (targetEntity.abilitySet.isFullPacifist ||
                targetEntity.abilitySet.longestHostileAbilityRange >= 5)
            {
                score += 20;
            }
            if (targetEntity.abilitySet.healthDrainer)
            {
                score += 20;
            }
        }
        if (targetEntity.attributes != null)
        {
            // Multiplies by base Agility as a whole-number percentage of the current level, which
            // must be nonzero. Example: Agility 15 at level 10 gives 150, so a score of 40 becomes
            // 40 × 150 / 100 = 60.
            score = score * (targetEntity.attributes.GetPrimaryStatBase(PrimaryStat.Agility) * 100 / targetEntity.attributes.currentLevel) / 100;
        }

        return score;
    }

    public override bool _IsModifierCompatiable(BrandModifier proposedModifier)
    {
        StatIncreaseBoon statBoon = proposedModifier as StatIncreaseBoon;
        if (statBoon != null &&
            statBoon.statToIncrease == PrimaryStat.Vitality)
        {
            return false;
        }
        StatDecreaseBane statDebuff = proposedModifier as StatDecreaseBane;
        if (statDebuff != null &&
            statDebuff.statToDecrease == PrimaryStat.Vitality)
        {
            return false;
        }
        if (proposedModifier is MaxSPIncreaseBoon || proposedModifier is MaxSPDecreaseBane)
        {
            return false;
        }
        if (proposedModifier is HealthRegenBoon)
        {
            return false;
        }
        return true;
    }

    public override bool UsableByEntity(Entity targetEntity, int brandLevel)
    {
        if (targetEntity.damageable == null)
        {
            return false;
        }
        // Exact equality: any missing health fails.
        if (targetEntity.damageable.health != targetEntity.damageable.maximumHealth)
        {
            return false;
        }
        return true;
    }

    public override string GetDescriptionString(int brandLevel, int totalBoonStrength)
    {
        return "HP equal to MaxHP";
    }
}
