using System;

using UnityEngine;

/// <summary>
/// Strips Guilt from a living target; with m_transferToSource set, the caster takes it over for the
/// target's remaining duration.
/// </summary>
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

    public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        // Scored 0 when the caster cannot take Guilt or already has it, matching Process.
        if (this.m_transferToSource)
        {
            if (source.enchantable == (UnityEngine.Object)null || source.enchantable.HasEnchantment(EnchantmentType.Guilt))
            {
                return 0;
            }
        }
        if (!target.IsAlive() || target.enchantable == (UnityEngine.Object)null || !target.enchantable.HasEnchantment(EnchantmentType.Guilt))
        {
            return 0;
        }
        // Base weight of 100, with no reduction for the target's abilities, unlike the accuracy,
        // defense and evasion variants.
        int num = 100;
        int num2 = AiEvaluationUtility.EvaluateThreatValue(source, target);
        int num3 = num2;
        if (target.damageable != (UnityEngine.Object)null)
        {
            num3 = (num3 * target.damageable.basePercentHealth) / 100;
        }
        int num4 = 0;
        int attackerValue = 0;
        int num6 = 0;
        // The caster's own loss counts only when it is not Immune and
        // m_ignoreSourceTransferForAiEval is clear.
        if (this.m_transferToSource && !this.m_ignoreSourceTransferForAiEval)
        {
            if (source.resistances == (UnityEngine.Object)null || source.resistances.GetResistanceLevel(Enchantable.k_enchantmentResistanceTypes[0x10]) != ResistanceLevel.Immune)
            {
                num4 = num;
                attackerValue = AiEvaluationUtility.EvaluateThreatValue(source, source);
                num6 = attackerValue;
                if (source.damageable != (UnityEngine.Object)null)
                {
                    num6 = (num6 * source.damageable.basePercentHealth) / 100;
                }
            }
        }
        int num7 = AiEvaluationUtility.ComputeEffectEval(this, source, target, num, num3);
        // The caster's penalty always lowers the result: it is subtracted from a positive gain and
        // added to a non-positive one.
        if (num7 > 0)
        {
            return (num7 - AiEvaluationUtility.ComputeEffectEval(this, source, target, num4, num6));
        }
        return (num7 + AiEvaluationUtility.ComputeEffectEval(this, source, target, num4, num6));
    }

    public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        if (!target.IsAlive() || target.enchantable == (UnityEngine.Object)null || !target.enchantable.HasEnchantment(EnchantmentType.Guilt))
        {
            return;
        }
        // If the transfer cannot take place, the target keeps Guilt too.
        if (this.m_transferToSource)
        {
            if (source.enchantable == (UnityEngine.Object)null || source.enchantable.HasEnchantment(EnchantmentType.Guilt))
            {
                return;
            }
        }
        Demon.QueueResult(new DisenchantResult(source, target, EnchantmentType.Guilt));
        if (this.m_transferToSource)
        {
            if (source.resistances == (UnityEngine.Object)null || source.resistances.GetResistanceLevel(Enchantable.k_enchantmentResistanceTypes[0x10]) != ResistanceLevel.Immune)
            {
                // The duration is read after the disenchant is queued, which relies on queued
                // results running later.
                Demon.QueueResult(new EnchantResult(source, source, target.enchantable.GetEnchantmentDuration(EnchantmentType.Guilt), EnchantmentType.Guilt));
            }
        }
    }

    [SerializeField]
    protected bool m_transferToSource;
    [SerializeField]
    protected bool m_ignoreSourceTransferForAiEval;
}
