/*
 * Applies a SpeedUp enchantment by deriving from Effect directly, so it both scores and queues the
 * enchantment itself. Its Process makes no accuracy roll; it only requires a living, enchantable
 * target.
 */
using UnityEngine;

/*
Represents an effect that applies a "speed up" enchantment (buff) onto an enchantable, living target.
*/
[AddComponentMenu("Effect/Speed Up Effect")]
public class SpeedUpEffect : Effect
{
	/// <summary>
	/// Used both in the stacking evaluation and in the queued EnchantResult, which keeps the AI's
	/// assumed length equal to the applied one.
	/// </summary>
	[SerializeField] protected int m_duration = 100;

	public override bool aggro { get { return false; } }
	public override bool buffing { get { return true; } }
	public override bool damaging { get { return false; } }
	public override bool debuffing { get { return false; } }
	public override bool directlyDamaging { get { return false; } }
	public override bool helpful { get { return true; } }
	public override bool hostile { get { return false; } }
	public override bool movement { get { return false; } }
	public override bool restorative { get { return false; } }

	public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
	{
		// A fixed base of 200 stands in for the accuracy term that the debuff effects use.
		int effectEval = 200;
		effectEval = AiEvaluationUtility.EvaluateEnchantmentStacking(target, EnchantmentType.SpeedUp, m_duration, effectEval);
		int targetFactor = AiEvaluationUtility.EvaluateThreatValue(source, target);
		if (target.damageable != null)
		{
			// Threat is scaled by base health percent exactly as in the slow and sleep effects.
			targetFactor = (targetFactor * target.damageable.basePercentHealth) / 100;
		}
		return AiEvaluationUtility.ComputeEffectEval(this, source, target, effectEval, targetFactor);
	}

	public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
	{
		// A dead or non-enchantable target gets nothing queued and no feedback.
		if (!target.IsAlive() || target.enchantable == null)
			return;

		// The buff is queued as an EnchantResult rather than applied directly.
		Demon.QueueResult(new EnchantResult(source, target, m_duration, EnchantmentType.SpeedUp));
	}
}
