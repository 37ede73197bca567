/// <summary>
/// Applies the Harden enchantment, which stone targets refuse in both AI scoring and processing.
/// The score doubles accuracy before stacking and scales threat by the target's base health
/// percent. Process reports a resist for stone targets and otherwise defers to the base enchantment
/// logic.
/// </summary>
[UnityEngine.AddComponentMenu("Effect/Harden Effect")]
public class HardenEffect : ApplyEnchantmentEffect {
    [UnityEngine.SerializeField]
    protected int m_duration = 15;

    public override int duration {
        get {
            return m_duration;
        }
    }

    public override EnchantmentType enchantmentType {
        get {
            return EnchantmentType.Harden;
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
        if (target.enchantable != null && target.enchantable.HasEnchantment(EnchantmentType.Stone))
        {
            return 0;
        }
        int theAccuracyValueResult = GetAccuracyValue(source, sourceAbility, target, targetPosition, attenuation, parameter);
        // Doubles the accuracy value before the stacking adjustment.
        theAccuracyValueResult = theAccuracyValueResult * 200 / 100;
        theAccuracyValueResult = AiEvaluationUtility.EvaluateEnchantmentStacking(target, enchantmentType, duration, theAccuracyValueResult);
        int theThreatValueResult = AiEvaluationUtility.EvaluateThreatValue(source, target);
        if (target.damageable != null)
        {
            // Scales threat by base health percent: a target at 50% halves it.
            theThreatValueResult = theThreatValueResult * target.damageable.basePercentHealth / 100;
        }
        return AiEvaluationUtility.ComputeEffectEval(this, source, target, theAccuracyValueResult, theThreatValueResult);
    }

    public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter) {
        // Marks the resolution failed first, so the stone path returns with it still failed.
        m_lastResolution = EffectResolution.Failed;
        if (target.enchantable != null && target.enchantable.HasEnchantment(EnchantmentType.Stone))
        {
            // Queues a resist instead of applying the enchantment to a stoned target.
            Demon.QueueResult(new ResistResult(source, target));
            return;
        }
        base.Process(source, sourceAbility, target, targetPosition, attenuation, parameter);
    }
}
