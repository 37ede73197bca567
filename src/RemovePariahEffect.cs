using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Inject the Remove Pariah Effect component onto a GameObject.
/// This effect removes the Pariah disease from the target.
/// </summary>
[AddComponentMenu("Effect/Remove Pariah Effect")]
public class RemovePariahEffect : Effect
{
    /// <summary>
    /// When set, a successful cleanse also puts Pariah on the caster for the target's remaining
    /// duration.
    /// </summary>
    [SerializeField]
    protected bool m_transferToSource = false;

    /// <summary>
    /// When set, the AI scores the cleanse as if nothing passes to the caster, even though Process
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
            // A caster that cannot hold enchantments, or already has Pariah, makes the transfer
            // impossible, so the action scores zero.
            if (source.enchantable == null || source.enchantable.HasEnchantment(EnchantmentType.Pariah))
                return 0;
        }

        // Cannot cleanse an effect that does not exist on the target.
        if (!target.IsAlive() || target.enchantable == null || !target.enchantable.HasEnchantment(EnchantmentType.Pariah))
            return 0;

        // Removing Pariah should be considered when it's a *MUCH* better option then sending allies in.
        int prime = 25;

        // More Ai should consider this as a preferred way to remove Pariah but only in specific situations.
        int numAllies = 0;
        // Counts every visible unit friendly to the target, the target itself included, as seen by
        // the caster.
        LinkedList<Character> visibleCharacters = source.sightTracker.GetAllVisibleCharacters();
        foreach (Character visibleChar in visibleCharacters)
        {
            if (target.GetReaction(visibleChar) == Reaction.Friendly)
                numAllies++;
        }
        // Drops one from the count, presumably the target itself, then caps it at 8, so prime
        // ranges up to 200. With no friendly units visible, prime is -25.
        numAllies--;
        if (numAllies > 8) numAllies = 8;

        // Example: 4 friendly units gives 3 after the decrement, so prime is 25 * 3 = 75.
        prime = prime * numAllies;

        int adjustedEval = AiEvaluationUtility.EvaluateThreatValue(source, target);
        int targetEval = adjustedEval;
        // Scales threat by health percent. Threat 400 at 60% health gives 240.
        if (target.damageable != null)
            targetEval = targetEval * target.damageable.basePercentHealth / 100;

        int sourceEval = 0;
        int adjustedEval1 = 0;
        int targetEval1 = 0;
        if (m_transferToSource && !m_ignoreSourceTransferForAiEval)
        {
            // An immune caster takes nothing, so the source-side terms stay zero and subtract
            // nothing.
            if (source.resistances == null || source.resistances.GetResistanceLevel(Enchantable.k_enchantmentResistanceTypes[(int)EnchantmentType.Pariah]) != ResistanceLevel.Immune)
            {
                sourceEval = prime;
                adjustedEval1 = AiEvaluationUtility.EvaluateThreatValue(source, source);
                targetEval1 = adjustedEval1;
                if (source.damageable != null)
                    targetEval1 = targetEval1 * source.damageable.basePercentHealth / 100;
            }
        }

        int const_1 = AiEvaluationUtility.ComputeEffectEval(this, source, target, prime, targetEval);
        // Moves the score toward zero by the cost of burdening the caster. A positive score
        // shrinks, and a non-positive score has the cost added.
        if (const_1 > 0)
            return const_1 - AiEvaluationUtility.ComputeEffectEval(this, source, target, sourceEval, targetEval1);
        else
            return const_1 + AiEvaluationUtility.ComputeEffectEval(this, source, target, sourceEval, targetEval1);
    }

    public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        // Cannot cleanse an effect that does not exist on the target.
        if (!target.IsAlive() || target.enchantable == null || !target.enchantable.HasEnchantment(EnchantmentType.Pariah))
            return;

        // If we are transfering to our source, first check if the source currently has this enchantment.
        if (m_transferToSource)
        {
            // Both guards run before anything is queued, so a blocked transfer also leaves the
            // target uncleansed.
            if (source.enchantable == null || source.enchantable.HasEnchantment(EnchantmentType.Pariah))
                return;
        }

        // The duration is read from the target when the enchant result is built, after the
        // disenchant is queued. This relies on queued results not yet having been applied.
        Demon.QueueResult(new DisenchantResult(source, target, EnchantmentType.Pariah));

        // If we are transfering to our source add the pariah to the source.
        if (m_transferToSource)
        {
            if (source.resistances == null || source.resistances.GetResistanceLevel(Enchantable.k_enchantmentResistanceTypes[(int)EnchantmentType.Pariah]) != ResistanceLevel.Immune)
                Demon.QueueResult(new EnchantResult(source, source, target.enchantable.GetEnchantmentDuration(EnchantmentType.Pariah), EnchantmentType.Pariah));
        }
    }
    #endregion
}
