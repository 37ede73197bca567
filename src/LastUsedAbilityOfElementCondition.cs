/*
 * A condition met when the entity's last used ability has the configured element, with a boon
 * bonus of 50. Fitness comes from the entity's active abilities of that element. A ready one
 * scores 60 minus its base stamina cost plus 5 per point of maximum range, and the best such score
 * wins. One on cooldown only guarantees a floor of 20. It refuses the no-active-abilities
 * requirement, a no-abilities requirement for the same element, Vitality stat boons and banes, and
 * max-SP boons and banes.
 */
using UnityEngine;

public class LastUsedAbilityOfElementCondition : BrandCondition
{
    /// <summary>
    /// Set per prefab. It is compared against each ability's resistanceType, both when scoring and
    /// when testing the last used ability.
    /// </summary>
    [SerializeField]
    protected ResistanceType m_element;

    public ResistanceType element { get { return m_element; } }

    public override int boonBonus { get { return 50; } }

    public override string syllable { get { return "Fl"; } }

    public override int EvaluateForEntity(Entity targetEntity)
    {
        if (targetEntity.abilitySet == null)
        {
            return 0;
        }
        // Starting at 0 means an entity with no matching ability scores 0. A ready ability with a
        // negative score (high cost, short range) also never pulls the result below 0.
        int value = 0;
        foreach(ActiveAbility ability in targetEntity.abilitySet.GetAllActiveAbilities())
        {
            if (ability.resistanceType == m_element)
            {
                if (ability.GetCooldownsForUser(targetEntity).Count == 0)
                {
                    // Example: cost 10 and range 3 give 60 − 10 + 15 = 65.
                    int score = 60 - ability.baseStaminaCost;
                    score += 5 * ability.GetMaxRangeForUser(targetEntity);
                    if (score > value)
                    {
                        value = score;
                    }
                }
                else if(value < 20)
                {
                    // Both branches only ever raise value, so the result is the larger of 20 and
                    // the best ready score, whatever order the abilities come in.
                    value = 20;
                }
            }
        }
        return value;
    }

    public override bool _IsModifierCompatiable(BrandModifier proposedModifier)
    {
        if(proposedModifier is NoActiveAbilitiesRequirement)
        {
            return false;
        }
        NoAbilitiesOfElementRequirement noElementReq = proposedModifier as NoAbilitiesOfElementRequirement;
        if (noElementReq != null &&
            noElementReq.element == m_element)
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
        if (proposedModifier is MaxSPIncreaseBoon)
        {
            return false;
        }
        if (proposedModifier is MaxSPDecreaseBane)
        {
            return false;
        }
        return true;
    }

    public override bool UsableByEntity(Entity targetEntity, int brandLevel)
    {
        if (targetEntity.abilitySet == null)
        {
            return false;
        }
        // An entity that has not used any ability yet also fails.
        if (targetEntity.abilitySet.lastUsedAbility == null ||
            targetEntity.abilitySet.lastUsedAbility.resistanceType != m_element)
        {
            return false;
        }
        return true;
    }

    public override string GetDescriptionString(int brandLevel, int totalBoonStrength)
    {
        return "Last Used: " + m_element.ToString();
    }
}
