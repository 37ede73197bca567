/*
 * A direct-targeted ability limited to Summoner users; a non-Summoner source fails the extra
 * check, and the reason is logged only when debugMessages is set.
 */
using UnityEngine;

[AddComponentMenu("Ability/Consume Demon Ability")]
public class ConsumeDemonAbility : DirectAbility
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
