/*
 * Queues the removal of one learned ability from one party member when the source is a Player, and
 * does nothing for any other source. No category flag is set, and the AI scores it at zero.
 */
using UnityEngine;

[AddComponentMenu("Effect/Delete Ability Effect")]
public class DeleteAbilityEffect : Effect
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
			// The parameter packs two indices in decimal: the last two digits pick the party
			// member and the rest pick the learned ability, so 305 selects character 5 and ability
			// 3.
			Character character = player.entireParty[parameter - parameter / 100 * 100];
			global::Ability ability = character.abilitySet.GetAllLearnedAbilities()[parameter / 100];
			Demon.QueueResult(new DeleteAbilityResult(player, character, ability));
		}
	}
}
