/// <summary>
/// Applies the Ignite enchantment, where the source's Firestarter passive adds half the base
/// accuracy and its GreekFire passive adds 30 turns of duration. The accuracy bonus enters AI
/// scoring through the _GetAccuracyValue override, while Process does its own hit roll instead of
/// calling the base, so that it can apply both passives. Scoring divides accuracy by three, rewards
/// Regen targets heavily, and weighs threat with healing value.
/// </summary>
[UnityEngine.AddComponentMenu("Effect/Ignite Effect")]
public class IgniteEffect : ApplyEnchantmentEffect {
    [UnityEngine.SerializeField]
    protected int m_duration = 25;

    public override int duration {
        get {
            return m_duration;
        }
    }

    public override EnchantmentType enchantmentType {
        get {
            return EnchantmentType.Ignite;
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
            return true;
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

    /// <summary>
    /// Adds the Firestarter bonus from the unattenuated base: m_accuracy 80 adds 40.
    /// </summary>
    public override int _GetAccuracyValue(int initAccuracyValue, Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter) {
        int accuracyValue = initAccuracyValue;
        if (source.abilitySet != null && source.abilitySet.HasPassiveFlag(PassiveFlag.Firestarter))
        {
            accuracyValue += m_accuracy * 50 / 100;
        }
        return accuracyValue;
    }

    public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter) {
        int theAccuracyValueResult = GetAccuracyValue(source, sourceAbility, target, targetPosition, attenuation, parameter);
        // Cuts accuracy to a third: 90 becomes 30.
        theAccuracyValueResult = theAccuracyValueResult * 100 / 3 / 100;
        if (target.enchantable != null && target.enchantable.HasEnchantment(EnchantmentType.Regen))
        {
            // Regen targets are worth nine times as much.
            theAccuracyValueResult *= 9;
        }
        int duration = this.duration;
        if (source.abilitySet != null && source.abilitySet.HasPassiveFlag(PassiveFlag.GreekFire))
        {
            // The stacking check uses the extended GreekFire duration that Process applies.
            duration = duration + 30;
        }
        theAccuracyValueResult = AiEvaluationUtility.EvaluateEnchantmentStacking(target, enchantmentType, duration, theAccuracyValueResult);
        int enemyHealth = AiEvaluationUtility.EvaluateThreatValue(source, target);
        int enemyHealing = AiEvaluationUtility.EvaluateHealingValue(target);
        int healthAverage = (enemyHealth + enemyHealing) / 2;
        // Healthy targets above 67% with a PerfectHealthCondition brand score 4/3 higher.
        if (target.damageable.percentHealth > 67 && target.brandable != null && target.brandable.BrandHasConditionOfType<PerfectHealthCondition>())
        {
            healthAverage = healthAverage * 4 / 3;
        }
        return AiEvaluationUtility.ComputeEffectEval(this, source, target, theAccuracyValueResult, healthAverage);
    }

    public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter) {
        // Starts failed, so the early returns and missed rolls leave it failed.
        m_lastResolution = EffectResolution.Failed;
        if (!target.IsAlive() || target.enchantable == null)
        {
            return;
        }
        int accuracyValue = m_accuracy;
        // Attenuation scales only the base; the Firestarter bonus added after is not scaled.
        // Example: m_accuracy 80 at 50 gives 40 + 40 = 80.
        accuracyValue = accuracyValue * attenuation / 100;
        if (source.abilitySet != null && source.abilitySet.HasPassiveFlag(PassiveFlag.Firestarter))
        {
            accuracyValue += m_accuracy * 50 / 100;
        }
        if (CombatUtility.ToHitRoll(source, target, m_aimingType, m_resistanceType, accuracyValue))
        {
            int duration = this.duration;
            if (source.abilitySet != null && source.abilitySet.HasPassiveFlag(PassiveFlag.GreekFire))
            {
                duration += 30;
            }
            Demon.QueueResult(new EnchantResult(source, target, duration, enchantmentType));
            m_lastResolution = EffectResolution.Success;
        }
        else if (m_passResistResult)
        {
            Demon.QueueResult(new ResistResult(source, target));
        }
    }
}
