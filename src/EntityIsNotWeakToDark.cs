/*
 * Passes when the entity has resistances and its Dark level is anything but Weak; an entity
 * without resistances fails.
 */
using UnityEngine;

[AddComponentMenu ("Ability/Restrictions/Entity/Entity Is Not Weak to Dark")] 
public class EntityIsNotWeakToDark : AbilityEntityRestriction
{
	public override bool Check (ActiveAbility ability, Entity source, Entity entityToCheck)
	{
		if (entityToCheck.resistances != null && entityToCheck.resistances.GetResistanceLevel (ResistanceType.Dark) != ResistanceLevel.Weak) {
			return true;
		} else {
			return false;
		}
	}
}
