/*
 * Gives a living, enchantable target a Regen enchantment of fixed duration through an
 * EnchantResult. AI scoring gives zero for targets with Infection, Melting or Ignite. Otherwise it
 * values stacking with an existing Regen and blends threat with the target's need for healing. A
 * target at full health gets only a small score, and only while enemies are in sight.
 */
using UnityEngine;

[AddComponentMenu("Effect/Regen Effect")]
public class RegenEffect : Effect
{
    /// <summary>
    /// Passed to the EnchantResult and to the stacking evaluation.
    /// </summary>
    [SerializeField]
    protected int m_duration = 100;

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
            return true;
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
        if (target.enchantable != null && (target.enchantable.HasEnchantment(EnchantmentType.Infection) || target.enchantable.HasEnchantment(EnchantmentType.Melting) || target.enchantable.HasEnchantment(EnchantmentType.Ignite)))
        {
            return 0;
        }
        int value = 200;
        value = AiEvaluationUtility.EvaluateEnchantmentStacking(target, EnchantmentType.Regen, m_duration, value);
        int threatValue = AiEvaluationUtility.EvaluateThreatValue(source, target);
        int healingValue = AiEvaluationUtility.EvaluateHealingValue(target);
        // Very large healing values are cut to 1000 before averaging with threat, so the value at
        // 1000000 becomes 1000.
        if (healingValue >= 1000000)
        {
            healingValue = 1000;
        }
        int threat = (threatValue + healingValue) / 2;
        if (target.damageable != null)
        {
            // At full health the score is zero without enemies in sight, 1 for a full pacifist,
            // and 10 for anyone else, all with threat 1.
            if (target.damageable.fullHealth)
            {
                if (target.sightTracker == null || !target.sightTracker.enemiesInSight)
                {
                    return 0;
                }
                if (target.abilitySet == null || !target.abilitySet.isFullPacifist)
                {
                    return AiEvaluationUtility.ComputeEffectEval(this, source, target, 10, 1);
                }
                return AiEvaluationUtility.ComputeEffectEval(this, source, target, 1, 1);
            }
            int defenseInvestment = AiEvaluationUtility.EvaluateDefenseInvestmentValue(target);
            // Threat is scaled by the defense investment value, which acts as a percentage.
            threat = threat * defenseInvestment / 100;
        }
        // Targets above 67 percent health whose brand has a PerfectHealthCondition get a quarter
        // more threat.
        if (target.damageable != null && target.damageable.percentHealth > 67 && target.brandable != null && target.brandable.BrandHasConditionOfType<PerfectHealthCondition>())
        {
            threat = threat * 5 / 4;
        }
        return AiEvaluationUtility.ComputeEffectEval(this, source, target, value, threat);
    }

    public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        // Process does not check for Infection, Melting or Ignite; only the AI score does.
        if (!target.IsAlive() || target.enchantable == null)
        {
            return;
        }
        Demon.QueueResult(new EnchantResult(source, target, m_duration, EnchantmentType.Regen));
    }
}
