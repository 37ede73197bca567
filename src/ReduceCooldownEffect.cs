/*
 * Shortens the target's running cooldowns of the listed types, and can move the amount removed
 * onto the same cooldown of the source. EvaluateForAi gives each time-based cooldown type a value
 * from the reduction and the target's remaining usage count. When transfer is on, it also builds a
 * matching source-side value and offsets the target score by it. Process caps the reduction at
 * each cooldown's remaining amount and queues either a ReduceCooldownResult alone, or an
 * AddCooldownResult on the source followed by a ReduceCooldownResult on the target.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Effect/Reduce Cooldown Effect")]
public class ReduceCooldownEffect : Effect
{
    /// <summary>
    /// The most removed from each listed cooldown; both methods cap it at that cooldown's remaining
    /// amount, so a cooldown with 3 left and a reduction of 5 loses 3.
    /// </summary>
    [SerializeField]
    protected int m_durationReduction;

    /// <summary>
    /// When set, the amount taken off the target is added to the source's cooldown of the same
    /// type, and only where the source has an ability set and that cooldown is not running.
    /// </summary>
    [SerializeField]
    protected bool m_transferToSource;

    /// <summary>
    /// When set, AI scoring skips the source-side value and the source's threat, so transfer costs
    /// nothing in the score.
    /// </summary>
    [SerializeField]
    protected bool m_ignoreSourceTransferForAiEval;

    [SerializeField]
    protected List<CooldownType> m_cooldownsAffected = new List<CooldownType>();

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
            return false;
        }
    }

    public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        // Transferring onto the caster itself would add back what it removes, so that case scores
        // zero.
        if (m_transferToSource && source == target)
        {
            return 0;
        }
        AbilitySet abilitySet = target.abilitySet;
        if (abilitySet == null)
        {
            return 0;
        }
        AbilitySet sourceAbilitySet = source.abilitySet;
        int targetValue = 0;
        int sourceValue = 0;
        foreach (CooldownType item in m_cooldownsAffected)
        {
            // Only types in k_timeBasedCooldowns are scored here, while Process handles every
            // listed type.
            if (!AbilitySet.k_timeBasedCooldowns.Contains(item))
            {
                continue;
            }
            int reduction;
            if (m_durationReduction < abilitySet.GetCooldownAmount(item))
            {
                reduction = m_durationReduction;
            }
            else
            {
                reduction = abilitySet.GetCooldownAmount(item);
            }
            // These skips match Process: nothing is queued when the capped reduction is zero, and
            // with transfer on nothing is queued when the source has no ability set or its
            // cooldown is already running. Checking sourceAbilitySet here also keeps it non-null
            // for the source branch below.
            if (reduction <= 0 || abilitySet.GetCooldownUsageCount(item) <= 0 || (m_transferToSource && (sourceAbilitySet == null || sourceAbilitySet.GetCooldownAmount(item) > 0)))
            {
                continue;
            }
            // Worked example: reduction 3 and usage count 2 give 25 + 100*3*3/100 = 9 +
            // (2-1)*10*100/100 = 10, for 44.
            int itemValue = 25;
            int percentScale = 100;
            int reductionValue = percentScale * reduction * 3 / 100;
            itemValue += reductionValue;
            int usageScale = percentScale;
            int extraUses = abilitySet.GetCooldownUsageCount(item) - 1;
            int usagePercent = extraUses * 10;
            int usageValue = usageScale * usagePercent / 100;
            itemValue += usageValue;
            targetValue += itemValue;
            if (m_transferToSource && !m_ignoreSourceTransferForAiEval && sourceAbilitySet.GetCooldownUsageCount(item) > 0)
            {
                // Source-side value is 20 plus the reduction plus 10 per extra source use, e.g.
                // reduction 3 with source usage count 1 gives 23.
                int sourceItemValue = 20;
                int sourcePercentScale = 100;
                int sourceReductionValue = sourcePercentScale * reduction / 100;
                sourceItemValue += sourceReductionValue;
                int sourceUsageScale = sourcePercentScale;
                int sourceExtraUses = sourceAbilitySet.GetCooldownUsageCount(item) - 1;
                int sourceUsagePercent = sourceExtraUses * 10;
                int sourceUsageValue = sourceUsageScale * sourceUsagePercent / 100;
                sourceItemValue += sourceUsageValue;
                sourceValue += sourceItemValue;
            }
        }
        int targetThreat = AiEvaluationUtility.EvaluateThreatValue(source, target);
        int threat = 0;
        if (m_transferToSource && !m_ignoreSourceTransferForAiEval)
        {
            threat = AiEvaluationUtility.EvaluateThreatValue(source, source);
        }
        int targetEval = AiEvaluationUtility.ComputeEffectEval(this, source, target, targetValue, targetThreat);
        int result;
        // The source term is subtracted from a positive target score and added to a zero or
        // negative one, so a positive source term pulls either toward zero.
        if (targetEval > 0)
        {
            int sourceEval = AiEvaluationUtility.ComputeEffectEval(this, source, target, sourceValue, threat);
            result = targetEval - sourceEval;
        }
        else
        {
            int sourceEval = AiEvaluationUtility.ComputeEffectEval(this, source, target, sourceValue, threat);
            result = targetEval + sourceEval;
        }
        return result;
    }

    public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        if (!target.IsAlive() || target.abilitySet == null)
        {
            return;
        }
        foreach (CooldownType item in m_cooldownsAffected)
        {
            int amount = 0;
            if (m_durationReduction <= target.abilitySet.GetCooldownAmount(item))
            {
                amount = m_durationReduction;
            }
            else
            {
                amount = target.abilitySet.GetCooldownAmount(item);
            }
            // Zero when the cooldown is not running or m_durationReduction is zero or less; that
            // type is then skipped.
            if (amount <= 0)
            {
                continue;
            }
            if (!m_transferToSource)
            {
                Demon.QueueResult(new ReduceCooldownResult(source, target, amount, item));
            }
            else if (source.abilitySet != null && source.abilitySet.GetCooldownAmount(item) <= 0)
            {
                Demon.QueueResult(new AddCooldownResult(source, source, amount, item));
                Demon.QueueResult(new ReduceCooldownResult(source, target, amount, item));
            }
        }
    }
}
