/*
 * For a Player source, splits parameter into two stable indices: the hundreds part picks the demon
 * to modify, and the remainder picks the donor whose passedModifier is used. It queues an optional
 * consumption of the donor, the donor's deletion and the modification, then deducts the modify
 * cost from currency.
 */
using UnityEngine;

[AddComponentMenu("Effect/Modifier Matrix Effect")]
public class ModifierMatrixEffect : Effect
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
		Player player = source as Player;
		if (player != null)
		{
            // Example: parameter 305 selects subject stable[3] and donor stable[5]. Both are read
            // from Demon.player, not from the cast source.
            Character subjectDemon = Demon.player.stable[parameter / 100];
            CharacterModifier modifier = Demon.player.stable[parameter - (parameter/100)*100].passedModifier;

            if (player.HasUpgradeFlag(UpgradeFlag.ConsumeDemon))
            {
                // With the ConsumeDemon upgrade, the consumption is queued before the donor's
                // deletion.
                Demon.QueueResult(new ConsumeDemonResult(player, parameter - (parameter / 100) * 100));
            }
            Demon.QueueResult(new DeleteDemonResult(player, parameter - (parameter/100)*100, true, true, false, false));
            Demon.QueueResult(new ModifyDemonResult(player, subjectDemon, modifier));
			// Currency is deducted at once, while the results above are only queued; the cost
			// comes from the subject's ability set.
			player.currency = player.currency - subjectDemon.abilitySet.modifyCost;
		}
	}
	#endregion

	#endregion
}
