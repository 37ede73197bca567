/*
 * A direct-targeted ability refused for any user that is not a Player, with the reason logged when
 * debugMessages is true.
 */
using UnityEngine;

[AddComponentMenu("Ability/Level Up Ability")]
public class LevelUpAbility : DirectAbility
{
	protected override bool CanUseExtraChecks(Entity source, Cell targetCell, int parameter = -1, bool debugMessages = false)
	{
		Player player = source as Player;
		if (player == null)
		{
			if (debugMessages)
				Debug.LogError("Ability.CanUseExtraChecks: Source must be a player.");
			return false;
		}
		return true;
	}
}
