/*
 * A direct-targeted ability whose extra use check accepts only a Summoner source, logging the
 * source's name on refusal when debugMessages is true.
 */
using UnityEngine;

[AddComponentMenu("Ability/Revive Demon Ability")]
public class ReviveDemonAbility : DirectAbility
{
	protected override bool CanUseExtraChecks(Entity source, Cell targetCell, int parameter = -1, bool debugMessages = false)
	{
		Summoner summoner = source as Summoner;
		if (summoner == null)
		{
			if (debugMessages)
				Debug.LogError("ReviveDemonAbility.CanUseExtraChecks: " + source.name + " is not a summoner.");
			return false;
		}
		return true;
	}
}
