/*
 * Passes when the entity has no enchantable component or none of its enchantments is disabling, so
 * having no component counts as passing.
 */
using UnityEngine;

[AddComponentMenu ("Ability/Restrictions/Entity/Entity Is Not Disabled")] 
public class EntityIsNotDisabled : AbilityEntityRestriction
{
	public override bool Check (ActiveAbility ability, Entity source, Entity entityToCheck)
	{
		if (entityToCheck.enchantable == null || !entityToCheck.enchantable.AnyDisablingEnchantment()) {
			return true;
		} else {
			return false;
		}
	}
}
