/*
 * Bane that makes an entity weaker to one damage type, chosen by m_resistance. AddEffects maps
 * that type to its resist effect and adds GetMagnitude, a fixed -25, so brand level and boon
 * strength change nothing; boonBonus is a flat 50. EvaluateForEntity penalizes the bane more the
 * better the entity already resists the type. _IsModifierCompatiable rejects only a ResistanceBoon
 * for the same type, and GetDescriptionString names the type after "Weak: ".
 */
using System.Collections.Generic;
using UnityEngine;

public class ResistanceBane : BrandBane
{
    /// <summary>
    /// Defaults to Slash when the asset does not set it. This one value picks the effect, the score
    /// and the description text.
    /// </summary>
    [SerializeField]
    protected ResistanceType m_resistance = ResistanceType.Slash;
    public ResistanceType resistance { get { return m_resistance; } }

    public override int boonBonus
    {
        get
        {
            return 50;
        }
    }

    public override string syllable
    {
        get { return "Vu"; }
    }

    public override void AddEffects(Dictionary<BrandEffect, int> effects, int brandLevel, int boonStrength)
    {
        // Each listed type maps to its own resist effect. A type without a case here adds nothing.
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
            // Weak scores 0, and the penalty deepens from Normal (-50) through Resistant (-100) to
            // Immune (-125). Any other level, or null resistances, scores 0.
            switch (targetEntity.resistances.GetResistanceLevel(m_resistance))
            {
                case ResistanceLevel.Weak: return 0;
                case ResistanceLevel.Normal: return -50;
                case ResistanceLevel.Resistant: return -100;
                case ResistanceLevel.Immune: return -125;
            }
        }

        return 0;
    }

    public int GetMagnitude(int brandLevel, int totalBoonStrength)
    {
        // The result is constant whatever the arguments. The unused parameters keep the same call
        // shape as the other modifiers' GetMagnitude.
        return -25;
    }

    public override bool _IsModifierCompatiable(BrandModifier proposedModifier)
    {
        // Only a ResistanceBoon for the same type clashes. Boons for other types, and every other
        // modifier, are accepted.
        ResistanceBoon resistBoon = proposedModifier as ResistanceBoon;
        if (resistBoon != null && resistBoon.resistance == m_resistance)
            return false;

        return true;
    }

    public override string GetDescriptionString(int brandLevel, int totalBoonStrength)
    {
        // Electricity is shortened to "Elec". A type with no case leaves just "Weak: ".
        string weakStr = "Weak: ";
        switch (m_resistance)
        {
            case ResistanceType.Slash: weakStr += "Slash"; break;
            case ResistanceType.Impact: weakStr += "Impact"; break;
            case ResistanceType.Pierce: weakStr += "Pierce"; break;
            case ResistanceType.Fire: weakStr += "Fire"; break;
            case ResistanceType.Ice: weakStr += "Ice"; break;
            case ResistanceType.Electricity: weakStr += "Elec"; break;
            case ResistanceType.Body: weakStr += "Body"; break;
            case ResistanceType.Mind: weakStr += "Mind"; break;
            case ResistanceType.Matter: weakStr += "Matter"; break;
            case ResistanceType.Light: weakStr += "Light"; break;
            case ResistanceType.Dark: weakStr += "Dark"; break;
        }

        return weakStr;
    }
}
