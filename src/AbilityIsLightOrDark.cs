/*
 * A restriction component that passes when the ability's resistance type is Light or Dark; every
 * other resistance type fails.
 */
using UnityEngine;

[AddComponentMenu ("Ability/Restrictions/Ability/Ability Is Light Or Dark")] 
public class AbilityIsLightOrDark : AbilityRestriction
{
	public override bool Check(ActiveAbility ability)
	{
		if (ability.resistanceType == ResistanceType.Light || ability.resistanceType == ResistanceType.Dark) {
			return true;
		} else {
			return false;
		}
	}
}
