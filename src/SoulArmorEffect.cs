using UnityEngine;

/*
Represents an effect that puts the player into soul armor. Unlike most other effects, this happens directly rather than calling on an enchantment manager.
The demon selected from the player's stable pays the soul armor cost in currency, is removed from the stable (and consumed if the player has that upgrade),
and the soul armor is created from it.
*/
[AddComponentMenu("Effect/Soul Armor Effect")]
public class SoulArmorEffect : Effect
{
	public override bool aggro { get { return false; } }
	public override bool buffing { get { return false; } }
	public override bool damaging { get { return false; } }
	public override bool debuffing { get { return false; } }
	public override bool directlyDamaging { get { return false; } }
	public override bool helpful { get { return false; } }
	public override bool hostile { get { return false; } }
	public override bool movement { get { return false; } }
	public override bool restorative { get { return false; } }

	public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
	{
		// not currently making AI evaluate going into soul mode
		return 0;
	}

	public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
	{
		Player sourcePlayer = source as Player;
		if (sourcePlayer != null)
		{
			// The parameter is used as an index into the stable, selecting which demon pays for
			// and becomes the armor.
			Character demonCharacter = Demon.player.stable[parameter];
			// A demon without an ability set has no armor cost, so nothing is charged or queued.
			if (demonCharacter.abilitySet == null)
				return;

			// Soul Mode costs soul currency
			sourcePlayer.currency -= demonCharacter.abilitySet.soulArmorCost;

			// Consumption is queued before the deletion so it acts on the demon while it is still
			// in the stable at this index.
			if (sourcePlayer.HasUpgradeFlag(UpgradeFlag.ConsumeDemon))
				Demon.QueueResult(new ConsumeDemonResult(sourcePlayer, parameter));
			Demon.QueueResult(new DeleteDemonResult(sourcePlayer, parameter, true, true, false, false));
			// The armor result receives the character captured above, not a stable lookup, since
			// the slot is deleted by the earlier queued result.
			Demon.QueueResult(new SoulArmorResult(source, demonCharacter));
		}
	}
}
