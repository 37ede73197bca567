/*
 * Passes when the entity's ability set reports stamina of 25 or less; an entity without an ability
 * set fails.
 */
using UnityEngine;

[AddComponentMenu ("Ability/Restrictions/Entity/Entity Is At Very Low Stamina")] 
public class EntityIsAtVeryLowStamina : AbilityEntityRestriction
{
	public override bool Check (ActiveAbility ability, Entity source, Entity entityToCheck)
	{
		if (entityToCheck.abilitySet != null && entityToCheck.abilitySet.stamina <= 25) {
			return true;
		} else {
			return false;
		}
	}
}
