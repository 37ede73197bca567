/*
 * Sets up a stun enchantment for ApplyEnchantmentEffect with a fixed duration. It adds an Iron
 * Mind penalty in the accuracy hook and overrides Process to roll the hit itself, recording the
 * outcome in m_lastResolution. AI scoring uses GetAccuracyValue, while Process applies the Iron
 * Mind penalty and attenuation inline.
 */
using UnityEngine;

/*
Represents an effect that applies a "stun" enchantment onto an entity.
Unlike the SpeedDown/SpeedUp effect, this effect has a fixed duration of 10.
*/
[AddComponentMenu("Effect/Stun Effect")]
public class StunEffect : ApplyEnchantmentEffect
{
    /// <summary>
    /// The duration is hardcoded here, and EvaluateForAi passes a literal 10 as well, so changing
    /// one without the other makes the AI score a different length than the one applied.
    /// </summary>
    public override int duration { get { return 10; } }
    public override EnchantmentType enchantmentType { get { return EnchantmentType.Stun; } }
    public override bool aggro { get { return true; } }
    public override bool buffing { get { return false; } }
    public override bool damaging { get { return false; } }
    public override bool debuffing { get { return true; } }
    public override bool directlyDamaging { get { return false; } }
    public override bool helpful { get { return false; } }
    public override bool hostile { get { return true; } }
    public override bool movement { get { return false; } }
    public override bool restorative { get { return false; } }

    /// <summary>
    /// Receives an already computed accuracy and subtracts half of the raw m_accuracy, not half of
    /// the input, for Iron Mind targets. For example, an input of 90 with m_accuracy 80 becomes 50.
    /// </summary>
    public override int _GetAccuracyValue(int initAccuracyValue, Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        int accuracyValue = initAccuracyValue;

        if (target.abilitySet != null && target.abilitySet.HasPassiveFlag(PassiveFlag.IronMind))
        {
            // a target with iron mind is harder to stun
            accuracyValue -= m_accuracy * 50 / 100;
        }

        return accuracyValue;
    }

    public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        int accuracyValue = GetAccuracyValue(source, sourceAbility, target, targetPosition, attenuation, parameter);

        // Multiplying by 100 and dividing by 100 leaves accuracy unchanged, so stun is weighted
        // 1x.
        int effectEval = accuracyValue * 100 / 100;
        effectEval = AiEvaluationUtility.EvaluateEnchantmentStacking(target, this.enchantmentType, 10, effectEval);
        // Unlike the sleep and slow effects, threat is not scaled by the target's health here.
        int targetFactor = AiEvaluationUtility.EvaluateThreatValue(source, target);

        return AiEvaluationUtility.ComputeEffectEval(this, source, target, effectEval, targetFactor);
    }

    public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        // Failed is set first so that every early return leaves the resolution as Failed.
        m_lastResolution = EffectResolution.Failed;
        if (!target.IsAlive() || target.enchantable == null)
            return;

        // Starts from the raw m_accuracy rather than GetAccuracyValue, so the Iron Mind penalty is
        // repeated inline here.
        int accuracyValue = m_accuracy;
        if (target.abilitySet != null && target.abilitySet.HasPassiveFlag(PassiveFlag.IronMind))
        {
            // a target with iron mind is harder to stun
            accuracyValue -= m_accuracy * 50 / 100;
        }
        // Attenuation acts as a percentage: accuracy 80 with attenuation 50 gives 40, and integer
        // division truncates the result.
        accuracyValue = (accuracyValue * attenuation / 100);
        if (CombatUtility.ToHitRoll(source, target, m_aimingType, m_resistanceType, accuracyValue))
        {
            Demon.QueueResult(new EnchantResult(source, target, duration, this.enchantmentType));
            // Success is recorded only after the enchantment has been queued.
            m_lastResolution = EffectResolution.Success;
        }
        else if(m_passResistResult)
        {
            // When the roll misses, a resist result is queued only if m_passResistResult is set;
            // otherwise the miss produces no result.
            Demon.QueueResult(new ResistResult(source, target));
        }
    }
}
