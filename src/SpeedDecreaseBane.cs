/*
 * Bane that lowers speed by a percentage set by m_intensity. AddEffects adds the negated
 * GetMagnitude to the Speed effect, and the description shows it with a percent sign. Its
 * boonBonus values are the largest among these banes. EvaluateForEntity gives a fixed penalty
 * without reading the entity. _IsModifierCompatiable rejects SpeedIncreaseBoon,
 * LowSpeedRequirement and HighSpeedRequirement.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpeedDecreaseBane : BrandBane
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
                case Intensity.Medium: return 75;
                case Intensity.High: return 200;
                case Intensity.VeryHigh: return 400;
            }
            return 0;
        }
    }

    public override string syllable
    {
        get { return "Le"; }
    }

    public override void AddEffects(Dictionary<BrandEffect, int> effects, int brandLevel, int boonStrength)
    {
        Brand.AddEffect(effects, BrandEffect.Speed, -1 * GetMagnitude(brandLevel, boonStrength));
    }

    public override int EvaluateForEntity(Entity targetEntity)
    {
        int ret = 0;

        // The penalty is -100, -200 or -300 by intensity. The entity is never consulted, so every
        // target scores the same.
        switch (m_intensity)
        {
            case Intensity.Medium:
                ret = 100;
                break;
            case Intensity.High:
                ret = 200;
                break;
            case Intensity.VeryHigh:
                ret = 300;
                break;
        }

        ret *= -1;
        return ret;
    }

    public int GetMagnitude(int brandLevel, int totalBoonStrength)
    {
        int value = 0;
        // The reduction is a fixed 10, 20 or 30 percent; brand level and boon strength are unused.
        switch (m_intensity)
        {
            case Intensity.Medium:
                value = 10;
                break;
            case Intensity.High:
                value = 20;
                break;
            case Intensity.VeryHigh:
                value = 30;
                break;
        }
        return value;
    }

    public override bool _IsModifierCompatiable(BrandModifier proposedModifier)
    {
        if (proposedModifier is SpeedIncreaseBoon)
            return false;

        // Both speed requirements are refused, not just the opposing boon.
        if (proposedModifier is LowSpeedRequirement || proposedModifier is HighSpeedRequirement)
            return false;
        return true;
    }

    public override string GetDescriptionString(int brandLevel, int totalBoonStrength)
    {
        return "Speed: -" + GetMagnitude(brandLevel, totalBoonStrength) + "%";
    }
}
