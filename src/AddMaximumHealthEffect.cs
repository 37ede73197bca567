/*
 * Restores lost maximum health to a living target and rates that restoration for AI choice. Both
 * methods start from the same power: m_power plus a health percentage converted to power. Process
 * rolls that power with DamageRoll, while EvaluateForAi scales it by CombatUtility.GetDamageValue
 * as a percentage. The restored amount is capped at the base maximum, or at 133% of it when
 * m_canGoOverNormalMaximum is set. Only a positive amount is queued, as an
 * IncreaseMaximumHealthResult.
 */
using UnityEngine;

[AddComponentMenu("Effect/Add Maximum Health Effect")]
public class AddMaximumHealthEffect : Effect
{
    public override bool aggro
    {
        get
        {
            return false;
        }
    }

    public override bool buffing
    {
        get
        {
            return false;
        }
    }

    public override bool damaging
    {
        get
        {
            return false;
        }
    }

    public override bool debuffing
    {
        get
        {
            return false;
        }
    }

    public override bool directlyDamaging
    {
        get
        {
            return false;
        }
    }

    public override bool helpful
    {
        get
        {
            return true;
        }
    }

    public override bool hostile
    {
        get
        {
            return false;
        }
    }

    public override bool movement
    {
        get
        {
            return false;
        }
    }

    public override bool restorative
    {
        get
        {
            return true;
        }
    }

    public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        if (target.IsAlive() == false || target.damageable == null)
        {
            return 0;
        }
        

        // The expected amount is the power times the GetDamageValue percentage, divided by 100: a
        // power of 40 at 150 gives 60.
        int expectedMaximumHealthHealed = (m_power + target.attributes.PercentHealthToPower(m_percentageHealing, source)) *
            CombatUtility.GetDamageValue(source, target, m_healingType, m_resistanceType, CombatantRole.Offense) / 100;

        // The infection check and the zero-amount exit run only for targets with an enchantable
        // component; other targets continue with the raw amount.
        if (target.enchantable != null)
        {
            // Infection on the target makes the expected amount 0, and so the rating 0, unless
            // m_ignoreInfectionForAiEval is set.
            if (m_ignoreInfectionForAiEval == false && 
                target.enchantable.HasEnchantment(EnchantmentType.Infection))
            {
                expectedMaximumHealthHealed = Mathf.Max(0, expectedMaximumHealthHealed * 0 / 100);
            }
            //Abort if we heal nothing
            if (expectedMaximumHealthHealed <= 0)
                return 0;
        }

        // The amount is trimmed so the score does not count restoration past the allowed maximum.
        int expectedHealthHealedModified = AiEvaluationUtility.EliminateOverkillMaximumHealthHealing(target, expectedMaximumHealthHealed, m_canGoOverNormalMaximum);
        int threatValue = AiEvaluationUtility.EvaluateThreatValue(source, target);
        int effectivenessValue = AiEvaluationUtility.EvaluateMaximumHealthHealingValue(target, m_canGoOverNormalMaximum);
        int expectedHealthHealedModifiedTwo = expectedHealthHealedModified * 100 / 100;
        
        // Importance is the mean of threat and how worthwhile raising this target's maximum is,
        // for example (80 + 40) / 2 = 60.
        int importances = (threatValue + effectivenessValue) / 2;
        return AiEvaluationUtility.ComputeEffectEval(this, source, target, expectedHealthHealedModifiedTwo, importances);
    }

    public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        if (target.IsAlive() == false ||
            target.damageable == null)
        {
            return;
        }

        // The actual amount is rolled with ResistanceType.None on the same power the evaluation
        // uses.
        int amount = CombatUtility.DamageRoll(source, target, m_healingType, ResistanceType.None, m_power + target.attributes.PercentHealthToPower(m_percentageHealing, source));
        int cap = 0;

        if (m_canGoOverNormalMaximum)
        {
            // Room up to 133% of the base maximum: a base of 60 with a current maximum of 50 gives
            // 79 - 50 = 29.
            cap = target.damageable.baseMaximumHealth * 133 / 100 - target.damageable.maximumHealth;
        }
        else
        {
            // Without the flag only lost maximum is restored: a base of 60 with a current maximum
            // of 50 gives 10, and a target at or above its base gets a cap of 0 or less.
            cap = target.damageable.baseMaximumHealth - target.damageable.maximumHealth;
        }

        if (amount > cap)
        {
            amount = cap;
        }

        // A cap of 0 or less leaves the amount at or below 0, so nothing is queued.
        if (amount > 0)
        {
            IncreaseMaximumHealthResult IncreaseMaximumHealthResult = new IncreaseMaximumHealthResult(source, target, amount);
            Demon.QueueResult(IncreaseMaximumHealthResult);
        }
    }

    [SerializeField]
    protected int m_percentageHealing;
    [SerializeField]
    protected bool m_ignoreInfectionForAiEval = false;
    [SerializeField]
    protected bool m_canGoOverNormalMaximum = false;
    [SerializeField]
    protected DamageType m_healingType = DamageType.Healing;
    [SerializeField]
    protected int m_power = 40;
}
