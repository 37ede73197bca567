/*
 * Restores stamina to a target and can pay for it by draining stamina from the source. When
 * draining, Process limits the refresh to the missing stamina and scales the source's cost by
 * rank: heroic pays half, minions double, summoners get a guard discount. If the source cannot
 * pay, the refresh is cut back, and the ExhaustResult on the source is queued before the
 * RefreshResult. EvaluateForAi estimates the same refresh, with infection, overfill and source
 * cost taken into account, and offsets the refresh score by the drain score.
 */
using UnityEngine;

[AddComponentMenu("Effect/Refresh Effect")]
public class RefreshEffect : Effect
{
    [SerializeField]
    protected int m_amount;

    /// <summary>
    /// Makes the source pay stamina for the refresh and turns off the restorative flag.
    /// </summary>
    [SerializeField]
    protected bool m_drainFromSource;

    [SerializeField]
    protected bool m_ignoreInfectionForAiEval;

    [SerializeField]
    protected bool m_ignoreSourceDrainForAiEval;

    /// <summary>
    /// AI scores zero when the source cannot afford the full amount after its ability's own stamina
    /// cost, instead of scoring a reduced amount.
    /// </summary>
    [SerializeField]
    protected bool m_penalizeUnderutilization;

    /// <summary>
    /// AI subtracts the overfilled part again, so overshooting lowers the score.
    /// </summary>
    [SerializeField]
    protected bool m_penalizeOverkillHealingForAiEval;

    [SerializeField]
    protected bool m_suppressVfx;

    public override bool aggro
    {
        get
        {
            return false;
        }
    }

    public int amount
    {
        get
        {
            return m_amount;
        }
        set
        {
            m_amount = value;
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
            if (m_drainFromSource)
            {
                return false;
            }
            return true;
        }
    }

    public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        if (!target.IsAlive() || target.abilitySet == null || target.abilitySet.stamina == target.abilitySet.maximumStamina)
        {
            return 0;
        }
        int refreshAmount = m_amount;
        int sourceThreat = 0;
        int sourceExhaustion = 0;
        int drainValue = 0;
        int drainThreat = 0;
        if (m_drainFromSource)
        {
            int staminaCost = 0;
            if (sourceAbility != null)
            {
                staminaCost = sourceAbility.GetStaminaCost(source);
            }
            // Worked example: source stamina 30, ability cost 10 and amount 25 reduce the amount
            // to 20.
            if (sourceAbility != null && refreshAmount > source.abilitySet.stamina - staminaCost)
            {
                if (m_penalizeUnderutilization)
                {
                    return 0;
                }
                refreshAmount = source.abilitySet.stamina - staminaCost;
            }
            if (!m_ignoreSourceDrainForAiEval)
            {
                sourceThreat = AiEvaluationUtility.EvaluateThreatValue(source, source);
                sourceExhaustion = AiEvaluationUtility.EvaluateExhaustionValue(source);
                drainValue = refreshAmount + staminaCost;
                drainThreat = (sourceThreat + sourceExhaustion * 3) / 4;
            }
        }
        if (!m_ignoreInfectionForAiEval && target.enchantable != null && target.enchantable.HasEnchantment(EnchantmentType.Infection))
        {
            // Multiplying by zero always gives zero, so an infected target always scores zero
            // unless m_ignoreInfectionForAiEval is set.
            refreshAmount = Mathf.Max(0, refreshAmount * 0 / 100);
            if (refreshAmount <= 0)
            {
                return 0;
            }
        }
        int effectiveAmount = refreshAmount;
        bool fillsStamina = false;
        // Capped at missing stamina; fillsStamina feeds the MaxStaminaCondition threat bonus
        // below.
        if (effectiveAmount >= target.abilitySet.maximumStamina - target.abilitySet.stamina)
        {
            effectiveAmount = target.abilitySet.maximumStamina - target.abilitySet.stamina;
            fillsStamina = true;
        }
        if (refreshAmount > 0 && m_drainFromSource && !m_ignoreSourceDrainForAiEval)
        {
            // Drain is scaled by the share of the refresh that lands: drain 30 with 10 of 20
            // landing gives 30*50/100 = 15.
            drainValue = drainValue * (effectiveAmount * 100 / refreshAmount) / 100;
        }
        if (m_penalizeOverkillHealingForAiEval && effectiveAmount < refreshAmount)
        {
            // Worked example: refresh 20 with 15 landing counts as 10, and anything at or below
            // zero scores nothing.
            effectiveAmount -= refreshAmount - effectiveAmount;
            if (effectiveAmount <= 0)
            {
                return 0;
            }
        }
        int targetExhaustion = AiEvaluationUtility.EvaluateExhaustionValue(target);
        int targetThreat = AiEvaluationUtility.EvaluateThreatValue(source, target);
        // Target exhaustion counts twice as much as threat.
        int threat = (targetExhaustion * 2 + targetThreat) / 3;
        if (target.brandable != null && target.brandable.BrandHasConditionOfType<MaxStaminaCondition>() && fillsStamina)
        {
            threat = threat * 5 / 4;
        }
        // Both values are scaled by 5 so they stay comparable before going through
        // ComputeEffectEval.
        effectiveAmount *= 5;
        drainValue *= 5;
        int refreshEval = AiEvaluationUtility.ComputeEffectEval(this, source, target, effectiveAmount, threat);
        int result;
        // As with cooldown reduction, the drain term is subtracted from a positive score and added
        // to any other.
        if (refreshEval > 0)
        {
            int drainEval = AiEvaluationUtility.ComputeEffectEval(this, source, target, drainValue, drainThreat);
            result = refreshEval - drainEval;
        }
        else
        {
            int drainEval = AiEvaluationUtility.ComputeEffectEval(this, source, target, drainValue, drainThreat);
            result = refreshEval + drainEval;
        }
        return result;
    }

    public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        if (!target.IsAlive() || target.abilitySet == null || target.abilitySet.stamina == target.abilitySet.maximumStamina)
        {
            return;
        }
        int refreshAmount = m_amount;
        if (m_drainFromSource)
        {
            // Capped before the cost is worked out, so the source pays only for stamina that can
            // be added; without draining, m_amount is passed uncapped.
            if (refreshAmount > target.abilitySet.maximumStamina - target.abilitySet.stamina)
            {
                refreshAmount = target.abilitySet.maximumStamina - target.abilitySet.stamina;
            }
            int drainAmount = refreshAmount;
            Summoner summoner = source as Summoner;
            // Heroic example: refresh 40 costs 20; with only 15 stamina the source pays 15 and the
            // refresh becomes 30.
            if (source.heroic)
            {
                drainAmount = drainAmount * 50 / 100;
                if (drainAmount > source.abilitySet.stamina)
                {
                    drainAmount = source.abilitySet.stamina;
                    refreshAmount = drainAmount * 100 / 50;
                }
            }
            else if (source.rank == CharacterRank.Minion)
            {
                // Minions pay double: refresh 10 costs 20, and with 12 stamina the refresh becomes
                // 6.
                drainAmount = drainAmount * 200 / 100;
                if (drainAmount > source.abilitySet.stamina)
                {
                    drainAmount = source.abilitySet.stamina;
                    refreshAmount = drainAmount * 100 / 200;
                }
            }
            else if (summoner != null)
            {
                // A summoner source's guard levels each cut the cost by 17 percent, down to
                // half at most.
                drainAmount = drainAmount * (100 - Mathf.Min(50, summoner.auxGuardLevel * 17)) / 100;
                // Guard level 1 gives factor 83: refresh 30 costs 24; with 20 stamina the refresh
                // becomes 20*100/83 = 24.
                if (drainAmount > source.abilitySet.stamina)
                {
                    drainAmount = source.abilitySet.stamina;
                    refreshAmount = drainAmount * 100 / (100 - Mathf.Min(50, summoner.auxGuardLevel * 17));
                }
            }
            else if (drainAmount > source.abilitySet.stamina)
            {
                drainAmount = source.abilitySet.stamina;
                refreshAmount = source.abilitySet.stamina;
            }
            // A source with no stamina gives no refresh, and then neither result is queued.
            if (refreshAmount == 0)
            {
                return;
            }
            Demon.QueueResult(new ExhaustResult(source, source, drainAmount));
        }
        Demon.QueueResult(new RefreshResult(source, target, refreshAmount, false, m_suppressVfx));
    }
}
