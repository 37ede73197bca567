/*
 * Passes when the entity can hold enchantments and has no Mended one; without an enchantable
 * component it fails, unlike a plain negation.
 */
using UnityEngine;

[AddComponentMenu ("Ability/Restrictions/Entity/Entity Is Not Mended")] 
public class EntityIsNotMended : AbilityEntityRestriction
{
	public override bool Check (ActiveAbility ability, Entity source, Entity entityToCheck)
	{
		if (entityToCheck.enchantable != null && !entityToCheck.enchantable.HasEnchantment (EnchantmentType.Mended)) {
			return true;
		} else {
			return false;
		}
	}
}
