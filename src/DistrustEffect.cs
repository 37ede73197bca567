/*
 * Applies a Distrust enchantment with duration -1 to a living, captureable, enchantable target on
 * a successful to-hit roll. It records Success or Failed in m_lastResolution so that
 * FirstSuccessfulEffect can chain on it. The AI score is zero and no category flag is set.
 */
using UnityEngine;

[AddComponentMenu("Effect/Distrust Effect")]
public class DistrustEffect : ApplyEnchantmentEffect
{
	public override int duration
	{
		get
		{
			return -1;
		}
	}

	public override EnchantmentType enchantmentType
	{
		get
		{
			return EnchantmentType.Distrust;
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
		return 0;
	}

	public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
	{
		// Failed is set first so that every early return and every missed roll reports failure;
		// only a queued enchantment switches it to Success. A resisted roll stays Failed even when
		// a resist result is queued.
		m_lastResolution = EffectResolution.Failed;
		if (!target.IsAlive() || !target.captureable || !target.enchantable)
		{
			return;
		}
		if (CombatUtility.ToHitRoll(source, target, m_aimingType, m_resistanceType, m_accuracy))
		{
			Demon.QueueResult(new EnchantResult(source, target, duration, enchantmentType));
			m_lastResolution = EffectResolution.Success;
		}
		else if (m_passResistResult)
		{
			Demon.QueueResult(new ResistResult(source, target));
		}
	}
}
