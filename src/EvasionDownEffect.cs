/*
 * Supplies an EvasionDown enchantment type and the m_duration length to the inherited
 * ApplyEnchantmentEffect behaviour, and marks the effect as hostile, aggro and debuffing. Only the
 * AI evaluation is overridden here.
 */
using UnityEngine;

[AddComponentMenu("Effect/Evasion Down Effect")]
public class EvasionDownEffect : ApplyEnchantmentEffect
{
	[SerializeField]
	protected int m_duration = 100;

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
			return EnchantmentType.EvasionDown;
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

	public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
	{
		// The accuracy value passes through unchanged (times 100, divided by 100) and is reduced
		// for stacking. It is then weighed against a threat value scaled by 25 plus the target's
		// defense investment, as a percentage: an investment of 75 keeps the threat whole, and 25
		// halves it.
		int accuracyValue = GetAccuracyValue(source, sourceAbility, target, targetPosition, attenuation, parameter);
		int modifiedValue = accuracyValue * 100 / 100;
		modifiedValue = AiEvaluationUtility.EvaluateEnchantmentStacking(target, enchantmentType, duration, modifiedValue);
		int threatValue = AiEvaluationUtility.EvaluateThreatValue(source, target);
		if (target.damageable != null)
		{
			threatValue = threatValue * (25 + AiEvaluationUtility.EvaluateDefenseInvestmentValue(target)) / 100;
		}
		return AiEvaluationUtility.ComputeEffectEval(this, source, target, modifiedValue, threatValue);
	}
}
