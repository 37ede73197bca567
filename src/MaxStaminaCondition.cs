/*
 * A condition met only when current stamina equals maximum stamina, with a boon bonus of 100.
 * Fitness is 50 when the base maximum stamina cost is 5 or less, and 30 otherwise, including when
 * there is no ability set. It refuses SP degeneration banes, the no-active-abilities requirement,
 * max-SP boons and banes, Vitality stat boons and banes, and a zero-intensity maximum SP cost
 * requirement.
 */
using UnityEngine;

public class MaxStaminaCondition : BrandCondition
{
    public override int boonBonus { get { return 100; } }

    public override string syllable { get { return "Res"; } }

    public override int EvaluateForEntity(Entity targetEntity)
    {
        int score = 30;
        if (targetEntity.abilitySet != null && targetEntity.abilitySet.baseMaximumStaminaCost <= 5)
        {
            score = 50;
        }
        return score;
    }

    public override bool _IsModifierCompatiable(BrandModifier proposedModifier)
    {
        // SPRegenBoon makes its own check from the other side and refuses this condition.
        if (proposedModifier is SPDegenBane ||
            proposedModifier is SPDegenBane ||
            proposedModifier is NoActiveAbilitiesRequirement ||
            proposedModifier is MaxSPIncreaseBoon ||
            proposedModifier is MaxSPDecreaseBane)
        {
            return false;
        }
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
        // Exact equality: stamina even one point below the maximum fails.
        if(targetEntity.abilitySet.stamina != targetEntity.abilitySet.maximumStamina)
        {
            return false;
        }
        return true;
    }

    public override string GetDescriptionString(int brandLevel, int totalBoonStrength)
    {
        return "SP equal to MaxSP";
    }
}
