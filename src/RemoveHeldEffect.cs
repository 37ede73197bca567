/*
 * Clears the Held enchantment from a living target and scores the removal for the AI. Unlike the
 * other removals here, the gate reads the numeric heldLevel rather than HasEnchantment, so any
 * level above 0 counts. The score grows with the square of that level and doubles when the target
 * has special movement abilities.
 */
using System;

using UnityEngine;

[AddComponentMenu("Effect/Remove Held Effect")]
public class RemoveHeldEffect : Effect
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
        // A heldLevel of 0 or less means nothing to remove, so the score is 0.
        if (!target.IsAlive() || target.enchantable == null || target.enchantable.heldLevel <= 0)
        {
            return 0;
        }
        // The value is 100 times heldLevel squared: level 1 gives 100, level 2 gives 400, level 3
        // gives 900.
        int percentEvalAdjust = 100 * (target.enchantable.heldLevel * target.enchantable.heldLevel);
        if ((target.abilitySet != null) && (target.abilitySet.specialMovementAbilities > 0))
        {
            // With special movement abilities, level 2 becomes 800.
            percentEvalAdjust *= 2;
        }
        int targetThreat = AiEvaluationUtility.EvaluateThreatValue(source, target);
        // The raw threat is used as weight, with no health scaling.
        return AiEvaluationUtility.ComputeEffectEval(this, source, target, percentEvalAdjust, targetThreat);
    }

    public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        if (!target.IsAlive() || target.enchantable == null || target.enchantable.heldLevel <= 0)
        {
            return;
        }
        // Queued only when heldLevel is above 0, the same test EvaluateForAi uses to score above
        // 0.
        Demon.QueueResult(new DisenchantResult(source, target, EnchantmentType.Held));
    }
}
