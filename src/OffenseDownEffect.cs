/*
 * Scores for the AI how worthwhile it is to put the OffenseDown enchantment on a target. No
 * Process is overridden here, so applying it comes from the ApplyEnchantmentEffect base. The score
 * starts from the base class's accuracy value and is cut when the target neither uses power nor
 * last used a damaging ability. AiEvaluationUtility then adjusts it for existing stacks, and it is
 * paired with the target's threat scaled by base percent health.
 */
using UnityEngine;

[AddComponentMenu("Effect/Offense Down Effect")]
public class OffenseDownEffect : ApplyEnchantmentEffect {
	
	/// <summary>
	/// Default length, exposed through duration so the stacking evaluation uses the same value.
	/// </summary>
	[SerializeField] protected int m_duration = 100;
	
	
	public override int duration { get { return m_duration; } }
	public override EnchantmentType enchantmentType { get { return EnchantmentType.OffenseDown; } }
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
		// eval comes out equal to accuracy. For example, 70 stays 70 and then falls to 7 if the
		// power check below holds.
		int eval = (accuracy * 100) / 100;

		// If target doesn't use energy, it's only worth 10% as much
			if (target.abilitySet != null
				&& !target.abilitySet.usesPower
				&& !target.abilitySet.lastUsedAbility.damaging)
				eval /= 10;
		
		// Stack multiplier
		eval = AiEvaluationUtility.EvaluateEnchantmentStacking(
			target,
			enchantmentType,
			duration,
			eval );
		
		// Threat 60 on a target at 25 base percent health becomes 15.
		int threat = AiEvaluationUtility.EvaluateThreatValue( source, target );
		// Lie to the AI and say targets with less health aren't as threatening
		if (target.damageable != null)
			threat = (threat * target.damageable.basePercentHealth) / 100;
	
		return AiEvaluationUtility.ComputeEffectEval( this, source, target, eval, threat );
	}
}
