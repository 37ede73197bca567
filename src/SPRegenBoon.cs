/*
 * A boon that adds stamina regeneration scaled by brand level and total boon strength. The
 * description shows the magnitude divided by 20 as SP per turn. It refuses SP degeneration banes,
 * the max-stamina condition, the no-active-abilities requirement and a zero-intensity maximum SP
 * cost requirement.
 */
using System.Collections.Generic;
using UnityEngine;

public class SPRegenBoon : BrandBoon
{
    public override string syllable { get { return "Ef"; } }

    public override void AddEffects(Dictionary<BrandEffect, int> effects, int brandLevel, int boonStrength)
    {
        Brand.AddEffect(effects, BrandEffect.SPRegen, GetMagnitude(brandLevel, boonStrength));
    }

    public override int EvaluateForEntity(Entity targetEntity)
    {
        if (targetEntity.abilitySet != null)
        {
            if (targetEntity.abilitySet.baseMaximumStaminaCost <= 5)
            {
                return 0;
            }
            // Example: a cost of 10 gives 100 − 40 = 60. From a cost of 23 upward the floor of 10
            // applies.
            return Mathf.Max(10, 100 - targetEntity.abilitySet.baseMaximumStaminaCost * 4);
        }
        return 0;
    }

    public int GetMagnitude(int brandLevel, int totalBoonStrength)
    {
        // Integer math. Level 30 gives 15 + 15 = 30. Strength 100 keeps it at 30, shown as 1.5 per
        // turn. Strength 200 makes it 60, shown as 3.0.
        int magnitude = 15 + brandLevel / 2;

        magnitude = magnitude * totalBoonStrength / 100;

        return magnitude;
    }

    public override bool _IsModifierCompatiable(BrandModifier proposedModifier)
    {
        if (proposedModifier is SPDegenBane ||
            proposedModifier is MaxStaminaCondition ||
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

    public override string GetDescriptionString(int brandLevel, int totalBoonStrength)
    {
        float magnitude = GetMagnitude(brandLevel, totalBoonStrength) / 20f;
        return "SP per Turn: +" + magnitude.ToString("0.0");
    }
}
