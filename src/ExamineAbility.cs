/*
 * An examine action built on PlaceholderAbility that can target only a cell holding at least one
 * Character; the scan of the cell's entities stops at the first Character found, and other entity
 * types never satisfy it.
 */
using UnityEngine;

[AddComponentMenu("Ability/Examine Ability")]
public class ExamineAbility : PlaceholderAbility
{
	protected override bool CanUseExtraChecks(Entity source, Cell targetCell, int parameter = -1, bool debugMessages = false)
	{
		// Must target a cell with a character present
		bool characterPresent = false;
		foreach (Entity entity in targetCell.entities)
		{
			if (entity is Character)
			{
				characterPresent = true;
				break;
			}
		}
		if (!characterPresent)
		{
			if (debugMessages)
				Debug.LogError("Ability.CanUseExtraChecks: " + this.name + " must target a cell with a character.");
			return false;
		}
		return true;
	}
}
