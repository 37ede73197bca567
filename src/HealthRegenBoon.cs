/*
 * Boon that regenerates HP each turn. AddEffects adds GetMagnitude to HPRegen, and
 * GetDescriptionString divides it by 100 and shows it as a percent of max HP. EvaluateForEntity
 * favors entities whose base Strength and Vitality are high for their level.
 * PerfectHealthCondition is the only modifier it rejects.
 */
using System.Collections.Generic;
using UnityEngine;

public class HealthRegenBoon : BrandBoon
{
    public override string syllable
    {
        get { return "Sa"; }
    }

    public override void AddEffects(Dictionary<BrandEffect, int> effects, int brandLevel, int boonStrength)
    {
        Brand.AddEffect(effects, BrandEffect.HPRegen, GetMagnitude(brandLevel, boonStrength));
    }

    public override int EvaluateForEntity(Entity targetEntity)
    {
        if (targetEntity.attributes != null)
        {
            int evaluation = 50;
            // Both stats are taken as a percent of current level. Level 10 with Strength 10 and
            // Vitality 20 gives (50+100+200)/3 = 116.
            evaluation += targetEntity.attributes.GetPrimaryStatBase(PrimaryStat.Strength) * 100 / targetEntity.attributes.currentLevel;
            evaluation += targetEntity.attributes.GetPrimaryStatBase(PrimaryStat.Vitality) * 100 / targetEntity.attributes.currentLevel;
            evaluation /= 3;
            return evaluation;
        }

        return 0;
    }

    public int GetMagnitude(int brandLevel, int totalBoonStrength)
    {
        // Level 10 at strength 100 gives (80+20)*100/100 = 100, which the description shows as
        // 1.0%.
        int value = 80 + (brandLevel * 2);
        value = (value * totalBoonStrength) / 100;
        return value;
    }

    public override bool _IsModifierCompatiable(BrandModifier proposedModifier)
    {
        if (proposedModifier is PerfectHealthCondition)
            return false;

        return true;
    }

    public override string GetDescriptionString(int brandLevel, int totalBoonStrength)
    {
        float floatMagnitude = (float)GetMagnitude(brandLevel, totalBoonStrength) / 100.0f;
        return "HP per Turn: +" + floatMagnitude.ToString("0.0") + "% of MaxHP";
    }
}
