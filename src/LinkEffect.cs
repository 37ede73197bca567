/*
 * Queues a LinkResult that ties the target to a Summoner source. The effect is classified only as
 * hostile and gives the AI a score of zero.
 */
using UnityEngine;

[AddComponentMenu("Effect/Link Effect")]
public class LinkEffect : Effect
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
		Summoner summoner = source as Summoner;
		// Only the source's type is checked; the target is passed on as cast, which is null when
		// it is not a Character.
		Character minionChar = target as Character;
		if ( summoner != null )
		{
			// A source that is not a Summoner queues nothing.
			Demon.QueueResult(new LinkResult(summoner, minionChar));
		}
	}
	#endregion

	#endregion
}
