/*
 * A condition met when current stamina is 50 or less, the complement of HighStaminaCondition, with
 * a boon bonus of 50. Fitness starts at 25 and climbs with the base maximum stamina cost. It drops
 * to 0 for entities whose maximum cost is 5 or less. It refuses the same modifiers
 * HighStaminaCondition does.
 */
using UnityEngine;

public class LowStaminaCondition : BrandCondition
{
    public override int boonBonus { get { return 50; } }

    public override string syllable { get { return "Tir"; } }

    public override int EvaluateForEntity(Entity targetEntity)
    {
        // An entity with no ability set keeps this base score of 25.
        int score = 25;
        if (targetEntity.abilitySet != null)
        {
            if (targetEntity.abilitySet.baseMaximumStaminaCost <= 5)
            {
                return 0;
            }
            if (targetEntity.abilitySet.baseMaximumStaminaCost > 5)
            {
                // Example: a cost of 20 gives 25 + (20 − 5) × 2 = 55.
                score += (targetEntity.abilitySet.baseMaximumStaminaCost - 5) * 2;
            }
        }
        return score;
    }

    public override bool _IsModifierCompatiable(BrandModifier proposedModifier)
    {
        if (proposedModifier is MaxSPIncreaseBoon ||
            proposedModifier is MaxSPDecreaseBane ||
            proposedModifier is NoActiveAbilitiesRequirement)
        {
            return false;
        }
        MaximumSPCostRequirement maxSPReq = proposedModifier as MaximumSPCostRequirement;
        if (maxSPReq != null &&
            maxSPReq.intensity == MaximumSPCostRequirement.Intensity.Zero)
        {
            return false;
        }
        return true;
    }

    public override bool UsableByEntity(Entity targetEntity, int brandLevel)
    {
        if (targetEntity.abilitySet == null)
        {
            return false;
        }
        if (targetEntity.abilitySet.stamina > 50)
        {
            return false;
        }
        return true;
    }

    public override string GetDescriptionString(int brandLevel, int totalBoonStrength)
    {
        return "SP equal to or less than 50";
    }
}
