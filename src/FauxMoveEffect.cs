/*
 * Marks an ability as movement while doing nothing itself: Process is empty and queues no result,
 * and the AI scores it at zero.
 */
using UnityEngine;

[AddComponentMenu("Effect/Faux Move Effect")]
public class FauxMoveEffect : Effect
{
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
			return true;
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

	/// <summary>
	/// No result is queued and m_lastResolution is never written, so FirstSuccessfulEffect sees
	/// Undefined, logs a warning and moves on to the next effect.
	/// </summary>
	public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
	{
	}
}
