/*
 * Removes the AccuracyDown enchantment from a living target and scores that removal for the AI.
 * When m_transferToSource is set, the enchantment is instead moved onto the source with the
 * target's remaining duration. Process and EvaluateForAi share the same gates: the target must
 * carry the debuff, and in transfer mode the source must be enchantable and not already have it.
 * The AI score weighs the gain from clearing the target against the cost of the source taking on
 * the debuff. Both sides are scaled by threat and base health percent.
 */
using System;

using UnityEngine;

[AddComponentMenu("Effect/Remove Accuracy Down Effect")]
public class RemoveAccuracyDownEffect : Effect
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

    /// <summary>
    /// Returns 0 whenever Process would do nothing. Otherwise the target side uses value 50 and a
    /// weight of threat scaled by base health percent; the source side reuses the same value with
    /// the source's own threat. Both pass through ComputeEffectEval, and the source result is then
    /// combined with the target result.
    /// </summary>
    public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        if (this.m_transferToSource)
        {
            // A source that is not enchantable, or already carries AccuracyDown, blocks the
            // transfer in Process, so the move scores 0 here too.
            if (source.enchantable == null || source.enchantable.HasEnchantment(EnchantmentType.AccuracyDown))
            {
                return 0;
            }
        }
        if (!target.IsAlive() || target.enchantable == null || !target.enchantable.HasEnchantment(EnchantmentType.AccuracyDown))
        {
            return 0;
        }
        int targetValue = 50;
        int targetThreat = AiEvaluationUtility.EvaluateThreatValue(source, target);
        int targetWeight = targetThreat;
        if (target.damageable != null)
        {
            // Integer scaling by base health percent, rounding down: threat 80 at 50 percent gives
            // weight 40, and at 0 percent gives 0.
            targetWeight = (targetWeight * target.damageable.basePercentHealth) / 100;
        }
        int sourceValue = 0;
        int attackerValue = 0;
        int sourceWeight = 0;
        // The source cost counts only in transfer mode with m_ignoreSourceTransferForAiEval off.
        // Otherwise sourceValue and sourceWeight stay 0 for the later ComputeEffectEval calls.
        if (this.m_transferToSource && !this.m_ignoreSourceTransferForAiEval)
        {
            // An immune source gets no EnchantResult in Process, so no cost is charged; null
            // resistances counts as not immune.
            if (source.resistances == null || source.resistances.GetResistanceLevel(Enchantable.k_enchantmentResistanceTypes[(int)EnchantmentType.AccuracyDown]) != ResistanceLevel.Immune)
            {
                sourceValue = targetValue;
                attackerValue = AiEvaluationUtility.EvaluateThreatValue(source, source);
                sourceWeight = attackerValue;
                if (source.damageable != null)
                {
                    sourceWeight = (sourceWeight * source.damageable.basePercentHealth) / 100;
                }
                // A source whose abilities do not use accuracy loses little from the debuff, so
                // its value drops tenfold, from 50 to 5.
                if ((source.abilitySet != null) && (source.abilitySet.usesAccuracy == false))
                {
                    sourceValue /= 10;
                }
            }
        }
        // The same tenfold cut applies to the target side, so clearing the debuff from a
        // non-accuracy user is worth 5 instead of 50.
        if ((target.abilitySet != null) && (target.abilitySet.usesAccuracy == false))
        {
            targetValue /= 10;
        }
        int removeEval = AiEvaluationUtility.ComputeEffectEval(this, source, target, targetValue, targetWeight);
        // When the removal score is positive, the source's score is subtracted from it; otherwise
        // the two are summed.
        if (removeEval > 0)
        {
            return (removeEval - AiEvaluationUtility.ComputeEffectEval(this, source, target, sourceValue, sourceWeight));
        }
        return (removeEval + AiEvaluationUtility.ComputeEffectEval(this, source, target, sourceValue, sourceWeight));
    }

    public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        if (!target.IsAlive() || target.enchantable == null || !target.enchantable.HasEnchantment(EnchantmentType.AccuracyDown))
        {
            return;
        }
        if (this.m_transferToSource)
        {
            if (source.enchantable == null || source.enchantable.HasEnchantment(EnchantmentType.AccuracyDown))
            {
                return;
            }
        }
        // The disenchant is queued before the transfer. The source's duration is read from
        // target.enchantable when the EnchantResult is built.
        Demon.QueueResult(new DisenchantResult(source, target, EnchantmentType.AccuracyDown));
        if (this.m_transferToSource)
        {
            if (source.resistances == null || source.resistances.GetResistanceLevel(Enchantable.k_enchantmentResistanceTypes[(int)EnchantmentType.AccuracyDown]) != ResistanceLevel.Immune)
            {
                Demon.QueueResult(new EnchantResult(source, source, target.enchantable.GetEnchantmentDuration(EnchantmentType.AccuracyDown), EnchantmentType.AccuracyDown));
            }
        }
    }

    /// <summary>
    /// When true, the removed AccuracyDown is moved onto the source rather than only cleared.
    /// </summary>
    [SerializeField]
    protected bool m_transferToSource;
    /// <summary>
    /// When true, AI scoring ignores the cost of the source receiving the debuff, while Process
    /// still transfers it.
    /// </summary>
    [SerializeField]
    protected bool m_ignoreSourceTransferForAiEval;
}
