using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Inject the Revelation Effect component onto a GameObject.
/// This effect adds a random ability they have yet to learn from their template. The ability does not need to be directly above them in the hierarchy.
/// </summary>
[AddComponentMenu("Effect/Revelation Effect")]
public class RevelationEffect : Effect
{
	public RevelationEffect()
	{
	}

	#region Effect implementation
	public override bool aggro
	{
		get { return false; }
	}

	public override bool buffing
	{
		get { return false; }
	}

	public override bool damaging
	{
		get { return false; }
	}

	public override bool debuffing
	{
		get { return false; }
	}

	public override bool directlyDamaging
	{
		get { return false; }
	}

	public override bool helpful
	{
		get { return false; }
	}

	public override bool hostile
	{
		get { return false; }
	}

	public override bool movement
	{
		get { return false; }
	}

	public override bool restorative
	{
		get { return false; }
	}

	public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
	{
		// Not an attack so this method will never be called.
		return 0;
	}

	/// <summary>
	/// Only a Player source does anything here, and the Player pays the cost.
	/// </summary>
	public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
	{
		// Get the player.
		Player player = (source as Player);
		// The parameter is used as a stable index; out-of-range values do nothing.
		if (player != null)
		{
			if (parameter < 0 || parameter >= Demon.player.stable.Count)
				return;
			// Get the demon being revealed.
			Character character = Demon.player.stable[parameter];

			// Get the character's ability set.
			AbilitySet abilitySet = character.abilitySet;
			if (abilitySet == null)
				return;

			// Generate a list with all the possible abilities the character may unlock.
			List<Ability> allAbilities = new List<Ability>(character.passedModifier.abilityList);
			foreach (Ability ability in abilitySet.GetAllLearnedAbilities())
			{
				if (allAbilities.Contains(ability))
					allAbilities.Remove(ability);
			}

			// If all their abilities have been learned then fail.
			if (allAbilities.Count <= 0)
				return;

			// Of the abilities they have yet to learn, randomly select one to learn.
			int index = character.GetStaticRandom(0, allAbilities.Count);
			// The caster and the receiver are both the revealed character.
			Demon.QueueResult(new GiveAbilityResult(character, character, allAbilities[index], true));

			// Reduce the currency of the player.
			player.currency -= abilitySet.revelationCost;
		}
	}
	#endregion
}
