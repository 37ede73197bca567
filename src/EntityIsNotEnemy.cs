/*
 * Passes for any reaction of the source toward the entity other than Hostile, the exact opposite
 * of the enemy check.
 */
using UnityEngine;

[AddComponentMenu ("Ability/Restrictions/Entity/Entity Is Not Enemy")] 
public class EntityIsNotEnemy : AbilityEntityRestriction
{
	public override bool Check (ActiveAbility ability, Entity source, Entity entityToCheck)
	{
		if (source.GetReaction(entityToCheck) != Reaction.Hostile) {
			return true;
		} else {
			return false;
		}
	}
}
