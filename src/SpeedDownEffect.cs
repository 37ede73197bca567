/*
 * Sets up a slow enchantment for ApplyEnchantmentEffect by overriding its duration, type and
 * category flags, and gives the AI a score built from accuracy, stacking and health-scaled threat.
 */
using UnityEngine;

/*
Represents an effect that applies a "speed down" (slow) enchantment onto an entity.
The effect has an integer-based variable which denotes the duration of the enchantment.
*/
[AddComponentMenu("Effect/Speed Down Effect")]
public class SpeedDownEffect : ApplyEnchantmentEffect
{
    /// <summary>
    /// The default of 100 is longer than the sleep effect's default of 30; it feeds both duration
    /// and the stacking check.
    /// </summary>
    [SerializeField] protected int m_duration = 100;

    public override int duration { get { return m_duration; } }
    public override EnchantmentType enchantmentType { get { return EnchantmentType.SpeedDown; } }
    public override bool aggro { get { return false; } }
    public override bool buffing { get { return false; } }
    public override bool damaging { get { return false; } }
    public override bool debuffing { get { return true; } }
    public override bool directlyDamaging { get { return false; } }
    public override bool helpful { get { return false; } }
    public override bool hostile { get { return true; } }
    public override bool movement { get { return false; } }
    public override bool restorative { get { return false; } }

    public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        int accuracyValue = GetAccuracyValue(source, sourceAbility, target, targetPosition, attenuation, parameter);
        // Evaluated left to right so the multiplications come before the divisions: accuracy 80
        // becomes 8000, then 24000, then 12000, then 120. That is a 1.5x weight, and odd results
        // are truncated (81 gives 121).
        int effectEval = accuracyValue * 100 * 3 / 2 / 100;
        // Stacking is evaluated with this effect's own duration, read through the overridden
        // property.
        effectEval = AiEvaluationUtility.EvaluateEnchantmentStacking(target, this.enchantmentType, duration, effectEval);
        int targetFactor = AiEvaluationUtility.EvaluateThreatValue(source, target);
        if (target.damageable != null)
        {
            // The target's base health percent scales threat, so a target at 100% keeps its full
            // threat and one at 50% keeps half.
            targetFactor = (targetFactor * target.damageable.basePercentHealth) / 100;
        }
        return AiEvaluationUtility.ComputeEffectEval(this, source, target, effectEval, targetFactor);
    }
}
