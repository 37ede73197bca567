/*
 * Passes when the entity's enchantable component holds a Regen enchantment; an entity with no
 * enchantable component fails.
 */
using UnityEngine;

[AddComponentMenu ("Ability/Restrictions/Entity/Entity Is Regenerating")] 
public class EntityIsRegenerating : AbilityEntityRestriction
{
	public override bool Check (ActiveAbility ability, Entity source, Entity entityToCheck)
	{
		if (entityToCheck.enchantable != null && entityToCheck.enchantable.HasEnchantment (EnchantmentType.Regen)) {
			return true;
		} else {
			return false;
		}
	}
}
