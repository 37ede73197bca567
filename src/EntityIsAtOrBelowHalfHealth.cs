/*
 * Passes at 50 percent health or less, the complement of the above-half check, except that an
 * entity without a damageable component fails both.
 */
using UnityEngine;

[AddComponentMenu ("Ability/Restrictions/Entity/Entity Is At Or Below Half Health")] 
public class EntityIsAtOrBelowHalfHealth : AbilityEntityRestriction
{
	public override bool Check (ActiveAbility ability, Entity source, Entity entityToCheck)
	{
		if (entityToCheck.damageable != null && entityToCheck.damageable.percentHealth <= 50) {
			return true;
		} else {
			return false;
		}
	}
}
