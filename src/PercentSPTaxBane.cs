/*
 * Bane that raises SP costs by a fixed percentage set by m_intensity. AddEffects adds the negated
 * GetMagnitude to PercentSPCostAdjust, which opposes PercentSPDiscountBoon on the same effect.
 * boonBonus rises with intensity, and EvaluateForEntity negates a score built from the entity's
 * base maximum stamina cost. Its compatibility rules mirror FlatSPTaxBane: it rejects the SP
 * discount boons, NoActiveAbilitiesRequirement and a zero-intensity MaximumSPCostRequirement.
 */
using System.Collections.Generic;
using UnityEngine;

public class PercentSPTaxBane : BrandBane
{
	protected enum Intensity
	{
		Medium = 1,
		High,
		VeryHigh,
		Extreme
	}
	[SerializeField]
	protected Intensity m_intensity = Intensity.Medium;

    public override int boonBonus
    {
        get
        {
            switch (m_intensity)
            {
                case Intensity.Medium: return 25;
                case Intensity.High: return 50;
                case Intensity.VeryHigh: return 75;
                case Intensity.Extreme: return 100;
            }
            return 0;
        }
    }

    public override string syllable
    {
        get { return "Lim"; }
    }

    public override void AddEffects(Dictionary<BrandEffect, int> effects, int brandLevel, int boonStrength)
    {
        Brand.AddEffect(effects, BrandEffect.PercentSPCostAdjust, -1 * GetMagnitude(brandLevel, boonStrength));
    }

    public override int EvaluateForEntity(Entity targetEntity)
    {
        int ret = 0;
        if (targetEntity.abilitySet != null)
        {
            if (targetEntity.abilitySet.activeAbilityCount <= 0)
                return 0;

            // Unlike the flat tax, this score has no floor. Cost 10 gives 40, which Medium halves
            // to 20, VeryHigh raises to 60 and Extreme doubles to 80; the result is then negated.
            ret = targetEntity.abilitySet.baseMaximumStaminaCost * 4;
        }

        switch (m_intensity)
        {
            case Intensity.Medium:
                ret /= 2;
                break;
            case Intensity.High:
                break;
            case Intensity.VeryHigh:
                ret = ret * 3 / 2;
                break;
            case Intensity.Extreme:
                ret *= 2;
                break;
        }

        return -1 * ret;
    }

    public int GetMagnitude(int brandLevel, int totalBoonStrength)
    {
        // The percentage ignores brand level and boon strength. An out-of-range serialized
        // intensity gives 0, which the description shows as +0%.
        switch (m_intensity)
        {
            case Intensity.Medium: return 10;
            case Intensity.High: return 20;
            case Intensity.VeryHigh: return 30;
            case Intensity.Extreme: return 40;
        }
        return 0;
    }

    public override bool _IsModifierCompatiable(BrandModifier proposedModifier)
    {
        if (proposedModifier is FlatSPDiscountBoon || proposedModifier is PercentSPDiscountBoon || proposedModifier is NoActiveAbilitiesRequirement)
            return false;
        MaximumSPCostRequirement maxSP = proposedModifier as MaximumSPCostRequirement;
        if (maxSP != null && maxSP.intensity == MaximumSPCostRequirement.Intensity.Zero)
            return false;

        return true;
    }

    public override string GetDescriptionString(int brandLevel, int totalBoonStrength)
    {
        return "SP Costs: +" + GetMagnitude(brandLevel, totalBoonStrength) + "%";
    }
}
