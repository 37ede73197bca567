/*
 * A restriction component that passes only when the ability's directlyDamaging flag is set.
 */
using UnityEngine;

[AddComponentMenu ("Ability/Restrictions/Ability/Ability Is Directly Damaging")] 
public class AbilityIsDirectlyDamaging : AbilityRestriction
{
	public override bool Check (ActiveAbility ability)
	{
		if (ability.directlyDamaging) {
			return true;
		} else {
			return false;
		}
	}
}
