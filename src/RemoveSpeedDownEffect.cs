using UnityEngine;

/// <summary>
/// Inject the Remove Speed Down Effect component onto a GameObject.
/// This effect removes the Speed Down disease from the target.
/// </summary>
[AddComponentMenu("Effect/Remove Speed Down Effect")]
public class RemoveSpeedDownEffect : Effect
{
    /// <summary>
    /// When set, a successful cleanse also puts Speed Down on the caster for the target's remaining
    /// duration.
    /// </summary>
    [SerializeField]
    protected bool m_transferToSource = false;

    /// <summary>
    /// When set, the AI ignores the cost of passing Speed Down to the caster, even though Process
    /// still transfers it.
    /// </summary>
    [SerializeField]
    protected bool m_ignoreSourceTransferForAiEval = false;

    #region Effect implementation
    public override bool aggro
    {
        get { return false; }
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
        get { return false; }
    }

    public override bool directlyDamaging
    {
        get { return false; }
    }

    public override bool helpful
    {
        get { return true; }
    }

    public override bool hostile
    {
        get { return false; }
    }

    public override bool movement
    {
        get { return false; }
    }

    public override bool restorative
    {
        get { return true; }
    }

    public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        // If we are transfering to our source, first check if the source currently has this enchantment.
        if (m_transferToSource)
        {
            if (source.enchantable == null || source.enchantable.HasEnchantment(EnchantmentType.SpeedDown))
                return 0;
        }

        // Cannot cleanse an effect that does not exist on the target.
        if (!target.IsAlive() || target.enchantable == null || !target.enchantable.HasEnchantment(EnchantmentType.SpeedDown))
            return 0;

        // The caster's cost uses this same prime, so both sides are weighted alike.
        int prime = 200;

        int adjustedEval = AiEvaluationUtility.EvaluateThreatValue(source, target);
        int targetEval = adjustedEval;

        if (target.damageable != null)
            targetEval = targetEval * target.damageable.basePercentHealth / 100;

        int sourceEval = 0;
        int adjustedEval1 = 0;
        int targetEval1 = 0;
        if (m_transferToSource && !m_ignoreSourceTransferForAiEval)
        {
            if (source.resistances == null || source.resistances.GetResistanceLevel(Enchantable.k_enchantmentResistanceTypes[(int)EnchantmentType.SpeedDown]) != ResistanceLevel.Immune)
            {
                sourceEval = prime;
                adjustedEval1 = AiEvaluationUtility.EvaluateThreatValue(source, source);
                targetEval1 = adjustedEval1;
                // The caster's threat is scaled by the caster's own health percent, just as the
                // target's is.
                if (source.damageable != null)
                    targetEval1 = targetEval1 * source.damageable.basePercentHealth / 100;
            }
        }

        int const_1 = AiEvaluationUtility.ComputeEffectEval(this, source, target, prime, targetEval);
        // Moves the score toward zero by the caster's cost, whichever sign the score has.
        if (const_1 > 0)
            return const_1 - AiEvaluationUtility.ComputeEffectEval(this, source, target, sourceEval, targetEval1);
        else
            return const_1 + AiEvaluationUtility.ComputeEffectEval(this, source, target, sourceEval, targetEval1);
    }

    public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        // Cannot cleanse an effect that does not exist on the target.
        if (!target.IsAlive() || target.enchantable == null || !target.enchantable.HasEnchantment(EnchantmentType.SpeedDown))
            return;

        // If we are transfering to our source, first check if the source currently has this enchantment.
        if (m_transferToSource)
        {
            // A failed transfer check also stops the cleanse.
            if (source.enchantable == null || source.enchantable.HasEnchantment(EnchantmentType.SpeedDown))
                return;
        }

        Demon.QueueResult(new DisenchantResult(source, target, EnchantmentType.SpeedDown));

        // If we are transfering to our source add the speed down to the source.
        if (m_transferToSource)
        {
            if (source.resistances == null || source.resistances.GetResistanceLevel(Enchantable.k_enchantmentResistanceTypes[(int)EnchantmentType.SpeedDown]) != ResistanceLevel.Immune)
                Demon.QueueResult(new EnchantResult(source, source, target.enchantable.GetEnchantmentDuration(EnchantmentType.SpeedDown), EnchantmentType.SpeedDown));
        }
    }
    #endregion
}
