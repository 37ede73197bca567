/*
 * Clears the Agony enchantment from a living target by queuing a DisenchantResult with Demon, and
 * gives the AI a score for doing so. Process leaves dead targets, targets without enchantable, and
 * targets lacking Agony untouched. EvaluateForAi scores from the target's threat alone, using a
 * fixed value of 33, whatever the target's current state. The flags mark the effect hostile and
 * restorative.
 */
using System;

using UnityEngine;

[AddComponentMenu("Effect/Remove Agony Effect")]
public class RemoveAgonyEffect : Effect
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
            return false;
        }
    }

    public override bool hostile
    {
        get
        {
            return true;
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
    /// The score is ComputeEffectEval with value 33 and the target's raw threat. No health scaling,
    /// gating or Summoner adjustment is applied, unlike most other removal effects here.
    /// </summary>
    public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        int agonyValue = 33;
        int targetThreat = AiEvaluationUtility.EvaluateThreatValue(source, target);
        return AiEvaluationUtility.ComputeEffectEval(this, source, target, agonyValue, targetThreat);
    }

    public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        if (!target.IsAlive() || target.enchantable == null || !target.enchantable.HasEnchantment(EnchantmentType.Agony))
        {
            return;
        }
        // Only the disenchant is queued; Agony moves to no other entity.
        Demon.QueueResult(new DisenchantResult(source, target, EnchantmentType.Agony));
    }
}
