/*
 * Clears the Harden enchantment from a living target and scores the removal for the AI. The score
 * uses a fixed value of 400 against threat scaled by base health percent. The weight is doubled
 * when the source targets itself, and a large fixed bonus is added for a Summoner target when the
 * score is not negative. Process queues one DisenchantResult after the same gate that
 * EvaluateForAi checks.
 */
using System;

using UnityEngine;

[AddComponentMenu("Effect/Remove Harden Effect")]
public class RemoveHardenEffect : Effect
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
        if (!target.IsAlive() || target.enchantable == null || !target.enchantable.HasEnchantment(EnchantmentType.Harden))
        {
            return 0;
        }
        int powerLimitEvalAdjust = 0;
        // A fixed value of 400, between the 150 to 300 range of Blind removal and the 500 of Charm
        // removal.
        int percentEvalAdjust = 400;
        int targetThreat = AiEvaluationUtility.EvaluateThreatValue(source, target);
        int targetWeight = targetThreat;
        if (target.damageable != null)
        {
            targetWeight = (targetWeight * target.damageable.basePercentHealth) / 100;
        }
        // The Summoner test comes first, so a Summoner that is also the source gets the bonus but
        // not the doubled weight.
        if (target is Summoner)
        {
            powerLimitEvalAdjust = 10000000;
        }
        else if (source == target)
        {
            // Clearing Harden from oneself doubles the weight, e.g. 45 becomes 90.
            targetWeight *= 2;
        }
        int removeEval = AiEvaluationUtility.ComputeEffectEval(this, source, target, percentEvalAdjust, targetWeight);
        // A negative score is returned without the Summoner bonus, so the bonus only raises scores
        // that are zero or positive.
        if (removeEval < 0)
        {
            return removeEval;
        }
        return (removeEval + powerLimitEvalAdjust);
    }

    public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        if (!target.IsAlive() || target.enchantable == null || !target.enchantable.HasEnchantment(EnchantmentType.Harden))
        {
            return;
        }
        Demon.QueueResult(new DisenchantResult(source, target, EnchantmentType.Harden));
    }
}
