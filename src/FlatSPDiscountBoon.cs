/*
 * Boon that lowers SP costs by a flat amount. AddEffects adds GetMagnitude to FlatSPCostAdjust,
 * and GetDescriptionString shows the same number. EvaluateForEntity scores the boon from the
 * entity's base maximum stamina cost. _IsModifierCompatiable rejects the SP tax banes,
 * NoActiveAbilitiesRequirement and a zero-intensity MaximumSPCostRequirement.
 */
using System.Collections.Generic;
using UnityEngine;

public class FlatSPDiscountBoon : BrandBoon
{
    public override string syllable
    {
        get { return "Co"; }
    }

    public override void AddEffects(Dictionary<BrandEffect, int> effects, int brandLevel, int boonStrength)
    {
        Brand.AddEffect(effects, BrandEffect.FlatSPCostAdjust, GetMagnitude(brandLevel, boonStrength));
    }

    public override int EvaluateForEntity(Entity targetEntity)
    {
        if (targetEntity.abilitySet != null)
        {
            // Costs of 5 or less score 0. Above that the score falls by 5 per point with a floor
            // of 10: cost 10 gives 50, and cost 20 gives 10.
            if (targetEntity.abilitySet.baseMaximumStaminaCost <= 5)
                return 0;
            else
                return Mathf.Max(10, 100 - targetEntity.abilitySet.baseMaximumStaminaCost * 5);
        }
        return 0;
    }

    public int GetMagnitude(int brandLevel, int totalBoonStrength)
    {
        // Integer division truncates, so level 1 at strength 100 gives 30*100/2000 = 1.
        int value = ((brandLevel + 29) * totalBoonStrength) / 2000;
        return value;
    }

    public override bool _IsModifierCompatiable(BrandModifier proposedModifier)
    {
        if (proposedModifier is FlatSPTaxBane || proposedModifier is PercentSPTaxBane || proposedModifier is NoActiveAbilitiesRequirement)
            return false;
        MaximumSPCostRequirement maxSP = proposedModifier as MaximumSPCostRequirement;
        if (maxSP != null && maxSP.intensity == MaximumSPCostRequirement.Intensity.Zero)
            return false;

        return true;
    }

    public override string GetDescriptionString(int brandLevel, int totalBoonStrength)
    {
        return "SP Costs: -" + GetMagnitude(brandLevel, totalBoonStrength);
    }
}
