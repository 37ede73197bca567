/// <summary>
/// Applies the Infection enchantment through the base class, with an AI score that adds 50% to
/// accuracy and doubles it against Regen targets. The score then adjusts for stacking and averages
/// the target's threat and healing values, raising that average for very healthy targets branded
/// with a PerfectHealthCondition.
/// </summary>
[UnityEngine.AddComponentMenu("Effect/Infection Effect")]
public class InfectionEffect : ApplyEnchantmentEffect {
    [UnityEngine.SerializeField]
    protected int m_duration = 50;

    public override int duration {
        get {
            return m_duration;
        }
    }

    public override EnchantmentType enchantmentType {
        get {
            return EnchantmentType.Infection;
        }
    }

    public override bool aggro {
        get {
            return true;
        }
    }

    public override bool buffing {
        get {
            return false;
        }
    }

    public override bool damaging {
        get {
            return false;
        }
    }

    public override bool debuffing {
        get {
            return true;
        }
    }

    public override bool directlyDamaging {
        get {
            return false;
        }
    }

    public override bool helpful {
        get {
            return false;
        }
    }

    public override bool hostile {
        get {
            return true;
        }
    }

    public override bool movement {
        get {
            return false;
        }
    }

    public override bool restorative {
        get {
            return false;
        }
    }

    public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter) {
        int theAccuracyValueResult = GetAccuracyValue(source, sourceAbility, target, targetPosition, attenuation, parameter);
        // Adds 50%: 60 becomes 90.
        theAccuracyValueResult = theAccuracyValueResult * 150 / 100;
        if (target.enchantable != null && target.enchantable.HasEnchantment(EnchantmentType.Regen))
        {
            // Regen targets are worth twice as much.
            theAccuracyValueResult *= 2;
        }
        theAccuracyValueResult = AiEvaluationUtility.EvaluateEnchantmentStacking(target, enchantmentType, duration, theAccuracyValueResult);
        int enemyHealth = AiEvaluationUtility.EvaluateThreatValue(source, target);
        int enemyHealing = AiEvaluationUtility.EvaluateHealingValue(target);
        // Averages threat and healing value equally.
        int healthAverage = (enemyHealth + enemyHealing) / 2;
        if (target.damageable.percentHealth > 67 && target.brandable != null && target.brandable.BrandHasConditionOfType<PerfectHealthCondition>())
        {
            // Targets above 67% with a PerfectHealthCondition brand score 4/3 higher.
            healthAverage = healthAverage * 4 / 3;
        }
        return AiEvaluationUtility.ComputeEffectEval(this, source, target, theAccuracyValueResult, healthAverage);
    }
}
