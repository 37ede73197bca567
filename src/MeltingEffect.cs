/*
 * Applies the Melting enchantment for m_duration turns after a to-hit roll and scores it for the
 * AI. Both the accuracy override and Process double accuracy when a source with the Hydrofluoric
 * passive meets a target resistant to m_resistanceType. The AI score combines threat and healing
 * value, tripling the accuracy weight against regenerating targets. Process marks m_lastResolution
 * Failed first and sets Success only when the enchantment is queued.
 */
using UnityEngine;

[AddComponentMenu("Effect/Melting Effect")]
public class MeltingEffect : ApplyEnchantmentEffect
{
	#region Serialized Protected Fields
	[SerializeField]
	protected int m_duration = 50;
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
			return EnchantmentType.Melting;
		}
	}

	public override bool aggro
	{
		get
		{
			return true;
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
			return true;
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
	public override int _GetAccuracyValue(int initAccuracyValue, Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
	{
		if (source.abilitySet != null && source.abilitySet.HasPassiveFlag(PassiveFlag.Hydrofluoric) && target.resistances != null && target.resistances.GetResistanceLevel( m_resistanceType) == ResistanceLevel.Resistant)
		{
			// Dividing by 50 percent doubles the value: 60 becomes 120.
			int accuracy = initAccuracyValue * 100 / 50;
			return accuracy;
		}
		return initAccuracyValue;
	}

	public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
	{
		int initAccuracyValue = GetAccuracyValue(source, sourceAbility, target, targetPosition, attenuation, parameter);
		
		// Multiplying and dividing by 100 leaves the value unchanged.
		int accuracyValue = initAccuracyValue * 100 / 100;
		if (target.enchantable != null && target.enchantable.HasEnchantment(EnchantmentType.Regen))
		{
			// Melting is weighted three times higher against a target that has Regen.
			accuracyValue *= 3;
		}
		
		accuracyValue = AiEvaluationUtility.EvaluateEnchantmentStacking(target, enchantmentType, duration, accuracyValue);
		int targetThreatValue = AiEvaluationUtility.EvaluateThreatValue(source, target);
		int targetHealingValue = AiEvaluationUtility.EvaluateHealingValue(target);
		
		// The base target value is the average of threat and healing value.
		int initTargetValue = (targetThreatValue + targetHealingValue) / 2;
		
		if (target.damageable.percentHealth > 67 &&
            target.brandable != null && target.brandable.BrandHasConditionOfType<PerfectHealthCondition>())
		{
			// Above 67% health with a PerfectHealthCondition brand, the value rises by a third: 60
			// becomes 80.
			initTargetValue = initTargetValue * 4 / 3;
		}

        return AiEvaluationUtility.ComputeEffectEval(this, source, target, accuracyValue, initTargetValue);
	}

	public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
	{
		// This is set before the early return, so a dead or unenchantable target leaves the
		// resolution at Failed.
		m_lastResolution = EffectResolution.Failed;

		if (!target.IsAlive() || target.enchantable == null)
		{
			return;
		}
		
		int accuracyValue = m_accuracy;
		// attenuation is a percentage: accuracy 80 at attenuation 50 gives 40, before any
		// Hydrofluoric doubling.
		accuracyValue = accuracyValue * attenuation / 100;
		if (source.abilitySet != null && source.abilitySet.HasPassiveFlag(PassiveFlag.Hydrofluoric) && target.resistances != null && target.resistances.GetResistanceLevel( m_resistanceType) == ResistanceLevel.Resistant)
		{
			accuracyValue = accuracyValue * 100 / 50;
		}

		// On a miss, m_passResistResult decides whether a ResistResult is queued or nothing is.
		if ( CombatUtility.ToHitRoll(source, target, m_aimingType, m_resistanceType, accuracyValue) )
		{
			int dur = m_duration;
			Demon.QueueResult(new EnchantResult(source, target, dur, enchantmentType));
			m_lastResolution = EffectResolution.Success;
		}
		else if ( m_passResistResult )
		{
			Demon.QueueResult(new ResistResult(source, target));
		}
	}
	#endregion

	#endregion
}
