/// <summary>
/// Applies the Held enchantment through the base class, with an AI score that favors mobile targets
/// and fades with repeat use. Accuracy doubles for targets with special movement abilities, is
/// adjusted for stacking, and then shrinks by a third for each existing held level. Threat is
/// scaled by the target's base health percent.
/// </summary>
[UnityEngine.AddComponentMenu("Effect/Held Effect")]
public class HeldEffect : ApplyEnchantmentEffect {
    [UnityEngine.SerializeField]
    protected int m_duration = 30;

    public override int duration {
        get {
            return m_duration;
        }
    }

    public override EnchantmentType enchantmentType {
        get {
            return EnchantmentType.Held;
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
        // Multiplying by 100 / 100 leaves the value unchanged.
        theAccuracyValueResult = theAccuracyValueResult * 100 / 100;
        if (target.abilitySet != null && target.abilitySet.specialMovementAbilities > 0)
        {
            // Targets with any special movement ability are worth twice as much.
            theAccuracyValueResult *= 2;
        }
        theAccuracyValueResult = AiEvaluationUtility.EvaluateEnchantmentStacking(target, enchantmentType, duration, theAccuracyValueResult);
        // Each existing held level keeps 66%: with two levels, 300 becomes 198 and then 130.
        for (int i = 0; i < target.enchantable.heldLevel; i++)
        {
            theAccuracyValueResult = theAccuracyValueResult * 66 / 100;
        }
        int theThreatValueResult = AiEvaluationUtility.EvaluateThreatValue(source, target);
        if (target.damageable != null)
        {
            // Scales threat by base health percent.
            theThreatValueResult = theThreatValueResult * target.damageable.basePercentHealth / 100;
        }
        return AiEvaluationUtility.ComputeEffectEval(this, source, target, theAccuracyValueResult, theThreatValueResult);
    }
}
