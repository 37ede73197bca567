/*
 * Clears the Blind enchantment from a living target and scores the removal for the AI. The score
 * grows with the share of the target's active abilities that are ranged, is scaled by threat and
 * base health percent, and gets special handling when the target is a Summoner or is the source
 * itself. Process and EvaluateForAi use the same gate, so a target that is dead, not enchantable
 * or not blinded scores 0 and is left untouched.
 */
using System;

using UnityEngine;

[AddComponentMenu("Effect/Remove Blind Effect")]
public class RemoveBlindEffect : Effect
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
        if (!target.IsAlive() || target.enchantable == null || !target.enchantable.HasEnchantment(EnchantmentType.Blind))
        {
            return 0;
        }
        // Stays 0 unless the target is a Summoner, in which case a large fixed bonus is added to
        // any non-negative score.
        int powerLimitEvalAdjust = 0;
        int blindValue = 150;
        if (target.abilitySet != null)
        {
            int count = target.abilitySet.GetAllActiveAbilities().Count;
            // Adds up to 150 in proportion to the share of ranged abilities, so 2 ranged out of 4
            // gives 150 + 75 = 225; a set with no active abilities adds nothing.
            if (count > 0)
            {
                blindValue += (target.abilitySet.rangedActiveAbilityCount * 150) / count;
            }
        }
        // This always equals blindValue, so two ranged abilities out of four pass 225.
        int percentEvalAdjust = (100 * blindValue) / 100;
        int targetThreat = AiEvaluationUtility.EvaluateThreatValue(source, target);
        int targetWeight = targetThreat;
        if (target.damageable != null)
        {
            // Base health percent scales the weight down: threat 60 at 50 percent becomes 30.
            targetWeight = (targetWeight * target.damageable.basePercentHealth) / 100;
        }
        // The Summoner test comes first, so a Summoner that is also the source gets the bonus but
        // not the doubled weight.
        if (target is Summoner)
        {
            powerLimitEvalAdjust = 6666666;
        }
        else if (source == target)
        {
            // Clearing Blind from oneself doubles the weight, e.g. 30 becomes 60.
            targetWeight *= 2;
        }
        int removeEval = AiEvaluationUtility.ComputeEffectEval(this, source, target, percentEvalAdjust, targetWeight);
        // A negative score is returned without the Summoner bonus, so the bonus only raises scores
        // that are already zero or positive.
        if (removeEval < 0)
        {
            return removeEval;
        }
        return (removeEval + powerLimitEvalAdjust);
    }

    public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        if (!target.IsAlive() || target.enchantable == null || !target.enchantable.HasEnchantment(EnchantmentType.Blind))
        {
            return;
        }
        // Only the Blind enchantment is removed; nothing is transferred to the source.
        Demon.QueueResult(new DisenchantResult(source, target, EnchantmentType.Blind));
    }

    [SerializeField]
    protected bool m_ignoreSourceTransferForAiEval;
}
