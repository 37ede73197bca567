/*
 * A condition met when the entity sees no more than a set number of allies. Three intensities
 * tighten the limit and raise the reward together: Medium allows 2 allies for a boon bonus of 100,
 * High allows 1 for 250, and VeryHigh allows none for 450. Fitness falls from 50 to 30 to 10 as
 * intensity rises, plus 40 for a unique entity. It refuses max-SP boons and banes and Vitality
 * stat boons and banes.
 */
using UnityEngine;

public class VisibleAlliesCondition : BrandCondition
{
    /// <summary>
    /// Numbering starts at 1. A value outside 1–3 matches no case, giving a boon bonus of 0, a base
    /// fitness of 0, an ally limit of 0 and an empty description.
    /// </summary>
    protected enum Intensity
    {
        Medium = 1,
        High = 2,
        VeryHigh = 3,
    }

    [SerializeField]
    protected Intensity m_intensity = Intensity.Medium;

    public override int boonBonus
    {
        get
        {
            switch (m_intensity)
            {
                case Intensity.Medium:
                    return 100;
                case Intensity.High:
                    return 250;
                case Intensity.VeryHigh:
                    return 450;
            }
            return 0;
        }
    }

    public override string syllable { get { return "Al"; } }

    public override int EvaluateForEntity(Entity targetEntity)
    {
        int score = 0;
        switch (m_intensity)
        {
            case Intensity.Medium:
                score = 50;
                break;
            case Intensity.High:
                score = 30;
                break;
            case Intensity.VeryHigh:
                score = 10;
                break;
        }
        if (targetEntity.unique)
        {
            score += 40;
        }
        return score;
    }

    public override bool _IsModifierCompatiable(BrandModifier proposedModifier)
    {
        if (proposedModifier is MaxSPIncreaseBoon || proposedModifier is MaxSPDecreaseBane)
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
        return true;
    }

    /// <summary>
    /// Returns the highest visible ally count that still meets the condition.
    /// </summary>
    public int GetMagnitude(int brandLevel)
    {
        switch (m_intensity)
        {
            case Intensity.Medium:
                return 2;
            case Intensity.High:
                return 1;
            case Intensity.VeryHigh:
                return 0;
        }
        return 0;
    }

    public override bool UsableByEntity(Entity targetEntity, int brandLevel)
    {
        if (targetEntity.sightTracker == null)
        {
            return false;
        }
        // Example: at High, 1 visible ally passes and 2 fail.
        if (targetEntity.sightTracker.visibleAllyCount > GetMagnitude(brandLevel))
        {
            return false;
        }
        return true;
    }

    public override string GetDescriptionString(int brandLevel, int totalBoonStrength)
    {
        // The text restates GetMagnitude's limits, so changing a limit there means changing its
        // text here too.
        switch (m_intensity)
        {
            case Intensity.Medium:
                return "2 or less visible allies";
            case Intensity.High:
                return "1 or less visible allies";
            case Intensity.VeryHigh:
                return "No visible allies";
        }
        return string.Empty;
    }
}
