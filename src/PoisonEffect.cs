/*
 * Scores for the AI the Poison enchantment, which the ApplyEnchantmentEffect base applies. The
 * value starts at the accuracy value, is adjusted for existing Poison stacks, and is halved once
 * per current poison level. The threat side averages the target's threat and healing values. It is
 * raised by a third for a healthy, unpoisoned target whose brand has a PerfectHealthCondition.
 */
using UnityEngine;

[AddComponentMenu("Effect/Poison Effect")]
public class PoisonEffect : ApplyEnchantmentEffect {
	
	[SerializeField] protected int m_duration = 50;
	
	
	public override int duration { get { return m_duration; } }
	public override EnchantmentType enchantmentType { get { return EnchantmentType.Poison; } }
	public override bool aggro { get { return true; } }
	public override bool buffing { get { return false; } }
	public override bool damaging { get { return true; } }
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
		// eval starts equal to accuracy, so 100 at poison level 2 ends as 25 after the halving
		// loop below.
		int eval = (accuracy * 100) / 100;
		
		// Stack multiplier
		eval = AiEvaluationUtility.EvaluateEnchantmentStacking(
			target,
			enchantmentType,
			duration,
			eval );
		
		// Poisoning is less useful if they're already poisoned
		// 50% value for every instance of poison already on them
		for (int i = 0; i < target.enchantable.poisonLevel; i++)
			eval = eval * 50 / 100;
		
		// Threat and healing values are both read before the brand check, so the bonus scales
		// their average.
		int threat = AiEvaluationUtility.EvaluateThreatValue( source, target );
		int hp = AiEvaluationUtility.EvaluateHealingValue( target );
		// Threat 60 and healing value 40 average to 50.
		int hpEval = (threat + hp) / 2;

		// An unpoisoned, healthy target whose brand rewards perfect health is worth more to poison
		if (target.enchantable.poisonLevel == 0
			&& target.damageable.percentHealth > 67
			&& target.brandable != null
			&& target.brandable.BrandHasConditionOfType< PerfectHealthCondition >())
		{
			// With integer division, 50 becomes 66; health must be above 67, so exactly 67 misses
			// the bonus.
			hpEval = (hpEval * 4) / 3;
		}		
		
		return AiEvaluationUtility.ComputeEffectEval( this, source, target, eval, hpEval );
	}
}
