/*
 * Computes sight by tracing a line from the entity to each character in the active level. A
 * blinded entity is limited to distance 1. The update records each hostile's range and fire line,
 * counts allies, and reports the first enemy seen to the AI controller.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Entity/Components/Sight Trackers/Simple Sight Tracker")]
public class SimpleSightTracker : SightTracker
{
	public override bool CanSee(IVector2 targetPosition)
	{
		// Positions confirmed here are cached in m_currentView, so repeat checks skip the line
		// test until the next Clear.
		if (m_currentView.Contains(targetPosition))
		{
			return true;
		}
		if (entity.enchantable != null && entity.enchantable.HasEnchantment(EnchantmentType.Blind) && GridUtility.GetSightDistanceTo(entity.position, targetPosition) > 1)
		{
			return false;
		}
		if (SightUtility.CanSee(entity, entity.position, targetPosition))
		{
			m_currentView.AddLast(targetPosition);
			return true;
		}
		return false;
	}

	protected override void UpdateSight()
	{
		Clear();
		// An entity outside the active level keeps the empty state that Clear left.
		if (!Demon.activeLevel.Contains(entity))
		{
			return;
		}
		LinkedList<IVector2> line = new LinkedList<IVector2>();
		Character firstEnemy = null;
		foreach (Character other in Demon.activeLevel.characters)
		{
			line = SightUtility.CanSeeWithLine(entity, entity.position, other.position);
			if (line.Count <= 0)
			{
				continue;
			}
			// Every character with an unblocked line is recorded here before the blindness test,
			// so this list includes characters a blinded entity cannot see.
			m_currentPariahCharacters.AddLast(other);
			if (entity.enchantable != null && entity.enchantable.HasEnchantment(EnchantmentType.Blind) && GridUtility.GetSightDistanceTo(entity.position, other.position) > 1)
			{
				continue;
			}
			m_currentCharactersInView.AddLast(other);
			m_currentView.AddLast(other.position);
			if (entity.GetReaction(other) == Reaction.Hostile)
			{
				if (!m_enemiesInSight)
				{
					m_enemiesInSight = true;
					firstEnemy = other;
				}
				int walkDistanceTo = GridUtility.GetWalkDistanceTo(entity.position, other.position);
				// The range uses walk distance, while the fire-line check uses sight distance.
				if (walkDistanceTo <= m_rangeToNearestEnemy)
				{
					m_rangeToNearestEnemy = walkDistanceTo;
				}
				AddFiringLineToCharacter(line, other);
			}
			else if (entity.GetReaction(other) == Reaction.Friendly && other != entity)
			{
				m_visibleAllyCount++;
			}
		}
		if (firstEnemy != null && entity.aiController != null)
		{
			// Only the first hostile in iteration order is reported, once per update.
			entity.aiController.ReportEnemySighting(firstEnemy);
		}
	}
}
