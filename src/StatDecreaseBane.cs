/*
 * Bane that lowers one primary stat, m_statToDecrease, by a share of the brand level set by
 * m_intensity. AddEffects maps the stat to its adjust effect and adds the negated GetMagnitude;
 * the syllable, description and identity check all key on the same stat. EvaluateForEntity scores
 * how much the entity loses from that base stat relative to its level, zeroing or quartering the
 * score for stats its ability set does not use. _IsModifierCompatiable rejects a StatIncreaseBoon
 * for the same stat and, for Vitality only, several health, stamina, ability-use and
 * visible-allies conditions.
 */
using System.Collections.Generic;
using UnityEngine;

public class StatDecreaseBane : BrandBane
{
	protected enum Intensity
	{
		Medium = 1,
		High,
		VeryHigh
	}
	[SerializeField]
	protected PrimaryStat m_statToDecrease;
	[SerializeField]
	protected Intensity m_intensity = Intensity.Medium;

	public override int boonBonus
	{
		get
		{
			switch (m_intensity)
			{
				case Intensity.Medium: return 20;
				case Intensity.High: return 40;
				case Intensity.VeryHigh: return 60;
			}
			return 0;
		}
	}
	public PrimaryStat statToDecrease { get { return m_statToDecrease; } }

	public override string syllable
	{
		get
		{
			switch (m_statToDecrease)
			{
				case PrimaryStat.Strength: return "We";
				case PrimaryStat.Magic: return "Im";
				case PrimaryStat.Vitality: return "Fr";
				case PrimaryStat.Agility: return "Cl";
				case PrimaryStat.Cunning: return "Na";
			}
			// A stat with no case here yields "Nul".
			return "Nul";
		}
	}

	public override void AddEffects(Dictionary<BrandEffect, int> effects, int brandLevel, int boonStrength)
	{
		BrandEffect brandEffect = BrandEffect.None;
		switch (m_statToDecrease)
		{
			case PrimaryStat.Strength:
				brandEffect = BrandEffect.StrengthAdjust;
				break;
			case PrimaryStat.Magic:
				brandEffect = BrandEffect.MagicAdjust;
				break;
			case PrimaryStat.Vitality:
				brandEffect = BrandEffect.VitalityAdjust;
				break;
			case PrimaryStat.Agility:
				brandEffect = BrandEffect.AgilityAdjust;
				break;
			case PrimaryStat.Cunning:
				brandEffect = BrandEffect.CunningAdjust;
				break;
		}
        // GetMagnitude takes only the level, so boonStrength is unused. A stat with no mapping
        // sends BrandEffect.None.
        Brand.AddEffect(effects, brandEffect, -1 * GetMagnitude(brandLevel));
	}

	public override int EvaluateForEntity(Entity targetEntity)
	{
        // Without attributes there is nothing to measure, so the score is 0. abilitySet may still
        // be null, and then the usage checks are skipped.
        if (targetEntity.attributes == null)
            return 0;

        if (targetEntity.abilitySet != null)
        {
            if (m_statToDecrease == PrimaryStat.Magic && !targetEntity.abilitySet.usesMagicalPower)
                return 0;

            if (m_statToDecrease == PrimaryStat.Cunning && !targetEntity.abilitySet.usesStatusAccuracy)
                return 0;
        }

        int evaluation = 0;
        // The base stat is taken as a percent of level and then shaped. Above 150 the excess
        // counts triple, so 180 gives 240. At 70 or below the shortfall counts double with a floor
        // of 0, so 50 gives 30 and 35 gives 0.
        int statPercent = targetEntity.attributes.GetPrimaryStatBase(m_statToDecrease) * 100 / targetEntity.attributes.currentLevel;
        if (statPercent > 150)
            evaluation = statPercent + (statPercent - 150) * 2; // Super high values need to be discourage
        else if (statPercent <= 70)
        {
            evaluation = statPercent - (70 - statPercent);
            if (evaluation <= 0)
                evaluation = 0;
        }
        else
            evaluation = statPercent;

        if (targetEntity.abilitySet != null)
        {
            // Strength without physical power keeps a quarter of the score, as does Agility with
            // neither physical nor magical accuracy.
            if (m_statToDecrease == PrimaryStat.Strength && !targetEntity.abilitySet.usesPhysicalPower)
                evaluation /= 4;
            else if (m_statToDecrease == PrimaryStat.Agility && !targetEntity.abilitySet.usesPhysicalAccuracy && !targetEntity.abilitySet.usesMagicalAccuracy)
                evaluation /= 4;
        }

        evaluation *= -1;

        // After negation, Medium keeps a quarter and High a half, truncating toward zero: a score
        // of 150 returns -37 at Medium.
        switch (m_intensity)
        {
            case Intensity.Medium: return evaluation / 4;
            case Intensity.High: return evaluation / 2;
            case Intensity.VeryHigh: return evaluation;
        }

        return evaluation;
	}

	public int GetMagnitude(int brandLevel)
	{
		switch (m_intensity)
		{
			// Level 10 gives 2 at Medium, 5 at High and 10 at VeryHigh.
			case Intensity.Medium: return (brandLevel * 25 / 100);
			case Intensity.High: return (brandLevel * 50 / 100);
			case Intensity.VeryHigh: return (brandLevel * 100 / 100);
		}
		return 0;
	}

	public override bool _IsModifierCompatiable(BrandModifier proposedModifier)
	{
		StatIncreaseBoon statBoon = proposedModifier as StatIncreaseBoon;
		if (statBoon != null)
		{
			if (statBoon.statToIncrease == m_statToDecrease)
				return false;
		}

		// These conditions conflict only when the stat being lowered is Vitality.
		if (m_statToDecrease == PrimaryStat.Vitality)
		{
			if (proposedModifier is PerfectHealthCondition ||
				proposedModifier is MaxStaminaCondition ||
				proposedModifier is LastUsedMovementAbilityCondition ||
				proposedModifier is LastUsedAbilityOfElementCondition ||
				proposedModifier is VisibleAlliesCondition
				)
				return false;
		}

		return true;
	}

	public override bool IsModifierIdentical(BrandModifier proposedModifier)
	{
		// Identity depends only on the stat, so two StatDecreaseBanes on the same stat count as
		// identical even at different intensities.
		StatDecreaseBane statBane = proposedModifier as StatDecreaseBane;
		if (statBane != null)
		{
			if (m_statToDecrease == statBane.statToDecrease)
				return true;
		}

		return false;
	}

	public override string GetDescriptionString(int brandLevel, int totalBoonStrength)
	{
		return m_statToDecrease.ToString() + ": -" + GetMagnitude(brandLevel);
	}
}
