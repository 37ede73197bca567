/*
 * Passes when the entity can hold enchantments and has no Agony; without an enchantable component
 * it fails, unlike a plain negation.
 */
using UnityEngine;

[AddComponentMenu ("Ability/Restrictions/Entity/Entity Is Not In Agony")] 
public class EntityIsNotInAgony : AbilityEntityRestriction
{
	public override bool Check (ActiveAbility ability, Entity source, Entity entityToCheck)
	{
		if (entityToCheck.enchantable != null && !entityToCheck.enchantable.HasEnchantment (EnchantmentType.Agony)) {
			return true;
		} else {
			return false;
		}
	}
}
