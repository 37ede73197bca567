using UnityEngine;

[AddComponentMenu("Effect/Exhaust Effect")]
public class ExhaustEffect : Effect
{
	[SerializeField]
	protected int m_percentageExhaustion;

	[SerializeField]
	protected int m_amount = 10;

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
		if (!target.IsAlive() || !target.abilitySet || target.abilitySet.stamina == 0)
		{
			return 0;
		}
		int num = m_amount + m_percentageExhaustion * target.abilitySet.stamina / 100;
		if ((bool)source.abilitySet && source.abilitySet.HasPassiveFlag(PassiveFlag.Desiccation))
		{
			num += num * 50 / 100;
		}
		if (target.heroic)
		{
			num = num * 50 / 100;
		}
		if (target.rank == CharacterRank.Minion)
		{
			num = num * 200 / 100;
		}
		Summoner summoner = target as Summoner;
		if ((bool)summoner)
		{
			// Each guard level cuts the drain by 17%, up to 50%. Level 2 gives 34% off, and level
			// 3 or higher gives 50% off.
			num = num * (100 - Mathf.Min(50, summoner.auxGuardLevel * 17)) / 100;
		}
		if ((bool)target.resistances)
		{
			num = num * target.resistances.GetResistanceValue(m_resistanceType) / 100;
		}
		// The drain never exceeds the target's current stamina.
		if (num > target.abilitySet.stamina)
		{
			num = target.abilitySet.stamina;
		}
		int num2 = 0;
		int num3 = 0;
		int num4 = m_drainToSourceStrength;
		if ((bool)source.abilitySet && num4 > 0 && source.abilitySet.HasPassiveFlag(PassiveFlag.Gluttony))
		{
			// Gluttony raises the drain share by half, capped at 100%. For example 80 becomes 100.
			num4 = Mathf.Min(100, num4 * 150 / 100);
		}
		if (num4 > 0 && (bool)source.abilitySet)
		{
			num2 = num * num4 / 100;
			int num5 = num2;
			num3 = 100;
			int num6 = AiEvaluationUtility.EvaluateExhaustionValue(source);
			num3 = (num6 * 2 + num3) / 3;
			// The refill is capped by the source's missing stamina. When a MaxStamina brand
			// condition makes the cap bite, the refill weight rises by 25%.
			if (num2 > source.abilitySet.maximumStamina - source.abilitySet.stamina)
			{
				num2 = source.abilitySet.maximumStamina - source.abilitySet.stamina;
			}
			if ((bool)source.brandable && source.brandable.BrandHasConditionOfType<MaxStaminaCondition>() && num2 < num5)
			{
				num3 = num3 * 5 / 4;
			}
			// Stamina amounts are multiplied by 5 before scoring.
			num2 *= 5;
		}
		int num7 = AiEvaluationUtility.EvaluateExhaustionValue(target);
		int num8 = AiEvaluationUtility.EvaluateThreatValue(source, target);
		int num9 = (num7 * 2 + num8) / 3;
		if (target.abilitySet.stamina == target.abilitySet.maximumStamina && (bool)target.brandable && target.brandable.BrandHasConditionOfType<MaxStaminaCondition>())
		{
			num9 = num9 * 3 / 2;
		}
		num *= 5;
		int num10 = AiEvaluationUtility.ComputeEffectEval(this, source, target, num, num9);
		// The refill value is added only when the drain itself does not score negative.
		if (num10 >= 0)
		{
			return num10 + AiEvaluationUtility.ComputeEffectEval(this, source, target, num2, num3);
		}
		return num10;
	}

	public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
	{
		m_lastResolution = EffectResolution.Failed;
		if (!target.IsAlive() || !target.abilitySet)
		{
			return;
		}
		if (target.abilitySet.stamina == 0)
		{
			return;
		}
		// Unlike the AI estimate, resistance is applied first, before the Desiccation, heroic,
		// minion and guard multipliers. Integer rounding can therefore make the two results
		// differ.
		int num = (m_amount + m_percentageExhaustion * target.abilitySet.stamina / 100) * ((bool)target.resistances ? target.resistances.GetResistanceValue(m_resistanceType) : 100) / 100;
		if ((bool)source.abilitySet && source.abilitySet.HasPassiveFlag(PassiveFlag.Desiccation))
		{
			num += num * 50 / 100;
		}
		if (target.heroic)
		{
			num = num * 50 / 100;
		}
		if (target.rank == CharacterRank.Minion)
		{
			num = num * 200 / 100;
		}
		Summoner summoner = target as Summoner;
		if ((bool)summoner)
		{
			num = num * (100 - Mathf.Min(50, summoner.auxGuardLevel * 17)) / 100;
		}
		if (num > target.abilitySet.stamina)
		{
			num = target.abilitySet.stamina;
		}
		if (num > 0)
		{
			Demon.QueueResult(new ExhaustResult(source, target, num));
			m_lastResolution = EffectResolution.Success;
			if (m_drainToSourceStrength > 0 && (bool)source.abilitySet)
			{
				int num2 = num;
				int num3 = m_drainToSourceStrength;
				if (source.abilitySet.HasPassiveFlag(PassiveFlag.Gluttony))
				{
					num3 = Mathf.Min(100, num3 * 150 / 100);
				}
				num2 = num2 * num3 / 100;
				if (num2 > 0)
				{
					// The refill goes from target to source and is queued only if at least 1 point
					// survives integer division.
					Demon.QueueResult(new RefreshResult(target, source, num2, true, false));
				}
			}
		}
	}
}
