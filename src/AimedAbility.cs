/*
 * Keeps an ability usable only when its shot would land exactly on the aimed cell. GetFiringLine
 * walks from the user toward the target, and the extra use check compares the target with the
 * first position PredictTargetPositions derives from that line.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Ability/Aimed Ability")]
public class AimedAbility : ActiveAbility
{
	protected override bool CanUseExtraChecks(Entity source, Cell targetCell, int parameter = -1, bool debugMessages = false)
	{
		IVector2 predictedPosition = PredictTargetPositions(source, targetCell.position, GetFiringLine(source, targetCell.position)).First.Value;
		if (targetCell.position.x != predictedPosition.x || targetCell.position.y != predictedPosition.y)
		{
			if (debugMessages)
				Debug.LogError("Ability.CanUseExtraChecks: " + this.name + " is an aimed ability, it must have identical aim and final target positions.");
			return false;
		}
		return true;
	}

	public override LinkedList<IVector2> GetFiringLine(Entity source, IVector2 targetPosition)
	{
		LinkedList<IVector2> firingLine = new LinkedList<IVector2>();
		LinkedList<IVector2> lineOfFire = SightUtility.GetLineOfFire(source.position, targetPosition, GetMaxRangeForUser(source));
		if (lineOfFire.Count > 1)
			lineOfFire.RemoveFirst();

		Cell cell = null;
		foreach (IVector2 position in lineOfFire)
		{
			cell = Demon.activeLevel.GetCell(position);
			if (cell == null)
				break;

			firingLine.AddLast(position);
			// The last entry is the target or the first colliding cell, whichever comes first; an
			// off-level cell ends the line before it is added.
			if (position.x == targetPosition.x && position.y == targetPosition.y || cell.collision)
				break;
		}
		return firingLine;
	}
}
