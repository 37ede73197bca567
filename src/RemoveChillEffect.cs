/*
 * Clears the Chill enchantment from a living target by queuing a DisenchantResult with Demon, and
 * scores the removal for the AI. Both methods first check that the target is alive, enchantable
 * and chilled, and otherwise score 0 or do nothing. The score uses a fixed low value of 20 against
 * the target's raw threat.
 */
using System;

using UnityEngine;

[AddComponentMenu("Effect/Remove Chill Effect")]
public class RemoveChillEffect : Effect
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
        if (!target.IsAlive() || target.enchantable == null || !target.enchantable.HasEnchantment(EnchantmentType.Chill))
        {
            return 0;
        }
        // Value 20 paired with the unscaled threat, with no health, self-target or Summoner
        // adjustments. Chill removal is therefore weighted well below the other removals here.
        int percentEvalAdjust = 20;
        int targetThreat = AiEvaluationUtility.EvaluateThreatValue(source, target);
        return AiEvaluationUtility.ComputeEffectEval(this, source, target, percentEvalAdjust, targetThreat);
    }

    public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        // Guard mirrors EvaluateForAi, so any target that scores 0 for being dead or unchilled is
        // skipped here.
        if (!target.IsAlive() || target.enchantable == null || !target.enchantable.HasEnchantment(EnchantmentType.Chill))
        {
            return;
        }
        Demon.QueueResult(new DisenchantResult(source, target, EnchantmentType.Chill));
    }
}
