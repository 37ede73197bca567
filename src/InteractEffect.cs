/*
 * Queues an interaction between the source and the interactable object in the cell at the target
 * position. Every classification flag is false and the AI score is always zero.
 */
using UnityEngine;

[AddComponentMenu("Effect/Interact Effect")]
public class InteractEffect : Effect
{
	#region Properties

	#region Classification Properties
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
	#endregion

	#endregion

	#region Methods

	#region Public Overrides
	public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
	{
		return 0;
	}

	public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
	{
		// The effect queues nothing when GetCell returns null or the cell holds no interactable,
		// so targeting an empty or missing cell is a silent no-op.
		Cell targetCell = Demon.activeLevel.GetCell(targetPosition);
		if ( targetCell != null && targetCell.interactable != null )
		{
			// The interaction is only queued for Demon to resolve later, not performed here.
			Demon.QueueResult(new InteractResult(source, targetCell.interactable));
		}
	}
	#endregion

	#endregion
}
