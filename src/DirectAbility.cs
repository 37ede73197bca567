/*
 * A base for abilities aimed straight at a cell with no path, so its firing line holds only the
 * target position and no intervening cell can block it.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Ability/Direct Ability")]
public class DirectAbility : ActiveAbility
{
	public override LinkedList<IVector2> GetFiringLine(Entity source, IVector2 targetPosition)
	{
		LinkedList<IVector2> firingLine = new LinkedList<IVector2>();
		firingLine.AddLast(targetPosition);
		return firingLine;
	}
}
