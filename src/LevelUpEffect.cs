/*
 * Lets a player spend points: when the source is a Player it queues a SpendPointsResult for that
 * player, and any other source does nothing. Every classification flag is false and the AI score
 * is zero.
 */
using UnityEngine;

[AddComponentMenu("Effect/Level Up Effect")]
public class LevelUpEffect : Effect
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
        // The as-cast yields null for non-Player sources, which the check skips; target, position
        // and parameter are unused.
        Player player = source as Player;
        if (player != null)
        {
            Demon.QueueResult(new SpendPointsResult(player));
        }
    }
	#endregion

	#endregion
}
