/*
 * Removes the DefenseDown enchantment from a living target and scores that removal for the AI.
 * When m_transferToSource is set, the enchantment is moved onto the source with the target's
 * remaining duration. Process and EvaluateForAi share the same gates: the target must carry the
 * debuff, and in transfer mode the source must be enchantable and not already have it. The AI
 * score balances the gain on the target against the cost to the source. Both values drop tenfold
 * for an entity that is a full pacifist at full health whose last ability was not damaging.
 */
using System;

using UnityEngine;

[AddComponentMenu("Effect/Remove Defense Down Effect")]
public class RemoveDefenseDownEffect : Effect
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
    /// Returns 0 whenever Process would do nothing. Otherwise the target side uses value 50 with
    /// threat scaled by base health percent, and the source side reuses 50 with the source's own
    /// threat. Both are fed to ComputeEffectEval and combined.
    /// </summary>
    public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        if (this.m_transferToSource)
        {
            // In transfer mode, a source that cannot be enchanted or already has DefenseDown
            // blocks the move, so it scores 0.
            if (source.enchantable == null || source.enchantable.HasEnchantment(EnchantmentType.DefenseDown))
            {
                return 0;
            }
        }
        if (!target.IsAlive() || target.enchantable == null || !target.enchantable.HasEnchantment(EnchantmentType.DefenseDown))
        {
            return 0;
        }
        int targetValue = 50;
        int targetThreat = AiEvaluationUtility.EvaluateThreatValue(source, target);
        int targetWeight = targetThreat;
        if (target.damageable != null)
        {
            // Integer scaling, rounding down: threat 90 at 40 percent gives weight 36.
            targetWeight = (targetWeight * target.damageable.basePercentHealth) / 100;
        }
        int sourceValue = 0;
        int attackerValue = 0;
        int sourceWeight = 0;
        // The source cost is counted only when transferring with m_ignoreSourceTransferForAiEval
        // off. Otherwise sourceValue and sourceWeight stay 0.
        if (this.m_transferToSource && !this.m_ignoreSourceTransferForAiEval)
        {
            // An immune source would not receive the debuff in Process, so no cost is added; null
            // resistances counts as not immune.
            if (source.resistances == null || source.resistances.GetResistanceLevel(Enchantable.k_enchantmentResistanceTypes[(int)EnchantmentType.DefenseDown]) != ResistanceLevel.Immune)
            {
                sourceValue = targetValue;
                attackerValue = AiEvaluationUtility.EvaluateThreatValue(source, source);
                sourceWeight = attackerValue;
                if (source.damageable != null)
                {
                    sourceWeight = (sourceWeight * source.damageable.basePercentHealth) / 100;
                }
                // lastUsedAbility needs no null check: before a first ability it is the basic pass.
                if (((source.abilitySet != null) && source.abilitySet.isFullPacifist) && ((source.damageable != null) && source.damageable.fullHealth) && (!source.abilitySet.lastUsedAbility.damaging))
                {
                    sourceValue /= 10;
                }
            }
        }
        // All three must hold for the target too: full pacifist ability set, full health, and a
        // non-damaging last ability. Then 50 becomes 5.
        if (((target.abilitySet != null) && target.abilitySet.isFullPacifist) && ((target.damageable != null) && target.damageable.fullHealth) && (!target.abilitySet.lastUsedAbility.damaging))
        {
            targetValue /= 10;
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
        if (!target.IsAlive() || target.enchantable == null || !target.enchantable.HasEnchantment(EnchantmentType.DefenseDown))
        {
            return;
        }
        if (this.m_transferToSource)
        {
            if (source.enchantable == null || source.enchantable.HasEnchantment(EnchantmentType.DefenseDown))
            {
                return;
            }
        }
        // The disenchant is queued first; the source's duration is read from target.enchantable
        // when the EnchantResult is built.
        Demon.QueueResult(new DisenchantResult(source, target, EnchantmentType.DefenseDown));
        if (this.m_transferToSource)
        {
            // An immune source still has the target cleansed, but gets no EnchantResult.
            if (source.resistances == null || source.resistances.GetResistanceLevel(Enchantable.k_enchantmentResistanceTypes[(int)EnchantmentType.DefenseDown]) != ResistanceLevel.Immune)
            {
                Demon.QueueResult(new EnchantResult(source, source, target.enchantable.GetEnchantmentDuration(EnchantmentType.DefenseDown), EnchantmentType.DefenseDown));
            }
        }
    }

    /// <summary>
    /// When true, the removed DefenseDown moves onto the source instead of only being cleared.
    /// </summary>
    [SerializeField]
    protected bool m_transferToSource;
    /// <summary>
    /// When true, AI scoring skips the source-side cost, while Process still performs the transfer.
    /// </summary>
    [SerializeField]
    protected bool m_ignoreSourceTransferForAiEval;
}
