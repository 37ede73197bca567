/// <summary>
/// Applies the Hex enchantment through the base class, scoring higher when the target has more
/// hexable abilities. The accuracy skew runs from 150 to 350 percent, is adjusted for stacking, and
/// threat is scaled by base health percent.
/// </summary>
[UnityEngine.AddComponentMenu("Effect/Hex Effect")]
public class HexEffect : ApplyEnchantmentEffect {
    [UnityEngine.SerializeField]
    protected int m_duration = 30;

    public override int duration {
        get {
            return m_duration;
        }
    }

    public override EnchantmentType enchantmentType {
        get {
            return EnchantmentType.Hex;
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
        // The skew starts at 150, gains 50 if anything is hexable, and gains up to 150 more by
        // hexable share. Example: 2 hexable of 4 gives 150 + 50 + 75 = 275.
        int skewFactor = 150;
        if (target.abilitySet != null && target.abilitySet.hexableAbilities > 0)
        {
            skewFactor += 50;
            int totalAbilities = target.abilitySet.hexableAbilities + target.abilitySet.nonHexableAbilities;
            skewFactor += target.abilitySet.hexableAbilities * 150 / totalAbilities;
        }
        // Works out to skewFactor itself, so an accuracy of 100 with skew 275 becomes 275.
        int theAccuracyValueMultiplier = 100 * skewFactor / 100;
        theAccuracyValueResult = theAccuracyValueResult * theAccuracyValueMultiplier / 100;
        theAccuracyValueResult = AiEvaluationUtility.EvaluateEnchantmentStacking(target, enchantmentType, duration, theAccuracyValueResult);
        int theThreatValueResult = AiEvaluationUtility.EvaluateThreatValue(source, target);
        if (target.damageable != null)
        {
            // Scales threat by base health percent.
            theThreatValueResult = theThreatValueResult * target.damageable.basePercentHealth / 100;
        }
        return AiEvaluationUtility.ComputeEffectEval(this, source, target, theAccuracyValueResult, theThreatValueResult);
    }
}
