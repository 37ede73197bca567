/*
 * Clears the Charm enchantment from a living target and scores the removal for the AI with a fixed
 * value of 500. The weight is threat scaled by base health percent. Using it on oneself scores
 * strongly negative, and a Summoner target earns a large bonus on non-negative scores. Process
 * queues a single DisenchantResult after the same gate that EvaluateForAi checks first.
 */
using System;

using UnityEngine;

[AddComponentMenu("Effect/Remove Charm Effect")]
public class RemoveCharmEffect : Effect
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
        if (!target.IsAlive() || target.enchantable == null || !target.enchantable.HasEnchantment(EnchantmentType.Charm))
        {
            return 0;
        }
        int powerLimitEvalAdjust = 0;
        // A fixed value of 500, higher than the 400 used by Harden removal and the 150 to 300
        // range of Blind removal.
        int percentEvalAdjust = 500;
        int targetThreat = AiEvaluationUtility.EvaluateThreatValue(source, target);
        int targetWeight = targetThreat;
        if (target.damageable != null)
        {
            targetWeight = (targetWeight * target.damageable.basePercentHealth) / 100;
        }
        // Self-targeting returns -10000 before any eval is computed, so the Summoner bonus below
        // never applies to the source itself.
        if (source == target)
        {
            return -10000;
        }
        if (target is Summoner)
        {
            // Added only when removeEval is zero or positive; a negative eval is returned
            // unchanged.
            powerLimitEvalAdjust = 10000000;
        }
        int removeEval = AiEvaluationUtility.ComputeEffectEval(this, source, target, percentEvalAdjust, targetWeight);
        if (removeEval < 0)
        {
            return removeEval;
        }
        return (removeEval + powerLimitEvalAdjust);
    }

    public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        if (!target.IsAlive() || target.enchantable == null || !target.enchantable.HasEnchantment(EnchantmentType.Charm))
        {
            return;
        }
        // Queued only after the target is confirmed alive, enchantable and charmed.
        Demon.QueueResult(new DisenchantResult(source, target, EnchantmentType.Charm));
    }
}
