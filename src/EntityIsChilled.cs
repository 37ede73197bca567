/*
 * Passes when the entity's enchantable component holds a Chill enchantment; an entity with no
 * enchantable component fails.
 */
using UnityEngine;

[AddComponentMenu ("Ability/Restrictions/Entity/Entity Is Chilled")] 
public class EntityIsChilled : AbilityEntityRestriction
{
	public override bool Check (ActiveAbility ability, Entity source, Entity entityToCheck)
	{
		if (entityToCheck.enchantable != null && entityToCheck.enchantable.HasEnchantment (EnchantmentType.Chill)) {
			return true;
		} else {
			return false;
		}
	}
}
