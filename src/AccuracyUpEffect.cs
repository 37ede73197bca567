/*
 * Grants the AccuracyUp enchantment to a living target and rates that buff for AI decisions.
 * Process changes no stats itself: it queues an EnchantResult through Demon, and the enchantment
 * is applied together with the other queued results. EvaluateForAi starts from a fixed score of
 * 100 and lets the stacking helper adjust it. It then cuts the score for targets whose abilities
 * ignore accuracy and weights it by the target's health-scaled threat.
 */
using UnityEngine;

[AddComponentMenu("Effect/Accuracy Up Effect")]
public class AccuracyUpEffect : Effect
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
            return true;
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
            return false;
        }
    }

    public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        // Unlike the debuff, the base score is a constant 100 and not a computed accuracy amount,
        // so only stacking and the target can change it.
        int modifiedValue = 100;

        modifiedValue = AiEvaluationUtility.EvaluateEnchantmentStacking(target, EnchantmentType.AccuracyUp, m_duration, modifiedValue);

        if (target.abilitySet != null && target.abilitySet.usesAccuracy == false)
        {
            // Ability sets that don't use accuracy keep a tenth: 100 becomes 10 when nothing
            // stacks.
            modifiedValue /= 10;
        }
        
        int threatValue = AiEvaluationUtility.EvaluateThreatValue(source, target);

        if (target.damageable != null)
        {
            threatValue = threatValue * target.damageable.basePercentHealth / 100;
        }
        
        return AiEvaluationUtility.ComputeEffectEval(this, source, target, modifiedValue, threatValue);
    }

    public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        // Dead targets and targets with no enchantable component cannot hold the enchantment, so
        // nothing is queued.
        if (target.IsAlive() == false ||
            target.enchantable == null)
        {
            return;
        }

        EnchantResult enchantResult = new EnchantResult(source, target, m_duration, EnchantmentType.AccuracyUp);
        Demon.QueueResult(enchantResult);
    }

    /// <summary>
    /// This duration goes to both the stacking check and the queued EnchantResult, so AI scoring
    /// and application use the same number.
    /// </summary>
    [SerializeField]
    protected int m_duration = 100;
}
