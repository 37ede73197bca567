/*
 * A direct-targeted ability that needs a Summoner with a free active slot and a target cell
 * without collision. The null test short-circuits, so ActiveSlotAvailable is called only on a real
 * Summoner, and the cell is checked only after the user passes.
 */
using UnityEngine;

[AddComponentMenu("Ability/Summon Ability")]
public class SummonAbility : DirectAbility
{
	protected override bool CanUseExtraChecks(Entity source, Cell targetCell, int parameter = -1, bool debugMessages = false)
	{
		Summoner summoner = source as Summoner;
		if (summoner == null || !summoner.ActiveSlotAvailable())
		{
			if (debugMessages)
				Debug.LogError("Ability.CanUseExtraChecks: Source must be a summoner with an active slot available.");
			return false;
		}

		if (targetCell.collision)
		{
			if (debugMessages)
				Debug.LogError("Ability.CanUseExtraChecks: " + this.name + " must target a cell with no collision.");
			return false;
		}

		return true;
	}
}
