/*
 * A condition met when the entity's last used ability is a movement ability, with a boon bonus of
 * 50. Fitness starts at 15, or at 30 when the entity has no ranged active abilities. It then rises
 * to the best value of 80 minus the stamina cost among ready movement abilities. A movement
 * ability on cooldown lifts the score to at least 30. It refuses Vitality stat boons and banes and
 * max-SP boons and banes.
 */
using UnityEngine;

public class LastUsedMovementAbilityCondition : BrandCondition
{
    public override int boonBonus { get { return 50; } }

    public override string syllable { get { return "Da"; } }

    public override int EvaluateForEntity(Entity targetEntity)
    {
        if (targetEntity.abilitySet == null)
        {
            return 0;
        }
        int value = 15;
        if(targetEntity.abilitySet.rangedActiveAbilityCount == 0)
        {
            value = 30;
        }
        foreach (ActiveAbility ability in targetEntity.abilitySet.GetAllActiveAbilities())
        {
            if (ability.movement)
            {
                if (ability.GetCooldownsForUser(targetEntity).Count == 0)
                {
                    // Example: a cost of 20 gives 60, which beats either base of 15 or 30.
                    int score = 80 - ability.baseStaminaCost;
                    if (score > value)
                    {
                        value = score;
                    }
                }
                else if (value < 30)
                {
                    // Only ever raises value, so the result is the largest of the base, this floor
                    // and the best ready score, whatever the loop order.
                    value = 30;
                }
            }
        }
        return value;
    }

    public override bool _IsModifierCompatiable(BrandModifier proposedModifier)
    {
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
        if(targetEntity.abilitySet.lastUsedAbility == null ||
            !targetEntity.abilitySet.lastUsedAbility.movement)
        {
            return false;
        }
        return true;
    }

    public override string GetDescriptionString(int brandLevel, int totalBoonStrength)
    {
        return "Last Used: Movement";
    }
}
