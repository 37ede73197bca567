/*
 * Removes the Guilt enchantment from a living target and scores that removal for the AI. When
 * m_transferToSource is set, the enchantment is moved onto the source with the target's remaining
 * duration. Both methods share the same gates, and the score weighs clearing the target against
 * burdening the source. Each side uses value 100 with threat scaled by base health percent, and no
 * ability-based reduction applies.
 */
using System;

using UnityEngine;

[AddComponentMenu("Effect/Remove Guilt Effect")]
public class RemoveGuiltEffect : Effect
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
    /// Returns 0 whenever Process would do nothing. Otherwise the target value of 100, twice the
    /// other debuff removals here, is paired with threat scaled by health. The source side reuses
    /// 100 with its own threat.
    /// </summary>
    public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        if (this.m_transferToSource)
        {
            // In transfer mode, a source that cannot be enchanted or already has Guilt blocks the
            // move, so it scores 0.
            if (source.enchantable == null || source.enchantable.HasEnchantment(EnchantmentType.Guilt))
            {
                return 0;
            }
        }
        if (!target.IsAlive() || target.enchantable == null || !target.enchantable.HasEnchantment(EnchantmentType.Guilt))
        {
            return 0;
        }
        int targetValue = 100;
        int targetThreat = AiEvaluationUtility.EvaluateThreatValue(source, target);
        int targetWeight = targetThreat;
        if (target.damageable != null)
        {
            targetWeight = (targetWeight * target.damageable.basePercentHealth) / 100;
        }
        int sourceValue = 0;
        int attackerValue = 0;
        int sourceWeight = 0;
        // The source cost is counted only when transferring with m_ignoreSourceTransferForAiEval
        // off. Otherwise both source inputs stay 0.
        if (this.m_transferToSource && !this.m_ignoreSourceTransferForAiEval)
        {
            // An immune source would not receive Guilt in Process, so no cost is added; null
            // resistances counts as not immune.
            if (source.resistances == null || source.resistances.GetResistanceLevel(Enchantable.k_enchantmentResistanceTypes[(int)EnchantmentType.Guilt]) != ResistanceLevel.Immune)
            {
                sourceValue = targetValue;
                attackerValue = AiEvaluationUtility.EvaluateThreatValue(source, source);
                sourceWeight = attackerValue;
                if (source.damageable != null)
                {
                    sourceWeight = (sourceWeight * source.damageable.basePercentHealth) / 100;
                }
            }
        }
        int removeEval = AiEvaluationUtility.ComputeEffectEval(this, source, target, targetValue, targetWeight);
        // When the removal score is positive, the source's score is subtracted; otherwise the two
        // are summed.
        if (removeEval > 0)
        {
            return (removeEval - AiEvaluationUtility.ComputeEffectEval(this, source, target, sourceValue, sourceWeight));
        }
        return (removeEval + AiEvaluationUtility.ComputeEffectEval(this, source, target, sourceValue, sourceWeight));
    }

    public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        if (!target.IsAlive() || target.enchantable == null || !target.enchantable.HasEnchantment(EnchantmentType.Guilt))
        {
            return;
        }
        if (this.m_transferToSource)
        {
            if (source.enchantable == null || source.enchantable.HasEnchantment(EnchantmentType.Guilt))
            {
                return;
            }
        }
        // The disenchant is queued first; the source's duration is read from target.enchantable
        // when the EnchantResult is built.
        Demon.QueueResult(new DisenchantResult(source, target, EnchantmentType.Guilt));
        if (this.m_transferToSource)
        {
            if (source.resistances == null || source.resistances.GetResistanceLevel(Enchantable.k_enchantmentResistanceTypes[(int)EnchantmentType.Guilt]) != ResistanceLevel.Immune)
            {
                Demon.QueueResult(new EnchantResult(source, source, target.enchantable.GetEnchantmentDuration(EnchantmentType.Guilt), EnchantmentType.Guilt));
            }
        }
    }

    /// <summary>
    /// When true, the removed Guilt moves onto the source instead of only being cleared.
    /// </summary>
    [SerializeField]
    protected bool m_transferToSource;
    /// <summary>
    /// When true, AI scoring skips the source-side cost, while Process still performs the transfer.
    /// </summary>
    [SerializeField]
    protected bool m_ignoreSourceTransferForAiEval;
}
