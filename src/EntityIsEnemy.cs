/*
 * Passes only when the source's reaction toward the entity is Hostile; any other reaction fails.
 */
using UnityEngine;

[AddComponentMenu ("Ability/Restrictions/Entity/Entity Is Enemy")] 
public class EntityIsEnemy : AbilityEntityRestriction
{
	public override bool Check (ActiveAbility ability, Entity source, Entity entityToCheck)
	{
		if (source.GetReaction(entityToCheck) == Reaction.Hostile) {
			return true;
		} else {
			return false;
		}
	}
}
