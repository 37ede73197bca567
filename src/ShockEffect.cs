/*
 * Applies the Shock enchantment for a fixed duration of 10 through the ApplyEnchantmentEffect
 * base. Hit chance starts from the base accuracy, gains bonuses from the caster's FullPower,
 * HighVoltage and Stormfront passives, and loses some to the target's IronCore passive.
 * EvaluateForAi scores the effect through GetAccuracyValue. Process repeats the same adjustments
 * itself, then scales by attenuation and rolls to hit. A hit queues an EnchantResult and records
 * success; a miss queues a ResistResult only when m_passResistResult is set.
 */
using UnityEngine;

/// <summary>
/// Inject the Shock Effect component onto a GameObject.
/// This effect will apply the Shock enchantment onto an entity.
/// </summary>
[AddComponentMenu("Effect/Shock Effect")]
public class ShockEffect : ApplyEnchantmentEffect
{
    public ShockEffect()
    {
    }

    #region ApplyEnchantmentEffect implementation
    public override int duration
    {
        get { return 10; }
    }

    public override EnchantmentType enchantmentType
    {
        get { return EnchantmentType.Shock; }
    }
    #endregion

    #region Effect implementation
    public override bool aggro
    {
        get { return true; }
    }

    public override bool buffing
    {
        get { return false; }
    }

    public override bool damaging
    {
        get { return false; }
    }

    public override bool debuffing
    {
        get { return true; }
    }

    public override bool directlyDamaging
    {
        get { return false; }
    }

    public override bool helpful
    {
        get { return false; }
    }

    public override bool hostile
    {
        get { return true; }
    }

    public override bool movement
    {
        get { return false; }
    }

    public override bool restorative
    {
        get { return false; }
    }

    public override int _GetAccuracyValue(int initAccuracyValue, Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        // Add accuracy for passives.
        int accuracy = initAccuracyValue;
        if (source.abilitySet != null)
        {
            // FullPower adds twice the base accuracy, so a base of 40 becomes 40 + 80 = 120. Here
            // only the stored stamina is compared with 100, whereas Process also counts the
            // ability's own cost.
            if (source.abilitySet.HasPassiveFlag(PassiveFlag.FullPower) && source.abilitySet.staminaForAbilities >= 100)
                accuracy += m_accuracy * 200 / 100;
            if (source.abilitySet.HasPassiveFlag(PassiveFlag.HighVoltage))
                accuracy += m_accuracy * 50 / 100;
            if (source.abilitySet.HasPassiveFlag(PassiveFlag.Stormfront))
            {
                //At distance 1 the accuracy bonus is 75%, and it drops by 12% for every further step of distance.
                int scanDistance = GridUtility.GetSightDistanceTo(source.position, target.position);
                // Starting from 87 gives a bonus of 75 at distance 1 and 63 at distance 2, which
                // adds 40 * 63 / 100 = 25 to a base of 40. From distance 8 onward, 87 - 96 is
                // negative, so the bonus is clamped to 0.
                int bonus = 87 - (scanDistance * 12);
                if( bonus < 0)
                    bonus = 0;
                accuracy += m_accuracy * bonus / 100;
            }
        }

        // Remove accuracy for passives.
        if (target.abilitySet != null && target.abilitySet.HasPassiveFlag(PassiveFlag.IronCore))
            accuracy -= m_accuracy * 50 / 100;

        // Every bonus and penalty is a percentage of the unmodified m_accuracy, not of the running
        // total. For a base of 40 with HighVoltage (+20) and IronCore (-20), the result is 40.
        return accuracy;
    }

    public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        int accuracy = GetAccuracyValue(source, sourceAbility, target, targetPosition, attenuation, parameter);

		// Accuracy is affected by evasion.
		int adjustedAccuracy = (accuracy * 100) / 100;

		// The literal 10 passed here equals the duration property, so changing one without the
		// other makes the AI score differ from what is applied.
		adjustedAccuracy = AiEvaluationUtility.EvaluateEnchantmentStacking(target, enchantmentType, 10, adjustedAccuracy);

		int targetEval = AiEvaluationUtility.EvaluateThreatValue(source, target);

		return AiEvaluationUtility.ComputeEffectEval(this, source, target, adjustedAccuracy, targetEval);
    }

    public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        // Failed is set first, so every early return and every missed roll leaves it as Failed;
        // only a successful roll changes it.
        m_lastResolution = EffectResolution.Failed;
        if (!target.IsAlive() || target.enchantable == null)
            return;

        // Add accuracy for passives.
        int accuracy = m_accuracy;
        if (source.abilitySet != null)
        {
            int totalStamina = source.abilitySet.staminaForAbilities;
            // The pending ability's stamina cost is added before the FullPower check. For example,
            // 70 stored plus a cost of 30 reaches the threshold of 100.
            if (sourceAbility != null)
                totalStamina += sourceAbility.GetStaminaCost(source);

            if (source.abilitySet.HasPassiveFlag(PassiveFlag.FullPower) && totalStamina >= 100)
                accuracy += m_accuracy * 200 / 100;
            if (source.abilitySet.HasPassiveFlag(PassiveFlag.HighVoltage))
                accuracy += m_accuracy * 50 / 100;
            if (source.abilitySet.HasPassiveFlag(PassiveFlag.Stormfront))
            {
                //At distance 1 the accuracy bonus is 75%, and it drops by 12% for every further step of distance.
                int scanDistance = GridUtility.GetSightDistanceTo(source.position, target.position);
                int bonus = 87 - (scanDistance * 12);
                if( bonus < 0)
                    bonus = 0;
                accuracy += m_accuracy * bonus / 100;
            }
        }

        // Remove accuracy for passives.
        if (target.abilitySet != null && target.abilitySet.HasPassiveFlag(PassiveFlag.IronCore))
            accuracy -= m_accuracy * 50 / 100;

        // Attenuation is applied as a percentage after all passive adjustments, with integer
        // truncation. For example, accuracy 120 at attenuation 50 becomes 60.
        accuracy = accuracy * attenuation / 100;
        if (CombatUtility.ToHitRoll(source, target, m_aimingType, m_resistanceType, accuracy))
        {
            Demon.QueueResult(new EnchantResult(source, target, duration, enchantmentType));
            m_lastResolution = EffectResolution.Success;
        }
        else
        {
            if (m_passResistResult)
                Demon.QueueResult(new ResistResult(source, target));
        }
    }
    #endregion
}
