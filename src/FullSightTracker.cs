/*
 * Rebuilds the entity's view on each update. It calls Clear, then scans a square of cells up to 8
 * from the entity, clamped to the level bounds. For each cell with a sight line, it records the
 * position, the items and any character. Hostile characters set the enemy flag, shrink the
 * nearest-enemy walk distance and get a firing line. Friendly characters other than the entity
 * itself raise the ally count. For a player, ally indicators, level visibility and rendering are
 * then refreshed.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A component which tracks the sight limits for a full sight faculty.
/// </summary>
[AddComponentMenu("Entity/Components/Sight Trackers/Full Sight Tracker")]
public class FullSightTracker : SightTracker
{
	#region Mutators

	/// <summary>
	/// Update the component's tracking of the sight range.
	/// </summary>
	protected override void UpdateSight()
	{
		Clear();

		// An entity outside the active level keeps only what Clear left.
		if (!Demon.activeLevel.Contains(entity))
			return;

		IVector2 levelSize = Demon.activeLevel.size;
		
		int distanceFromCenter = 8;
		
		// Example: at x=3 in a level 20 wide, left clamps from -5 to 0 and right is 11, so twelve
		// columns are scanned.
		int left = this.entity.position.x - distanceFromCenter;
		if (left < 0)
			left = 0;
		
		int right = this.entity.position.x + distanceFromCenter;
		if (right >= levelSize.x)
			right = levelSize.x - 1;
		
		int down = this.entity.position.y - distanceFromCenter;
		if (down < 0)
			down = 0;
		
		int up = this.entity.position.y + distanceFromCenter;
		if (up >= levelSize.y)
			up = levelSize.y - 1;
		
		IVector2 position = new IVector2(0, 0);
		LinkedList<IVector2> line = new LinkedList<IVector2>();
		
		for (int j = down; j <= up; j++)
		{
			for (int i = left; i <= right; i++)
			{
				position.x = i;
				position.y = j;

				// Make sure it can see the position, minus sight obstructions
				line = SightUtility.CanSeeWithLine(entity, entity.position, position);
				
				// An empty line means the cell cannot be seen.
				if (line.Count > 0)
				{
					Cell cell = Demon.activeLevel.GetCell(position);
					
					// A blinded entity still tracks characters beyond distance 1 as pariahs, but
					// their cells, items and reactions are not recorded.
					if (entity.enchantable != null && entity.enchantable.HasEnchantment(EnchantmentType.Blind) && GridUtility.GetSightDistanceTo(entity.position, cell.position) > 1)
					{
						if (cell.character != null)
							m_currentPariahCharacters.AddLast(cell.character);
					}
					else
					{
						m_currentView.AddLast(position);
						
						foreach (Item item in cell.items)
						{
							m_currentItemsInView.AddLast(item);
						}
						
						if (cell.character != null)
						{
							m_currentPariahCharacters.AddLast(cell.character);
							m_currentCharactersInView.AddLast(cell.character);
							
							if (this.entity.GetReaction(cell.character) == Reaction.Hostile)
							{
								m_enemiesInSight = true;
								
								int distance = GridUtility.GetWalkDistanceTo(this.entity.position, cell.position);
								if (distance <= m_rangeToNearestEnemy)
									m_rangeToNearestEnemy = distance;
								
								AddFiringLineToCharacter(line, cell.character);
							}
							else if (this.entity.GetReaction(cell.character) == Reaction.Friendly && entity != cell.character)
							{
								m_visibleAllyCount++;
							}
						}
					}
				}
			}
		}
		
		// Only have the player character show the ally indicators.
		if (this.entity is Player)
		{
			this.entity.playerController.UpdateAllySightIndicators();
			Demon.activeLevel.UpdateVisibility(entity);
			Demon.legoRendererGrid.RenderLevel(Demon.activeLevel, entity.position);
		}
	}
	#endregion
}
