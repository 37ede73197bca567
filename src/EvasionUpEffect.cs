/*
 * Grants an EvasionUp enchantment lasting m_duration to a living, enchantable target, and scores
 * that for the AI. It is marked buffing and helpful. Process queues the enchantment but never
 * writes m_lastResolution.
 */
using UnityEngine;

[AddComponentMenu("Effect/Evasion Up Effect")]
public class EvasionUpEffect : Effect
{
	[SerializeField]
	protected int m_duration = 100;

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
			return true;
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
			return false;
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
			return true;
		}
	}

	public override bool hostile
	{
		get
		{
			return false;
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
		int modifiedValue = 100;
		// A full-health pacifist target whose last ability was absent or non-damaging scores one
		// tenth, so the base value drops from 100 to 10 before the stacking check.
		if (target.abilitySet != null && target.abilitySet.isFullPacifist && target.damageable != null && target.damageable.fullHealth && (target.abilitySet.lastUsedAbility == null || !target.abilitySet.lastUsedAbility.damaging))
		{
			modifiedValue /= 10;
		}
		modifiedValue = AiEvaluationUtility.EvaluateEnchantmentStacking(target, EnchantmentType.EvasionUp, m_duration, modifiedValue);
		int threatValue = AiEvaluationUtility.EvaluateThreatValue(source, target);
		// Threat is scaled by 25 plus the target's defense investment, as a percentage; with an
		// investment of 50, a threat of 80 becomes 60.
		if (target.damageable != null)
		{
			threatValue = threatValue * (25 + AiEvaluationUtility.EvaluateDefenseInvestmentValue(target)) / 100;
		}
		return AiEvaluationUtility.ComputeEffectEval(this, source, target, modifiedValue, threatValue);
	}

	public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
	{
		if (target.IsAlive() && target.enchantable != null)
		{
			Demon.QueueResult(new EnchantResult(source, target, m_duration, EnchantmentType.EvasionUp));
		}
	}
}
