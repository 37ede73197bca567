/*
 * Each class is a yes/no test that an ability applies to a single entity. It overrides Check,
 * ignores the ability and source arguments, and reads only the entity being checked. Each test
 * returns false when the component it reads (resistances, damageable or abilitySet) is null, so an
 * entity without that component never matches. System.Linq supplies the Contains call made on the
 * magical resistance types.
 */
using System.Linq;
using UnityEngine;

[AddComponentMenu("Ability/Restrictions/Entity/Entity Is Weak to Dark")]
public class EntityIsWeakToDark : AbilityEntityRestriction
{
    public override bool Check(ActiveAbility ability, Entity source, Entity entityToCheck)
    {
        // Only the Weak level matches. Any other Dark resistance level returns false, as does a
        // missing resistances component.
        if (entityToCheck.resistances != null && (entityToCheck.resistances.GetResistanceLevel(ResistanceType.Dark) == ResistanceLevel.Weak))
        {
            return true;
        }

        return false;
    }
}
[AddComponentMenu("Ability/Restrictions/Entity/Entity Is Weak to Light")]
public class EntityIsWeakToLight : AbilityEntityRestriction
{
    public override bool Check(ActiveAbility ability, Entity source, Entity entityToCheck)
    {
        // This is the same shape as the Dark test, applied to the Light resistance type.
        if (entityToCheck.resistances != null && (entityToCheck.resistances.GetResistanceLevel(ResistanceType.Light) == ResistanceLevel.Weak))
        {
            return true;
        }

        return false;
    }
}
public class EntityIsWounded : AbilityEntityRestriction
{
    public override bool Check(ActiveAbility ability, Entity source, Entity entityToCheck)
    {
        // Any mismatch counts as wounded, so health above maximumHealth also passes. Only health
        // exactly equal to maximumHealth fails.
        if (entityToCheck.damageable != null && entityToCheck.damageable.health != entityToCheck.damageable.maximumHealth)
        {
            return true;
        }

        return false;
    }
}
[AddComponentMenu("Ability/Restrictions/Entity/Entity Last Used Damaging Ability")]
public class EntityLastUsedDamagingAbility : AbilityEntityRestriction
{
    public override bool Check(ActiveAbility ability, Entity source, Entity entityToCheck)
    {
        // Only the damaging flag of the last used ability is consulted; its resistance type plays
        // no part here.
        if (entityToCheck.abilitySet != null && (entityToCheck.abilitySet.lastUsedAbility.damaging))
        {
            return true;
        }

        return false;
    }
}
[AddComponentMenu("Ability/Restrictions/Entity/Entity Last Used Magical Ability")]
public class EntityLastUsedMagicalAbility : AbilityEntityRestriction
{
    public override bool Check(ActiveAbility ability, Entity source, Entity entityToCheck)
    {
        // Passes when the last used ability's resistance type is one of the entries in
        // Resistances.k_magicalResistanceTypes. Whether that ability was damaging does not matter.
        if (entityToCheck.abilitySet != null && (Resistances.k_magicalResistanceTypes.Contains(entityToCheck.abilitySet.lastUsedAbility.resistanceType)))
        {
            return true;
        }

        return false;
    }
}
[AddComponentMenu("Ability/Restrictions/Entity/Entity Last Used Non Damaging Ability")]
public class EntityLastUsedNonDamagingAbility : AbilityEntityRestriction
{
    public override bool Check(ActiveAbility ability, Entity source, Entity entityToCheck)
    {
        // This is the exact negation of the damaging flag. For any entity with an abilitySet, this
        // test and EntityLastUsedDamagingAbility give opposite answers.
        if (entityToCheck.abilitySet != null && !(entityToCheck.abilitySet.lastUsedAbility.damaging))
        {
            return true;
        }

        return false;
    }
}
