/*
 * Passes when the entity's enchantable component holds an Ignite enchantment; an entity with no
 * enchantable component fails.
 */
using UnityEngine;

[AddComponentMenu ("Ability/Restrictions/Entity/Entity Is Ignited")] 
public class EntityIsIgnited : AbilityEntityRestriction
{
	public override bool Check (ActiveAbility ability, Entity source, Entity entityToCheck)
	{
		if (entityToCheck.enchantable != null && entityToCheck.enchantable.HasEnchantment (EnchantmentType.Ignite)) {
			return true;
		} else {
			return false;
		}
	}
}
