/*
 * Drains stamina from a target by a flat amount plus a percentage of its current stamina, and can
 * refill part of the drain to the source. Both methods cap the drain at the target's current
 * stamina. EvaluateForAi applies resistance after the other multipliers, while Process applies it
 * to the base amount first. Process sets Failed up front and switches to Success only when a drain
 * is queued.
 */
using UnityEngine;

[AddComponentMenu("Effect/Exhaust Effect")]
public class ExhaustEffect : Effect
{
	/// <summary>
	/// Percent of the target's current stamina added on top of m_amount.
	/// </summary>
	[SerializeField]
	protected int m_percentageExhaustion;

	[SerializeField]
	protected int m_amount = 10;

	/// <summary>
	/// Percent of the drained stamina returned to the source; zero disables the refill.
	/// </summary>
	[SerializeField]
	protected int m_drainToSourceStrength;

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
		if (!target.IsAlive() || target.abilitySet == null || target.abilitySet.stamina == 0)
		{
			return 0;
		}
		// For example, m_amount 10 with percentage 20 at stamina 50 gives 20. Desiccation raises
		// that by half to 30, and a heroic target halves it to 15. A minion target doubles the
		// amount, and a summoner's auxGuardLevel removes 17 percent per level, up to 50.
		int exhaustAmount = m_amount + m_percentageExhaustion * target.abilitySet.stamina / 100;
		if (source.abilitySet != null && source.abilitySet.HasPassiveFlag(PassiveFlag.Desiccation))
		{
			exhaustAmount += exhaustAmount * 50 / 100;
		}
		if (target.heroic)
		{
			exhaustAmount = exhaustAmount * 50 / 100;
		}
		if (target.rank == CharacterRank.Minion)
		{
			exhaustAmount = exhaustAmount * 200 / 100;
		}
		Summoner summoner = target as Summoner;
		if (summoner != null)
		{
			exhaustAmount = exhaustAmount * (100 - Mathf.Min(50, summoner.auxGuardLevel * 17)) / 100;
		}
		if (target.resistances != null)
		{
			exhaustAmount = exhaustAmount * target.resistances.GetResistanceValue(m_resistanceType) / 100;
		}
		if (exhaustAmount > target.abilitySet.stamina)
		{
			exhaustAmount = target.abilitySet.stamina;
		}
		int refillValue = 0;
		int refillThreat = 0;
		int drainStrength = m_drainToSourceStrength;
		// Gluttony raises drain strength by half, capped at 100, so 80 becomes 100.
		if (source.abilitySet != null && drainStrength > 0 && source.abilitySet.HasPassiveFlag(PassiveFlag.Gluttony))
		{
			drainStrength = Mathf.Min(100, drainStrength * 150 / 100);
		}
		if (drainStrength > 0 && source.abilitySet != null)
		{
			// The refill is capped at the source's missing stamina. If that cap applies while the
			// source's brand has a MaxStaminaCondition, the refill threat rises by a quarter.
			refillValue = exhaustAmount * drainStrength / 100;
			int uncappedRefill = refillValue;
			refillThreat = 100;
			int sourceExhaustion = AiEvaluationUtility.EvaluateExhaustionValue(source);
			refillThreat = (sourceExhaustion * 2 + refillThreat) / 3;
			if (refillValue > source.abilitySet.maximumStamina - source.abilitySet.stamina)
			{
				refillValue = source.abilitySet.maximumStamina - source.abilitySet.stamina;
			}
			if (source.brandable != null && source.brandable.BrandHasConditionOfType<MaxStaminaCondition>() && refillValue < uncappedRefill)
			{
				refillThreat = refillThreat * 5 / 4;
			}
			// Both the refill and the drain are multiplied by 5 before scoring.
			refillValue *= 5;
		}
		int targetExhaustion = AiEvaluationUtility.EvaluateExhaustionValue(target);
		int targetThreat = AiEvaluationUtility.EvaluateThreatValue(source, target);
		int threat = (targetExhaustion * 2 + targetThreat) / 3;
		// A target at full stamina whose brand has a MaxStaminaCondition raises the threat by
		// half.
		if (target.abilitySet.stamina == target.abilitySet.maximumStamina && target.brandable != null && target.brandable.BrandHasConditionOfType<MaxStaminaCondition>())
		{
			threat = threat * 3 / 2;
		}
		exhaustAmount *= 5;
		int exhaustEval = AiEvaluationUtility.ComputeEffectEval(this, source, target, exhaustAmount, threat);
		// The refill score is added only when the drain score is not negative, so a negative drain
		// score is returned alone.
		if (exhaustEval >= 0)
		{
			return exhaustEval + AiEvaluationUtility.ComputeEffectEval(this, source, target, refillValue, refillThreat);
		}
		return exhaustEval;
	}

	public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
	{
		m_lastResolution = EffectResolution.Failed;
		if (!target.IsAlive() || target.abilitySet == null)
		{
			return;
		}
		if (target.abilitySet.stamina == 0)
		{
			return;
		}
		// Resistance scales the base amount here, before Desiccation and the other modifiers;
		// integer division truncates at every step.
		int exhaustAmount = (m_amount + m_percentageExhaustion * target.abilitySet.stamina / 100) * (target.resistances != null ? target.resistances.GetResistanceValue(m_resistanceType) : 100) / 100;
		if (source.abilitySet != null && source.abilitySet.HasPassiveFlag(PassiveFlag.Desiccation))
		{
			exhaustAmount += exhaustAmount * 50 / 100;
		}
		if (target.heroic)
		{
			exhaustAmount = exhaustAmount * 50 / 100;
		}
		if (target.rank == CharacterRank.Minion)
		{
			exhaustAmount = exhaustAmount * 200 / 100;
		}
		Summoner summoner = target as Summoner;
		if (summoner != null)
		{
			exhaustAmount = exhaustAmount * (100 - Mathf.Min(50, summoner.auxGuardLevel * 17)) / 100;
		}
		if (exhaustAmount > target.abilitySet.stamina)
		{
			exhaustAmount = target.abilitySet.stamina;
		}
		if (exhaustAmount > 0)
		{
			Demon.QueueResult(new ExhaustResult(source, target, exhaustAmount));
			m_lastResolution = EffectResolution.Success;
			if (m_drainToSourceStrength > 0 && source.abilitySet != null)
			{
				// The refill comes from the capped drain that was actually queued, is not capped
				// by the source's missing stamina here, and is queued after the exhaust result.
				int refillAmount = exhaustAmount;
				int drainStrength = m_drainToSourceStrength;
				if (source.abilitySet.HasPassiveFlag(PassiveFlag.Gluttony))
				{
					drainStrength = Mathf.Min(100, drainStrength * 150 / 100);
				}
				refillAmount = refillAmount * drainStrength / 100;
				if (refillAmount > 0)
				{
					Demon.QueueResult(new RefreshResult(target, source, refillAmount, true, false));
				}
			}
		}
	}
}
