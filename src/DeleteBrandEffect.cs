/*
 * Queues a brand-deletion result when the source is a Player, passing the source, the target and
 * the raw parameter through unchanged. It claims no category flag, and the AI scores it at zero.
 */
using UnityEngine;

[AddComponentMenu("Effect/Delete Brand Effect")]
public class DeleteBrandEffect : Effect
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
		Player player = source as Player;
		if (player != null)
		{
			// The cast only gates the call; the result receives the original source and target,
			// and the parameter is forwarded without being decoded here.
			Demon.QueueResult(new DeleteBrandResult(source, target, parameter));
		}
	}
}
