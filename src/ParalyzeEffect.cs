/*
 * Scores for the AI the Paralyze enchantment, with the same arithmetic as Panic. Doubled accuracy
 * is adjusted for existing Paralyze stacks and paired with threat scaled by base percent health.
 * Applying the enchantment, with a default length of 30, comes from the ApplyEnchantmentEffect
 * base.
 */
using UnityEngine;

[AddComponentMenu("Effect/Paralyze Effect")]
public class ParalyzeEffect : ApplyEnchantmentEffect {
	
	[SerializeField] protected int m_duration = 30;
	
	
	public override int duration { get { return m_duration; } }
	public override EnchantmentType enchantmentType { get { return EnchantmentType.Paralyze; } }
	public override bool aggro { get { return false; } }
	public override bool buffing { get { return false; } }
	public override bool damaging { get { return false; } }
	public override bool debuffing { get { return true; } }
	public override bool directlyDamaging { get { return false; } }
	public override bool helpful { get { return false; } }
	public override bool hostile { get { return true; } }
	public override bool movement { get { return false; } }
	public override bool restorative { get { return false; } }
	
	public override int EvaluateForAi(
		Entity source,
		ActiveAbility sourceAbility,
		Entity target,
		IVector2 targetPosition,
		int attenuation,
		int parameter )
	{
		int accuracy = GetAccuracyValue(source, sourceAbility, target, targetPosition, attenuation, parameter);
		// Accuracy 40 gives an eval of 80 before the stacking adjustment.
		int eval = (accuracy * 200) / 100;		

		// Stack multiplier
		eval = AiEvaluationUtility.EvaluateEnchantmentStacking(
			target,
			enchantmentType,
			duration,
			eval );

		// This effect is a bit more strategic, so bias it higher on stronger targets
		int threat = AiEvaluationUtility.EvaluateThreatValue( source, target );
		// A target at full base health keeps its whole threat, while one at 30 keeps 30% of it.
		if (target.damageable != null)
			threat = (threat * target.damageable.basePercentHealth) / 100;

		return AiEvaluationUtility.ComputeEffectEval( this, source, target, eval, threat );
	}
}
