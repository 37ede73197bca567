/*
 * Passes when the walk distance between the source's and the entity's positions is exactly 1;
 * every other distance, including 0, fails.
 */
using UnityEngine;

[AddComponentMenu ("Ability/Restrictions/Entity/Entity Is Adjacent To Source")] 
public class EntityIsAdjacentToSource : AbilityEntityRestriction
{
	public override bool Check (ActiveAbility ability, Entity source, Entity entityToCheck)
	{
		if (GridUtility.GetWalkDistanceTo (source.position, entityToCheck.position) == 1) {
			return true;
		} else {
			return false;
		}
	}
}
