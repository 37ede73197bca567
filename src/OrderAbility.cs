/*
 * A direct-targeted ability for a Summoner with allies in play: the Summoner cast is checked
 * first, so activeCount is read only on a non-null summoner, and a count of zero or less fails.
 */
using UnityEngine;

[AddComponentMenu("Ability/Order Ability")]
public class OrderAbility : DirectAbility
{
	protected override bool CanUseExtraChecks(Entity source, Cell targetCell, int parameter = -1, bool debugMessages = false)
	{
		Summoner summoner = source as Summoner;
		if (summoner == null)
		{
			if (debugMessages)
				Debug.LogError("OrderAbility.CanUseExtraChecks: " + source.name + " is not a summoner.");
			return false;
		}
		if (summoner.activeCount <= 0)
		{
			if (debugMessages)
				Debug.LogError("OrderAbility.CanUseExtraChecks: " + source.name + " has no active allies.");
			return false;
		}
		return true;
	}
}
