using UnityEngine;

/// <summary>
/// Inject the Remove Shock Effect component onto a GameObject.
/// This effect removes the Shock enchantment from the target.
/// </summary>
[AddComponentMenu("Effect/Remove Shock Effect")]
public class RemoveShockEffect : Effect
{
    /// <summary>
    /// When set, a successful cleanse also puts Shock on the caster for the target's remaining
    /// duration.
    /// </summary>
    [SerializeField]
    protected bool m_transferToSource = false;

    /// <summary>
    /// When set, the AI ignores the cost of passing Shock to the caster, even though Process still
    /// transfers it.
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
            if (source.enchantable == null || source.enchantable.HasEnchantment(EnchantmentType.Shock))
                return 0;
        }

        // Cannot cleanse an effect that does not exist on the target.
        if (!target.IsAlive() || target.enchantable == null || !target.enchantable.HasEnchantment(EnchantmentType.Shock))
            return 0;

        int prime = 100;
        // Scales the base score by the target's energy out of 1000, using integer steps. Energy
        // 750 gives 100 * 75 / 100 = 75, and energy under 10 gives 0.
        if (target.actor != null)
            prime = prime * (target.actor.energy * 100 / 1000) / 100;

        int adjustedEval = AiEvaluationUtility.EvaluateThreatValue(source, target);
        int targetEval = adjustedEval;

        int sourceEval = 0;
        int adjustedEval1 = 0;
        int targetEval1 = 0;
        if (m_transferToSource && !m_ignoreSourceTransferForAiEval)
        {
            if (source.resistances == null || source.resistances.GetResistanceLevel(Enchantable.k_enchantmentResistanceTypes[(int)EnchantmentType.Shock]) != ResistanceLevel.Immune)
            {
                // This cost is a fixed 100 and does not scale with the caster's energy.
                sourceEval = 100;
                adjustedEval1 = AiEvaluationUtility.EvaluateThreatValue(source, source);
                targetEval1 = adjustedEval1;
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
        if (!target.IsAlive() || target.enchantable == null || !target.enchantable.HasEnchantment(EnchantmentType.Shock))
            return;

        // If we are transfering to our source, first check if the source currently has this enchantment.
        if (m_transferToSource)
        {
            // A failed transfer check also stops the cleanse.
            if (source.enchantable == null || source.enchantable.HasEnchantment(EnchantmentType.Shock))
                return;
        }

        Demon.QueueResult(new DisenchantResult(source, target, EnchantmentType.Shock));

        // If we are transfering to our source add the shock to the source.
        if (m_transferToSource)
        {
            if (source.resistances == null || source.resistances.GetResistanceLevel(Enchantable.k_enchantmentResistanceTypes[(int)EnchantmentType.Shock]) != ResistanceLevel.Immune)
                Demon.QueueResult(new EnchantResult(source, source, target.enchantable.GetEnchantmentDuration(EnchantmentType.Shock), EnchantmentType.Shock));
        }
    }
    #endregion
}
