/*
 * A boon that grants resistance to one configured damage type. Its strength comes from the brand
 * level plus the total boon strength. GetMagnitude picks one of three tiers, AddEffects maps the
 * type to its BrandEffect at that tier, and GetDescriptionString turns the same tier into a label.
 * Two ResistanceBoons count as identical only when they cover the same type, so one brand can hold
 * several for different types. A ResistanceBane of the same type is refused. Fitness is 100 when
 * the entity's base resistance to the type is Weak, and 0 otherwise.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResistanceBoon : BrandBoon
{
    /// <summary>
    /// Defaults to Slash; set per prefab.
    /// </summary>
    [SerializeField]
    protected ResistanceType m_resistance = ResistanceType.Slash;

    public override string syllable { get { return "Wa"; } }

    public ResistanceType resistance { get { return m_resistance; } }

    public override void AddEffects(Dictionary<BrandEffect, int> effects, int brandLevel, int boonStrength)
    {
        // Each listed type maps to its own resist effect; a type outside these cases adds nothing.
        switch (m_resistance)
        {
            case ResistanceType.Slash:
                Brand.AddEffect(effects, BrandEffect.SlashResist, GetMagnitude(brandLevel, boonStrength));
                break;

            case ResistanceType.Impact:
                Brand.AddEffect(effects, BrandEffect.ImpactResist, GetMagnitude(brandLevel, boonStrength));
                break;

            case ResistanceType.Pierce:
                Brand.AddEffect(effects, BrandEffect.PierceResist, GetMagnitude(brandLevel, boonStrength));
                break;

            case ResistanceType.Fire:
                Brand.AddEffect(effects, BrandEffect.FireResist, GetMagnitude(brandLevel, boonStrength));
                break;

            case ResistanceType.Ice:
                Brand.AddEffect(effects, BrandEffect.IceResist, GetMagnitude(brandLevel, boonStrength));
                break;

            case ResistanceType.Electricity:
                Brand.AddEffect(effects, BrandEffect.ElectricityResist, GetMagnitude(brandLevel, boonStrength));
                break;

            case ResistanceType.Body:
                Brand.AddEffect(effects, BrandEffect.BodyResist, GetMagnitude(brandLevel, boonStrength));
                break;

            case ResistanceType.Mind:
                Brand.AddEffect(effects, BrandEffect.MindResist, GetMagnitude(brandLevel, boonStrength));
                break;

            case ResistanceType.Matter:
                Brand.AddEffect(effects, BrandEffect.MatterResist, GetMagnitude(brandLevel, boonStrength));
                break;

            case ResistanceType.Light:
                Brand.AddEffect(effects, BrandEffect.LightResist, GetMagnitude(brandLevel, boonStrength));
                break;

            case ResistanceType.Dark:
                Brand.AddEffect(effects, BrandEffect.DarkResist, GetMagnitude(brandLevel, boonStrength));
                break;
        }
    }

    public override int EvaluateForEntity(Entity targetEntity)
    {
        if (targetEntity.resistances != null)
        {
            // Only a base level of exactly Weak scores; every other level, or a missing
            // resistances component, gives 0.
            if (targetEntity.resistances.GetBaseResistanceLevel(m_resistance) == ResistanceLevel.Weak)
            {
                return 100;
            }
        }
        return 0;
    }

    public int GetMagnitude(int brandLevel, int totalBoonStrength)
    {
        // Works on the sum of level and strength. A sum of 225 or more gives 100, except for
        // Slash, Impact and Pierce, which top out at 50. A sum above 175 gives 50, and anything
        // else gives 25, including exactly 175. Example: level 30 with strength 150 sums to 180
        // and gives 50 for every type. Level 30 with strength 200 sums to 230, giving 100 for Fire
        // but 50 for Slash.
        if (totalBoonStrength + brandLevel >= 225 &&
            resistance != ResistanceType.Slash &&
            resistance != ResistanceType.Impact &&
            resistance != ResistanceType.Pierce)
        {
            return 100;
        }
        else if (totalBoonStrength + brandLevel > 175)
        {
            return 50;
        }
        return 25;
    }

    public override bool IsModifierIdentical(BrandModifier proposedModifier)
    {
        // Replaces the base type-only check, so boons for different types can coexist while two
        // boons for the same type cannot.
        ResistanceBoon brandBoon = proposedModifier as ResistanceBoon;
        if (brandBoon != null &&
            m_resistance == brandBoon.resistance)
        {
            return true;
        }
        return false;
    }

    public override bool _IsModifierCompatiable(BrandModifier proposedModifier)
    {
        // Refuses a bane that weakens the same type this boon resists.
        ResistanceBane brandBane = proposedModifier as ResistanceBane;
        if (brandBane != null &&
            brandBane.resistance == m_resistance)
        {
            return false;
        }
        return true;
    }

    public override string GetDescriptionString(int brandLevel, int totalBoonStrength)
    {
        string description = string.Empty;
        // These three cases are exactly the values GetMagnitude returns, so the label always
        // matches the applied effect. Changing one tier means changing both.
        switch (GetMagnitude(brandLevel, totalBoonStrength))
        {
            case 25:
                description = "Remove Weak: ";
                break;
            case 50:
                description = "Resist: ";
                break;
            case 100:
                description = "Immune: ";
                break;
        }
        switch (m_resistance)
        {
            case ResistanceType.Slash:
                description += "Slash";
                break;
            case ResistanceType.Impact:
                description += "Impact";
                break;
            case ResistanceType.Pierce:
                description += "Pierce";
                break;
            case ResistanceType.Fire:
                description += "Fire";
                break;
            case ResistanceType.Ice:
                description += "Ice";
                break;
            case ResistanceType.Electricity:
                description += "Elec";
                break;
            case ResistanceType.Body:
                description += "Body";
                break;
            case ResistanceType.Mind:
                description += "Mind";
                break;
            case ResistanceType.Matter:
                description += "Matter";
                break;
            case ResistanceType.Light:
                description += "Light";
                break;
            case ResistanceType.Dark:
                description += "Dark";
                break;
        }
        return description;
    }
}
