/*
 * Declares the Mute enchantment and its duration for ApplyEnchantmentEffect, whose Process is
 * inherited unchanged. The AI score favours targets with more mutable active abilities. It scales
 * that by the target's threat, weighted by remaining health.
 */
using UnityEngine;

[AddComponentMenu("Effect/Mute Effect")]
public class MuteEffect : ApplyEnchantmentEffect
{
	#region Serialized Protected Fields
	[SerializeField]
	protected int m_duration = 30;
	#endregion

	#region Properties

	#region Classification Properties
	public override int duration
	{
		get
		{
			return m_duration;
		}
	}

	public override EnchantmentType enchantmentType
	{
		get
		{
			return EnchantmentType.Mute;
		}
	}

	public override bool aggro
	{
		get
		{
			return false;
		}
	}
	public override bool buffing
	{
		get
		{
			return false;
		}
	}
	public override bool damaging
	{
		get
		{
			return false;
		}
	}
	public override bool debuffing
	{
		get
		{
			return true;
		}
	}
	public override bool directlyDamaging
	{
		get
		{
			return false;
		}
	}
	public override bool helpful
	{
		get
		{
			return false;
		}
	}
	public override bool hostile
	{
		get
		{
			return true;
		}
	}
	public override bool movement
	{
		get
		{
			return false;
		}
	}
	public override bool restorative
	{
		get
		{
			return false;
		}
	}
	#endregion

	#endregion

	#region Methods

	#region Public Overrides
	public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
	{
		int initAccuracyValue = GetAccuracyValue(source, sourceAbility, target, targetPosition, attenuation, parameter);
		
		int targetMutingValue = 0;
		
		// With no mutable actives the value stays 0, so accuracy and the score's accuracy term
		// become 0. Example: 2 mutable and 2 non-mutable give 100 + 400/4 = 200.
		if (target.abilitySet != null && target.abilitySet.mutableActives > 0)
		{
			targetMutingValue += 100;
			int totalActives = target.abilitySet.mutableActives + target.abilitySet.nonMutableActives;
			targetMutingValue += target.abilitySet.mutableActives*200/totalActives; 
		}

		
		int targetValue = 100*targetMutingValue / 100;
		
		// targetValue acts as a percentage: 200 turns accuracy 50 into 100.
		int accuracyValue = initAccuracyValue * targetValue / 100;
		accuracyValue = AiEvaluationUtility.EvaluateEnchantmentStacking(target, enchantmentType, duration, accuracyValue);
		int targetThreatValue = AiEvaluationUtility.EvaluateThreatValue(source, target);
		if (target.damageable != null)
		{
			// Threat is weighted by base health percent: 80 threat at 50% health becomes 40.
			targetThreatValue = targetThreatValue * target.damageable.basePercentHealth / 100;
		}
		
        return AiEvaluationUtility.ComputeEffectEval(this, source, target, accuracyValue, targetThreatValue);
	}
	#endregion

	#endregion
}
