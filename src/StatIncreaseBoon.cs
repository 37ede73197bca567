/*
 * A boon that raises one configured primary stat by an amount scaled from brand level and total
 * boon strength. The stat decides both the syllable and the BrandEffect that AddEffects writes to.
 * Two of these boons count as identical only when they raise the same stat. Fitness favors stats
 * the entity is already strong in relative to its level, and cuts or zeroes stats its abilities do
 * not use.
 */
using System.Collections.Generic;
using UnityEngine;

public class StatIncreaseBoon : BrandBoon
{
    [SerializeField]
    protected PrimaryStat m_statToIncrease;

    public PrimaryStat statToIncrease { get { return m_statToIncrease; } }

    public override string syllable
    {
        get
        {
            switch (m_statToIncrease)
            {
                case PrimaryStat.Strength:
                    return "Mi";
                case PrimaryStat.Magic:
                    return "Po";
                case PrimaryStat.Vitality:
                    return "Du";
                case PrimaryStat.Agility:
                    return "Qu";
                case PrimaryStat.Cunning:
                    return "Sh";
            }
            // Fallback for a stat outside the five cases above.
            return "No";
        }
    }

    public override void AddEffects(Dictionary<BrandEffect, int> effects, int brandLevel, int boonStrength)
    {
        // Stays None for a stat outside the five cases, and the magnitude is then added under
        // None.
        BrandEffect statToAffect = BrandEffect.None;
        switch (m_statToIncrease)
        {
            case PrimaryStat.Strength:
                statToAffect = BrandEffect.StrengthAdjust;
                break;
            case PrimaryStat.Magic:
                statToAffect = BrandEffect.MagicAdjust;
                break;
            case PrimaryStat.Vitality:
                statToAffect = BrandEffect.VitalityAdjust;
                break;
            case PrimaryStat.Agility:
                statToAffect = BrandEffect.AgilityAdjust;
                break;
            case PrimaryStat.Cunning:
                statToAffect = BrandEffect.CunningAdjust;
                break;
        }

        Brand.AddEffect(effects, statToAffect, GetMagnitude(brandLevel, boonStrength));
    }

    public override int EvaluateForEntity(Entity targetEntity)
    {
        if (targetEntity.attributes == null)
        {
            return 0;
        }

        if (targetEntity.abilitySet != null)
        {
            // Magic and Cunning score 0 outright when the abilities do not use them. Strength and
            // Agility are instead quartered further down.
            if (m_statToIncrease == PrimaryStat.Magic && !targetEntity.abilitySet.usesMagicalPower)
            {
                return 0;
            }
            if (m_statToIncrease == PrimaryStat.Cunning && !targetEntity.abilitySet.usesStatusAccuracy)
            {
                return 0;
            }
        }

        int score = 0;
        // Base stat as a whole-number percentage of the current level, which must be nonzero. For
        // example, stat 20 at level 10 gives 200.
        int statBase = targetEntity.attributes.GetPrimaryStatBase(m_statToIncrease) * 100 / targetEntity.attributes.currentLevel;
        if (statBase > 150)
        {
            // Above 150 the excess counts three times: 200 gives 200 + 50 × 2 = 300.
            score = statBase + (statBase - 150) * 2;
        }
        else if (statBase <= 70)
        {
            // At 70 or below the shortfall counts twice: 60 gives 60 − 10 = 50. Anything at 35 or
            // below ends at 0.
            score = statBase - (70 - statBase);
            if (score <= 0)
            {
                score = 0;
            }
        }
        else
        {
            score = statBase;
        }
        if (targetEntity.abilitySet != null)
        {
            if (m_statToIncrease == PrimaryStat.Strength && !targetEntity.abilitySet.usesPhysicalPower)
            {
                // Example: 300 becomes 75.
                score = score / 4;
            }
            else if (m_statToIncrease == PrimaryStat.Agility && !targetEntity.abilitySet.usesPhysicalAccuracy && !targetEntity.abilitySet.usesMagicalAccuracy)
            {
                score = score / 4;
            }
        }

        return score;
    }

    public int GetMagnitude(int brandLevel, int totalBoonStrength)
    {
        // Integer steps from left to right. Level 30 gives 1500 / 100 = 15, then 15 × 150 / 100 =
        // 22 at strength 150. Levels below 2 give 0.
        return (brandLevel * 50 / 100 * totalBoonStrength / 100);
    }

    public override bool _IsModifierCompatiable(BrandModifier proposedModifier)
    {
        StatDecreaseBane statDebuff = proposedModifier as StatDecreaseBane;
        if (statDebuff != null &&
            statDebuff.statToDecrease == m_statToIncrease)
        {
            return false;
        }
        // Each of these five conditions also refuses a Vitality StatIncreaseBoon from its own
        // side.
        if (m_statToIncrease == PrimaryStat.Vitality)
        {
            if (proposedModifier is PerfectHealthCondition ||
                proposedModifier is MaxStaminaCondition ||
                proposedModifier is LastUsedMovementAbilityCondition ||
                proposedModifier is LastUsedAbilityOfElementCondition ||
                proposedModifier is VisibleAlliesCondition)
            {
                return false;
            }
        }
        return true;
    }

    public override bool IsModifierIdentical(BrandModifier proposedModifier)
    {
        StatIncreaseBoon brandBoon = proposedModifier as StatIncreaseBoon;
        if (brandBoon != null &&
            m_statToIncrease == brandBoon.statToIncrease)
        {
            return true;
        }
        return false;
    }

    public override string GetDescriptionString(int brandLevel, int totalBoonStrength)
    {
        return m_statToIncrease.ToString() + ": +" + GetMagnitude(brandLevel, totalBoonStrength);
    }
}
