/*
 * Passes when the entity's health is at least its base maximum health; an entity without a
 * damageable component always fails.
 */
using UnityEngine;

[AddComponentMenu ("Ability/Restrictions/Entity/Entity Is At Or Above Max Health")] 
public class EntityIsAtOrAboveMaxHealth : AbilityEntityRestriction
{
	public override bool Check (ActiveAbility ability, Entity source, Entity entityToCheck)
	{
		if (entityToCheck.damageable != null && entityToCheck.damageable.health >= entityToCheck.damageable.baseMaximumHealth) {
			return true;
		} else {
			return false;
		}
	}
}
