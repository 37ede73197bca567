/*
 * Passes when the entity carries any enchantment of the Body resistance type; an entity without an
 * enchantable component fails.
 */
using UnityEngine;

[AddComponentMenu ("Ability/Restrictions/Entity/Entity Has Any Body Enchantment")] 
public class EntityHasAnyBodyEnchantment : AbilityEntityRestriction
{
	public override bool Check(ActiveAbility ability, Entity source, Entity entityToCheck)
	{
		if (entityToCheck.enchantable != null && entityToCheck.enchantable.AnyEnchantmentOfType (ResistanceType.Body)) {
			return true;
		} else {
			return false;
		}
	}
}
