using UnityEngine;

[AddComponentMenu("Ability/Use Portal Ability")]
public class UsePortalAbility : DirectAbility
{
	protected override bool CanUseExtraChecks(Entity source, Cell targetCell, int parameter = -1, bool debugMessages = false)
	{
		// Must target a cell with a portal with the usable flag set
		if (targetCell.portal == null || !targetCell.portal.usable)
		{
			if (debugMessages)
				Debug.LogError("Ability.CanUseExtraChecks: " + this.name + " must target a cell with a portal.");
			return false;
		}
		return true;
	}
}
