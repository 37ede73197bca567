using UnityEngine;

[AddComponentMenu("Ability/Get Ability")]
public class GetAbility : DirectAbility
{
	protected override bool CanUseExtraChecks(Entity source, Cell targetCell, int parameter = -1, bool debugMessages = false)
	{
		// Source must have an inventory
		if (source.inventory == null)
		{
			if (debugMessages)
				Debug.LogError("Ability.CanUseExtraChecks: " + this.name + " can only be used by entities with an inventory.");
			return false;
		}
		// Must target a cell with an item in it
		if (targetCell.items.Count <= 0)
		{
			if (debugMessages)
				Debug.LogError("Ability.CanUseExtraChecks: " + this.name + " must target a cell with an item in it.");
			return false;
		}
		return true;
	}
}
