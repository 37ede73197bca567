/*
 * Passes when the entity's enchantable component reports any bad enchantment; an entity with no
 * such component fails.
 */
using UnityEngine;

[AddComponentMenu ("Ability/Restrictions/Entity/Entity Has Any Bad Enchantment")] 
public class EntityHasAnyBadEnchantment : AbilityEntityRestriction
{
	public override bool Check (ActiveAbility ability, Entity source, Entity entityToCheck)
	{
		if (entityToCheck.enchantable != null && entityToCheck.enchantable.AnyBadEnchantment()) {
			return true;
		} else {
			return false;
		}
	}
}
