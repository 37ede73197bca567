using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Entity/Components/Sight Trackers/Simple Sight Tracker")]
public class SimpleSightTracker : SightTracker
{
	/// <summary>
	/// Positions that pass the line-of-sight test are cached into the current view, so later calls
	/// for them skip the sight check until the next Clear.
	/// </summary>
	public override bool CanSee(IVector2 targetPosition)
	{
		if (m_currentView.Contains(targetPosition))
		{
			return true;
		}
		// Blind limits sight to distance 1; adjacent positions still get the normal line check.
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

	/// <summary>
	/// Rebuilds everything from scratch; a character outside the active level ends with empty sight
	/// and range 99.
	/// </summary>
	protected override void UpdateSight()
	{
		Clear();
		if (!Demon.activeLevel.Contains(entity))
		{
			return;
		}
		LinkedList<IVector2> linkedList = new LinkedList<IVector2>();
		Character character = null;
		foreach (Character character2 in Demon.activeLevel.characters)
		{
			linkedList = SightUtility.CanSeeWithLine(entity, entity.position, character2.position);
			if (linkedList.Count <= 0)
			{
				continue;
			}
			// Pariah list records every character with a clear line, even ones Blind then hides,
			// so it can hold more than the visible list.
			m_currentPariahCharacters.AddLast(character2);
			if (entity.enchantable != null && entity.enchantable.HasEnchantment(EnchantmentType.Blind) && GridUtility.GetSightDistanceTo(entity.position, character2.position) > 1)
			{
				continue;
			}
			m_currentCharactersInView.AddLast(character2);
			m_currentView.AddLast(character2.position);
			if (entity.GetReaction(character2) == Reaction.Hostile)
			{
				// Only the first hostile seen in iteration order is reported to the AI, not the
				// nearest.
				if (!m_enemiesInSight)
				{
					m_enemiesInSight = true;
					character = character2;
				}
				// Nearest-enemy range uses walk distance, while Blind and fire range use sight
				// distance.
				int walkDistanceTo = GridUtility.GetWalkDistanceTo(entity.position, character2.position);
				if (walkDistanceTo <= m_rangeToNearestEnemy)
				{
					m_rangeToNearestEnemy = walkDistanceTo;
				}
				AddFiringLineToCharacter(linkedList, character2);
			}
			else if (entity.GetReaction(character2) == Reaction.Friendly && character2 != entity)
			{
				m_visibleAllyCount++;
			}
		}
		if (character != null && entity.aiController != null)
		{
			entity.aiController.ReportEnemySighting(character);
		}
	}
}
