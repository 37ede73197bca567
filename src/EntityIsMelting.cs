/*
 * Passes when the entity's enchantable component holds a Melting enchantment; an entity with no
 * enchantable component fails.
 */
using UnityEngine;

[AddComponentMenu ("Ability/Restrictions/Entity/Entity Is Melting")] 
public class EntityIsMelting : AbilityEntityRestriction
{
	public override bool Check (ActiveAbility ability, Entity source, Entity entityToCheck)
	{
		if (entityToCheck.enchantable != null && entityToCheck.enchantable.HasEnchantment (EnchantmentType.Melting)) {
			return true;
		} else {
			return false;
		}
	}
}
