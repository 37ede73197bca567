/*
 * Boon that raises maximum SP. AddEffects adds GetMagnitude, scaled by brand level and boon
 * strength, to MaxSPAdjust, and the description shows the same value. EvaluateForEntity scores the
 * boon from base maximum stamina cost. _IsModifierCompatiable rejects MaxSPDecreaseBane,
 * NoActiveAbilitiesRequirement, several stamina, health, ability-use and visible-allies
 * conditions, and a zero-intensity MaximumSPCostRequirement.
 */
using System.Collections.Generic;
using UnityEngine;

public class MaxSPIncreaseBoon : BrandBoon
{
    public override string syllable
    {
        get { return "In"; }
    }

    public override void AddEffects(Dictionary<BrandEffect, int> effects, int brandLevel, int boonStrength)
    {
        Brand.AddEffect(effects, BrandEffect.MaxSPAdjust, GetMagnitude(brandLevel, boonStrength));
    }

    public override int EvaluateForEntity(Entity targetEntity)
    {
        if (targetEntity.abilitySet != null)
        {
            if (targetEntity.abilitySet.baseMaximumStaminaCost <= 5)
                return 0;
            else
                return 25 + targetEntity.abilitySet.baseMaximumStaminaCost * 3;
        }
        return 0;
    }

    public int GetMagnitude(int brandLevel, int totalBoonStrength)
    {
        // Level 10 at strength 100 gives (5+5)*100/100 = 10. Odd levels lose their half to integer
        // division, so level 11 also gives 10.
        int value = 5 + (brandLevel / 2);
        value = (value * totalBoonStrength) / 100;
        return value;
    }

    public override bool _IsModifierCompatiable(BrandModifier proposedModifier)
    {
        if (proposedModifier is HighStaminaCondition || 
            proposedModifier is LowStaminaCondition || 
            proposedModifier is NoActiveAbilitiesRequirement || 
            proposedModifier is MaxSPDecreaseBane || 
            proposedModifier is MaxStaminaCondition || 
            proposedModifier is PerfectHealthCondition || 
            proposedModifier is LastUsedMovementAbilityCondition || 
            proposedModifier is LastUsedAbilityOfElementCondition || 
            proposedModifier is VisibleAlliesCondition 
            )
            return false;
        MaximumSPCostRequirement maxSP = proposedModifier as MaximumSPCostRequirement;
        if (maxSP != null && maxSP.intensity == MaximumSPCostRequirement.Intensity.Zero)
            return false;
        return true;
    }

    public override string GetDescriptionString(int brandLevel, int totalBoonStrength)
    {
        return "Max SP: +" + GetMagnitude(brandLevel, totalBoonStrength);
    }
}
