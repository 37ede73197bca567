/*
 * Sets up a sleep enchantment for the ApplyEnchantmentEffect base class by overriding its
 * duration, enchantment type and category flags, and scores casting it for the AI. The AI score
 * mixes accuracy, how the enchantment stacks with the target's current ones, and the target's
 * threat scaled by its health.
 */
using UnityEngine;

/*
Represents an effect that applies the "sleep" enchantment onto its target for a configurable duration.
*/
[AddComponentMenu("Effect/Sleep Effect")]
public class SleepEffect : ApplyEnchantmentEffect
{
	/// <summary>
	/// Serialized so each effect asset can set its own sleep length; the default is 30, and the
	/// value is read through duration.
	/// </summary>
	[SerializeField] protected int m_duration = 30;

	public override int duration { get { return m_duration; } }
	public override EnchantmentType enchantmentType { get { return EnchantmentType.Sleep; } }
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
		// Weights accuracy threefold, so 80 accuracy gives 240 before the stacking adjustment.
		// This is heavier than SpeedDown (1.5x) and Stun (1x) in these files.
		int effectEval = accuracyValue * 300 / 100;
		// Passes the enchantment type and duration so the stacking utility can adjust the score
		// against what the target already carries.
		effectEval = AiEvaluationUtility.EvaluateEnchantmentStacking(target, this.enchantmentType, duration, effectEval);
		int targetFactor = AiEvaluationUtility.EvaluateThreatValue(source, target);
		if (target.damageable != null)
		{
			// Scales threat by the target's base health percent: threat 50 at 40% gives 20.
			// Targets without a damageable component keep their full threat.
			targetFactor = (targetFactor * target.damageable.basePercentHealth) / 100;
		}
		return AiEvaluationUtility.ComputeEffectEval(this, source, target, effectEval, targetFactor);
	}
}
