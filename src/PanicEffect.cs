/*
 * Scores for the AI the Panic enchantment, which the ApplyEnchantmentEffect base applies using a
 * default length of 30. Accuracy is doubled and then adjusted by AiEvaluationUtility for Panic
 * stacks already on the target. The result is combined with threat scaled by the target's base
 * percent health. Unlike the offense effects, there is no cut for targets that do not use power.
 */
using UnityEngine;

[AddComponentMenu("Effect/Panic Effect")]
public class PanicEffect : ApplyEnchantmentEffect {
	
	[SerializeField] protected int m_duration = 30;
	
	
	public override int duration { get { return m_duration; } }
	public override EnchantmentType enchantmentType { get { return EnchantmentType.Panic; } }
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
		// Doubling means accuracy 45 scores 90, so eval can exceed 100.
		int eval = (accuracy * 200) / 100;		

		// Stack multiplier
		eval = AiEvaluationUtility.EvaluateEnchantmentStacking(
			target,
			enchantmentType,
			duration,
			eval );

		// This effect is a bit more strategic, so bias it higher on stronger targets
		int threat = AiEvaluationUtility.EvaluateThreatValue( source, target );
		// For example, threat 80 on a target at 50 base percent health becomes 40.
		if (target.damageable != null)
			threat = (threat * target.damageable.basePercentHealth) / 100;

		return AiEvaluationUtility.ComputeEffectEval( this, source, target, eval, threat );
	}
}
