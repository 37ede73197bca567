/*
 * Bane that lowers maximum SP by a fixed amount set by m_intensity. AddEffects adds the negated
 * GetMagnitude to MaxSPAdjust, the same effect that MaxSPIncreaseBoon raises. boonBonus rises with
 * intensity. EvaluateForEntity returns a penalty whose size grows with the entity's base maximum
 * stamina cost. _IsModifierCompatiable rejects another MaxSPDecreaseBane, the stamina, health,
 * ability-use and visible-allies conditions it lists, NoActiveAbilitiesRequirement and a
 * zero-intensity MaximumSPCostRequirement.
 */
using System.Collections.Generic;
using UnityEngine;

public class MaxSPDecreaseBane : BrandBane
{
	protected enum Intensity
	{
		Medium = 1,
		High,
		VeryHigh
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
                case Intensity.High: return 60;
                case Intensity.VeryHigh: return 100;
            }
            return 0;
        }
    }

    public override string syllable
    {
        get { return "Ex"; }
    }

    public override void AddEffects(Dictionary<BrandEffect, int> effects, int brandLevel, int boonStrength)
    {
        Brand.AddEffect(effects, BrandEffect.MaxSPAdjust, -1 * GetMagnitude(brandLevel, boonStrength));
    }

    public override int EvaluateForEntity(Entity targetEntity)
    {
        int ret = 0;
        if (targetEntity.abilitySet != null)
        {
            if (targetEntity.abilitySet.baseMaximumStaminaCost <= 5)
                ret = 0;
            else
                ret = 25 + targetEntity.abilitySet.baseMaximumStaminaCost * 5;
        }

        switch (m_intensity)
        {
            case Intensity.Medium:
                ret /= 2;
                break;
            case Intensity.High:
                break;
            case Intensity.VeryHigh:
                ret *= 2;
                break;
        }

        ret *= -1;
        return ret;

    }

    /// <summary>
    /// Brand level and boon strength are ignored. A serialized value outside the three members
    /// gives 0.
    /// </summary>
    public int GetMagnitude(int brandLevel, int totalBoonStrength)
    {
        int value = 0;
        switch (m_intensity)
        {
            case Intensity.Medium:
                value = 20;
                break;
            case Intensity.High:
                value = 35;
                break;
            case Intensity.VeryHigh:
                value = 50;
                break;
        }
        return value;
    }

    public override bool _IsModifierCompatiable(BrandModifier proposedModifier)
    {
        // The list includes this same class, so a second MaxSPDecreaseBane is rejected along with
        // the conditions.
        if (proposedModifier is HighStaminaCondition ||
            proposedModifier is LowStaminaCondition ||
            proposedModifier is MaxSPDecreaseBane ||
            proposedModifier is MaxStaminaCondition ||
            proposedModifier is NoActiveAbilitiesRequirement ||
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
        return "Max SP: -" + GetMagnitude(brandLevel, totalBoonStrength);
    }
}
