/*
 * Queues a single EnemyLureResult on each Process call, regardless of source, target or parameter.
 * Every category flag is false, and the AI scores it at zero.
 */
using UnityEngine;

[AddComponentMenu("Effect/Enemy Lure Effect")]
public class EnemyLureEffect : Effect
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

	public override bool helpful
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
		// No liveness or null check is made, and m_lastResolution is never written, so it keeps
		// its default.
		Demon.QueueResult(new EnemyLureResult());
	}
}
