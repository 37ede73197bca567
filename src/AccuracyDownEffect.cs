/*
 * Defines a hostile debuff that puts the AccuracyDown enchantment on a target and scores it for AI
 * decisions. The property overrides mark it as debuffing and hostile and nothing else. The class
 * has no Process override, so applying the enchantment is inherited from ApplyEnchantmentEffect.
 * EvaluateForAi starts from the accuracy value and adjusts it for enchantments already stacked on
 * the target and for targets that do not rely on accuracy. It then weights the result by the
 * target's health-scaled threat.
 */
using UnityEngine;

[AddComponentMenu("Effect/Accuracy Down Effect")]
public class AccuracyDownEffect : ApplyEnchantmentEffect
{
    public override int duration
    {
        get
        {
            return m_duration;
        }
    }

    public override EnchantmentType enchantmentType
    {
        get
        {
            return EnchantmentType.AccuracyDown;
        }
    }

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
            return true;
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
            return false;
        }
    }

    public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        int totalValue = GetAccuracyValue(source, sourceAbility, target, targetPosition, attenuation, parameter);
        int modifiedValue = (totalValue * 100 / 100);

        // Adjusts the score for any AccuracyDown already on the target, using this effect's
        // duration.
        modifiedValue = AiEvaluationUtility.EvaluateEnchantmentStacking(target, enchantmentType, duration, modifiedValue);

        if (target.abilitySet != null && target.abilitySet.usesAccuracy == false)
        {
            // Targets whose ability set does not use accuracy keep only a tenth of the score,
            // rounded down, so 47 becomes 4.
            modifiedValue /= 10;
        }

        int threatValue = AiEvaluationUtility.EvaluateThreatValue(source, target);

        if (target.damageable != null)
        {
            // Threat is scaled by the target's base health percentage: a threat of 80 at 50%
            // becomes 40, so weakened targets rank lower.
            threatValue = threatValue * target.damageable.basePercentHealth / 100;
        }
        
        return AiEvaluationUtility.ComputeEffectEval(this, source, target, modifiedValue, threatValue);
    }

    /// <summary>
    /// The duration override returns this value, so it feeds both the stacking check and whatever
    /// reads duration; it defaults to 100.
    /// </summary>
    [SerializeField]
    protected int m_duration = 100;
}
