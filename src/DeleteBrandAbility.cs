/*
 * A direct-targeted ability whose extra check requires a Summoner source; on failure it returns
 * false and, with debugMessages set, logs the source's name.
 */
using UnityEngine;

[AddComponentMenu("Ability/Delete Brand Ability")]
public class DeleteBrandAbility : DirectAbility
{
	protected override bool CanUseExtraChecks(Entity source, Cell targetCell, int parameter = -1, bool debugMessages = false)
	{
		Summoner summoner = source as Summoner;
		if (summoner == null)
		{
			if (debugMessages)
				Debug.LogError("DeleteBrandAbility.CanUseExtraChecks: " + source.name + " is not a summoner.");
			return false;
		}
		return true;
	}
}
