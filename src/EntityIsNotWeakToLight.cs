/*
 * Passes when the entity has resistances and its Light level is anything but Weak; an entity
 * without resistances fails.
 */
using UnityEngine;

[AddComponentMenu ("Ability/Restrictions/Entity/Entity Is Not Weak to Light")] 
public class EntityIsNotWeakToLight : AbilityEntityRestriction
{
	public override bool Check (ActiveAbility ability, Entity source, Entity entityToCheck)
	{
		if (entityToCheck.resistances != null && entityToCheck.resistances.GetResistanceLevel (ResistanceType.Light) != ResistanceLevel.Weak) {
			return true;
		} else {
			return false;
		}
	}
}
