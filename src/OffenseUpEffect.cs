/*
 * Buff effect that both scores and applies the OffenseUp enchantment itself instead of deriving
 * from ApplyEnchantmentEffect. The AI score starts at a flat 100 with no accuracy value and is
 * divided by ten when the target neither uses power nor last used a damaging ability. It is
 * adjusted for OffenseUp stacks already present and paired with the target's threat scaled by base
 * health. Process queues an EnchantResult lasting m_duration for living, enchantable targets.
 */
using UnityEngine;

[AddComponentMenu("Effect/Offense Up Effect")]
public class OffenseUpEffect : Effect {
	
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
	
	public override int EvaluateForAi(
		Entity source,
		ActiveAbility sourceAbility,
		Entity target,
		IVector2 targetPosition,
		int attenuation,
		int parameter )
	{
		// This is a flat base because no accuracy value is involved; it becomes 10 when the power
		// check below holds.
		int eval = 100;

		// If target doesn't use energy, it's only worth 10% as much
			if (target.abilitySet != null
				&& !target.abilitySet.usesPower
				&& !target.abilitySet.lastUsedAbility.damaging)
				eval /= 10;
		
		// Stack multiplier
		eval = AiEvaluationUtility.EvaluateEnchantmentStacking(
			target,
			EnchantmentType.OffenseUp,
			m_duration,
			eval );

		// Threat 80 at 50 base percent health is scaled to 40.
		int threat = AiEvaluationUtility.EvaluateThreatValue( source, target );
		// Lie to the AI and say targets with less health aren't as threatening
		if (target.damageable != null)
			threat = (threat * target.damageable.basePercentHealth) / 100;
		
		return AiEvaluationUtility.ComputeEffectEval( this, source, target, eval, threat );
	}
	
	public override void Process(
		Entity source,
		ActiveAbility sourceAbility,
		Entity target,
		IVector2 targetPosition,
		int attenuation,
		int parameter )
	{
		// A dead target, or one with no enchantable component, gets nothing queued.
		if (!target.IsAlive() || target.enchantable == null)
			return;
		
		Demon.QueueResult(
			new EnchantResult(
				source,
				target,
				m_duration,
				EnchantmentType.OffenseUp ) );
	}
}
