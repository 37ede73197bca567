/*
 * A direct-targeted ability usable only by a Summoner; other sources fail the extra check, with a
 * generic error logged when debugMessages is true.
 */
using UnityEngine;

[AddComponentMenu("Ability/Soul Armor Ability")]
public class SoulArmorAbility : DirectAbility
{
	protected override bool CanUseExtraChecks(Entity source, Cell targetCell, int parameter = -1, bool debugMessages = false)
	{
		Summoner summoner = source as Summoner;
		if (summoner == null)
		{
			if (debugMessages)
				Debug.LogError("Ability.CanUseExtraChecks: Source must be a summoner.");
			return false;
		}
		return true;
	}
}
