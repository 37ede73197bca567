/*
 * Picks up the first item on the cell at the target position for a source that has an inventory.
 * It queues a confirmation result when that item is a Brand and a plain pickup otherwise. No
 * category flag is set, and the AI scores it at zero.
 */
using UnityEngine;

[AddComponentMenu("Effect/Get Effect")]
public class GetEffect : Effect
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
		if (source.inventory != null)
		{
			Cell cell = Demon.activeLevel.GetCell(targetPosition);
			// Only the first item in the cell's list is considered; a missing cell or an empty
			// list does nothing.
			if (cell != null && cell.items.Count > 0)
			{
				if ((cell.items.First.Value as Brand) != null)
				{
					Demon.QueueResult(new ConfirmPickupResult(source, cell.items.First.Value));
				}
				else
				{
					Demon.QueueResult(new PickupResult(source, cell.items.First.Value));
				}
			}
		}
	}
}
