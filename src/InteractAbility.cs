/*
 * A direct-targeted ability whose extra check only requires the target cell to have a non-null
 * interactable; the user's own type is not checked at all.
 */
using UnityEngine;

[AddComponentMenu("Ability/Interact Ability")]
public class InteractAbility : DirectAbility
{
	protected override bool CanUseExtraChecks(Entity source, Cell targetCell, int parameter = -1, bool debugMessages = false)
	{
		// Must target a cell with an interactable
		if (targetCell.interactable == null)
		{
			if (debugMessages)
				Debug.LogError("Ability.CanUseExtraChecks: " + this.name + " must target a cell with an interactable in it.");
			return false;
		}
		return true;
	}
}
