/*
 * Queues the deletion of the demon picked by the parameter when the source is a Summoner. If the
 * summoner has the ConsumeDemon upgrade, a consume result is queued first. No category flag is
 * set, and the AI never scores it above zero.
 */
using UnityEngine;

[AddComponentMenu("Effect/Delete Demon Effect")]
public class DeleteDemonEffect : Effect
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
		Summoner summoner = source as Summoner;
		if (summoner != null)
		{
			// The consume result enters the queue ahead of the deletion, and the deletion is
			// queued whether or not the upgrade is present.
			if (summoner.HasUpgradeFlag(UpgradeFlag.ConsumeDemon))
			{
				Demon.QueueResult(new ConsumeDemonResult(summoner, parameter));
			}
			Demon.QueueResult(new DeleteDemonResult(summoner, parameter, true, false, true, false));
		}
	}
}
