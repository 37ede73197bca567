/*
 * Projectile abilities travel along a line of cells from the user. GetFiringLine builds that path,
 * PredictTargetPositions lists the cells where the shot might stop, and GetTargetPosition resolves
 * the flight with to-hit and dodge rolls. All three walk cells through Demon.activeLevel.
 * m_allowShortStop governs where the flight may end, and characters failing any of
 * m_applicationRestrictions are flown past as if absent.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Ability/Projectile Ability")]
public class ProjectileAbility : ActiveAbility
{
	/// <summary>
	/// When true the path may end at the aimed cell; when false it runs on until range runs out or
	/// a solid cell stops it. GetFiringLine and GetTargetPosition both read it.
	/// </summary>
	[SerializeField]
	protected bool m_allowShortStop = false;

	public override LinkedList<IVector2> GetFiringLine(Entity source, IVector2 targetPosition)
	{
		LinkedList<IVector2> firingLine = new LinkedList<IVector2>();
		LinkedList<IVector2> lineOfFire = SightUtility.GetLineOfFire(source.position, targetPosition, GetMaxRangeForUser(source));
		// The first entry is dropped unless it is the only one, so the firing line is never empty
		// because of this step.
		if (lineOfFire.Count > 1)
			lineOfFire.RemoveFirst();
		Cell cell = null;
		foreach (IVector2 position in lineOfFire)
		{
			// Each position is added before its checks, so a solid cell that stops the path is its
			// last entry.
			firingLine.AddLast(position);
			cell = Demon.activeLevel.GetCell(position);
			if (cell.solid)
				break;
			if (m_allowShortStop && position.x == targetPosition.x && position.y == targetPosition.y)
				break;
		}
		return firingLine;
	}

	/// <summary>
	/// Walks the firing line until a character is hit. result.position ends at the last in-level
	/// cell reached, and characters passed over are recorded as dodged or missed.
	/// </summary>
	public override GetTargetPositionResult GetTargetPosition(Entity source, IVector2 originalTargetPosition, LinkedList<IVector2> firingLine)
	{
		GetTargetPositionResult result = new GetTargetPositionResult();
		Cell cell = null;
		foreach (IVector2 position in firingLine)
		{
			cell = Demon.activeLevel.GetCell(position);
			// An off-level cell ends the flight, leaving result.position at the previous cell.
			if (cell == null)
				break;
			result.position = position;
			if (cell.collision)
			{
				Character targetCharacter = cell.character;
				if (targetCharacter != null)
				{
					// Does this character fail any of the applicable restrictions?
					// if so, skip to the end of the foreach loop
					bool skip = false;
					// A character failing any restriction is not a valid target, so the projectile
					// passes it without a roll.
					foreach (AbilityEntityRestriction restriction in m_applicationRestrictions)
					{
						if (!restriction.Check(this, source, targetCharacter))
						{
							skip = true;
							break;
						}
					}
					if (skip)
						continue;
					// Low profile lets the character avoid the shot before any roll; it is
					// recorded as pre-dodged with true.
					if (LowProfileActivates(source, originalTargetPosition, cell))
					{
						result.AddPreDodgedCharacter(targetCharacter, true);
						continue;
					}
					if (CombatUtility.ToHitRoll(source, targetCharacter, m_aimingType, ResistanceType.None, m_accuracy))
					{
						// Dodge chance is 0 without an ability set, and Overpower halves it by
						// integer division, so 25 becomes 12.
						int dodgeChance = targetCharacter.abilitySet != null ? targetCharacter.abilitySet.GetDodgeChance(source, false) : 0;
						// overpower halves dodge chance
						if (source.abilitySet.HasPassiveFlag(PassiveFlag.Overpower))
							dodgeChance /= 2;

						// Integer Random.Range excludes its upper bound, giving 1 to 100, so a
						// chance of 12 dodges on 12 rolls in 100; AutoHit skips this roll.
						if (m_aimingType != AimingType.AutoHit && targetCharacter.abilitySet != null && UnityEngine.Random.Range(1, 101) <= dodgeChance)
						{
							result.AddPreDodgedCharacter(targetCharacter, false);
							continue;
						}
						// The first character hit ends the walk, so cells beyond it are never
						// examined.
						result.preHitCharacter = targetCharacter;
						return result;
					}

					// A failed to-hit roll records the miss, and the projectile keeps flying.
					result.AddPreMissedCharacter(targetCharacter);
				}
				// no character
				else
				{
					// An empty colliding cell stops the flight only when solid, or at the aimed
					// cell under short stop.
					if (cell.solid)
						break;

					if (m_allowShortStop && position.x == originalTargetPosition.x && position.y == originalTargetPosition.y)
						break;
				}
			}
		}
		return result;
	}
	
	/// <summary>
	/// Lists, in path order and without any rolls, the cells where the projectile could stop. For a
	/// line A, B, C, D with a restriction-passing character at B and non-AutoHit aiming, the result
	/// is B, then D.
	/// </summary>
	public override LinkedList<IVector2> PredictTargetPositions(Entity source, IVector2 originalTargetPosition, LinkedList<IVector2> firingLine)
	{
		LinkedList<IVector2> predictedPositions = new LinkedList<IVector2>();
		Cell nextCell = null;
		bool outOfBounds = false;
		foreach (IVector2 position in firingLine)
		{
			Cell cell = Demon.activeLevel.GetCell(position);
			// Leaving the level adds the last in-level cell, held in nextCell, as the stopping
			// point.
			if (cell == null)
			{
				outOfBounds = true;
				if (nextCell != null && !predictedPositions.Contains(nextCell.position))
					predictedPositions.AddLast(nextCell.position);
				break;
			}
			nextCell = cell;
			if (cell.collision)
			{
				// A cell where low profile activates is left out, since the shot cannot stop
				// there.
				if (LowProfileActivates(source, originalTargetPosition, cell))
					continue;
				// Character is present
				if (cell.character != null)
				{
					// if we're unaimed, just count any character as a hit
					if (m_aimingType == AimingType.AutoHit)
					{
						predictedPositions.AddLast(position);
						break;
					}
					// Does this character fail any of the applicable restrictions?
					// if so, skip to the end of the foreach loop
					bool skip = false;
					foreach (AbilityEntityRestriction restriction in m_applicationRestrictions)
					{
						if (!restriction.Check(this, source, cell.character))
						{
							skip = true;
							break;
						}
					}
					if (skip)
						continue;
				}
				// A character that may be missed, or a colliding cell without one, is added and
				// the walk continues.
				predictedPositions.AddLast(position);
			}
		}
		// The path's end is appended when not already listed and the path stayed in the level; an
		// empty firing line logs an error and returns null instead of a list.
		if (firingLine.Count > 0)
		{
			// if allow short stop: predicted positions always include last position, unless outofbounds
			// if !allow short stop: technically won't hurt if it does, so just GO FOR IT
			if (!predictedPositions.Contains(firingLine.Last.Value) && !outOfBounds)
				predictedPositions.AddLast(firingLine.Last.Value);
		}
		else
		{
			Debug.LogError("ProjectileAbility.PredictTargetPosition: Specified firing line was not valid!");
			return null;
		}

		return predictedPositions;
	}
}
