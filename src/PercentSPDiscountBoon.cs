/*
 * Boon that cuts SP costs by a percentage. AddEffects adds GetMagnitude to PercentSPCostAdjust,
 * the effect that PercentSPTaxBane lowers, and the description appends a percent sign.
 * EvaluateForEntity scores the boon from base maximum stamina cost. Its compatibility rules match
 * FlatSPDiscountBoon: it rejects the SP tax banes, NoActiveAbilitiesRequirement and a
 * zero-intensity MaximumSPCostRequirement.
 */
using System.Collections.Generic;
using UnityEngine;

public class PercentSPDiscountBoon : BrandBoon
{
    public override string syllable
    {
        get { return "Ri"; }
    }

    public override void AddEffects(Dictionary<BrandEffect, int> effects, int brandLevel, int boonStrength)
    {
        Brand.AddEffect(effects, BrandEffect.PercentSPCostAdjust, GetMagnitude(brandLevel, boonStrength));
    }

    public override int EvaluateForEntity(Entity targetEntity)
    {
        if (targetEntity.abilitySet != null)
        {
            if (targetEntity.abilitySet.baseMaximumStaminaCost <= 5)
                return 0;
            else
                return 40 + targetEntity.abilitySet.baseMaximumStaminaCost * 4;
        }
        return 0;
    }

    public int GetMagnitude(int brandLevel, int totalBoonStrength)
    {
        // Level 20 at strength 100 gives (10+20)*100/200 = 15 percent. An odd level rounds down
        // before the sum.
        int value = ((brandLevel / 2) + 20) * totalBoonStrength / 200;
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
        return "SP Costs: -" + GetMagnitude(brandLevel, totalBoonStrength) + "%";
    }
}
