/*
 * Bane that raises SP costs by a flat amount chosen by m_intensity. AddEffects adds the negated
 * GetMagnitude to FlatSPCostAdjust, which opposes the positive value that FlatSPDiscountBoon adds
 * to the same effect. boonBonus grows with intensity, and EvaluateForEntity returns the negated
 * score. _IsModifierCompatiable rejects the SP discount boons, NoActiveAbilitiesRequirement and a
 * zero-intensity MaximumSPCostRequirement.
 */
using System.Collections.Generic;
using UnityEngine;

public class FlatSPTaxBane : BrandBane
{
	protected enum Intensity
	{
		Medium = 1,
		High,
		VeryHigh,
		Extreme
	}
	/// <summary>
	/// A serialized value outside the four members falls through every switch. boonBonus and
	/// GetMagnitude then give 0, and EvaluateForEntity returns the unscaled score, negated.
	/// </summary>
	[SerializeField]
	protected Intensity m_intensity = Intensity.Medium;

    public override int boonBonus
    {
        get
        {
            switch (m_intensity)
            {
                case Intensity.Medium: return 20;
                case Intensity.High: return 50;
                case Intensity.VeryHigh: return 75;
                case Intensity.Extreme: return 100;
            }
            return 0;
        }
    }

    public override string syllable
    {
        get { return "La"; }
    }

    public override void AddEffects(Dictionary<BrandEffect, int> effects, int brandLevel, int boonStrength)
    {
        Brand.AddEffect(effects, BrandEffect.FlatSPCostAdjust, -1 * GetMagnitude(brandLevel, boonStrength));
    }

    public override int EvaluateForEntity(Entity targetEntity)
    {
        int ret = 0;
        // A null abilitySet leaves ret at 0, so the result is 0 at every intensity.
        if (targetEntity.abilitySet != null)
        {
            if (targetEntity.abilitySet.activeAbilityCount <= 0)
                return 0;

            // The base penalty is at least 40: cost 10 gives 150, and cost 40 or more gives 40. It
            // is then scaled by intensity and negated, so cost 10 returns -150 at High and -75 at
            // Medium.
            ret = Mathf.Max(40, 200 - targetEntity.abilitySet.baseMaximumStaminaCost * 5);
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
        // Only intensity sets the magnitude; brand level and boon strength are ignored.
        switch (m_intensity)
        {
            case Intensity.Medium: return 2;
            case Intensity.High: return 3;
            case Intensity.VeryHigh: return 5;
            case Intensity.Extreme: return 10;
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
        return "SP Costs: +" + GetMagnitude(brandLevel, totalBoonStrength);
    }
}
