/*
 * Bane that drains SP each turn by a fixed amount set by m_intensity. AddEffects adds the negated
 * GetMagnitude to SPRegen. boonBonus and the EvaluateForEntity penalty both grow with intensity,
 * and the score never reads the entity. _IsModifierCompatiable rejects SPRegenBoon,
 * MaxStaminaCondition, NoActiveAbilitiesRequirement and a zero-intensity MaximumSPCostRequirement.
 */
using System.Collections.Generic;
using UnityEngine;

public class SPDegenBane : BrandBane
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
                case Intensity.Medium: return 20;
                case Intensity.High: return 45;
                case Intensity.VeryHigh: return 75;
            }
            return 0;
        }
    }

    public override string syllable
    {
        get { return "Fa"; }
    }

    public override void AddEffects(Dictionary<BrandEffect, int> effects, int brandLevel, int boonStrength)
    {
        Brand.AddEffect(effects, BrandEffect.SPRegen, -1 * GetMagnitude(brandLevel, boonStrength));
    }

    /// <summary>
    /// The penalty is -20, -40 or -80 by intensity, and 0 for an out-of-range value, whatever the
    /// target.
    /// </summary>
    public override int EvaluateForEntity(Entity targetEntity)
    {
        int ret = 0;
        switch (m_intensity)
        {
            case Intensity.Medium:
                ret = 20;
                break;
            case Intensity.High:
                ret = 40;
                break;
            case Intensity.VeryHigh:
                ret = 80;
                break;
        }

        ret *= -1;
        return ret;
    }

    /// <summary>
    /// Brand level and boon strength are unused; only intensity picks 20, 40 or 60.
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
                value = 40;
                break;
            case Intensity.VeryHigh:
                value = 60;
                break;
        }
        return value;

    }

    public override bool _IsModifierCompatiable(BrandModifier proposedModifier)
    {
        if (proposedModifier is SPRegenBoon || proposedModifier is MaxStaminaCondition || proposedModifier is NoActiveAbilitiesRequirement)
            return false;
        MaximumSPCostRequirement maxSP = proposedModifier as MaximumSPCostRequirement;
        if (maxSP != null && maxSP.intensity == MaximumSPCostRequirement.Intensity.Zero)
            return false;
        return true;
    }

    public override string GetDescriptionString(int brandLevel, int totalBoonStrength)
    {
        // The magnitude is shown in units of 20 with integer division, and the ".0" is literal
        // text. Medium 20 reads "-1.0", High 40 reads "-2.0" and VeryHigh 60 reads "-3.0".
        return "SP per Turn: -" + GetMagnitude(brandLevel, totalBoonStrength) / 20 + ".0";
    }
}
