/*
 * Passes only when health percentage is strictly above 50, so exactly 50 fails, and an entity
 * without a damageable component fails too.
 */
using UnityEngine;

[AddComponentMenu ("Ability/Restrictions/Entity/Entity Is Above Half Health")] 
public class EntityIsAboveHalfHealth : AbilityEntityRestriction
{
	public override bool Check (ActiveAbility ability, Entity source, Entity entityToCheck)
	{
		if (entityToCheck.damageable != null && entityToCheck.damageable.percentHealth > 50) {
			return true;
		} else {
			return false;
		}
	}
}
