/*
 * Spawns a group of attackers near the player and points them at the source entity. Process first
 * collects candidate cells in a pattern chosen by the appearance type. It then asks the spawn
 * table which entities to create and tries random candidates until one placement succeeds. Finally
 * it marks the spawned entities and sets kill orders.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpawnAttackersResult : Result
{
	protected Entity m_source;
	/// <summary>
	/// Decides which entities are created; a table that yields none ends the result without
	/// spawning.
	/// </summary>
	protected SpawnTable m_spawnTable;
    /// <summary>
    /// Chooses both how candidate cells are picked and the flag passed to
    /// DungeonManager.SpawnCharacters.
    /// </summary>
    protected SpawnAppearanceType m_appearanceType;

	public SpawnAttackersResult(Entity source, SpawnTable spawnTable, SpawnAppearanceType appearanceType)
	{
		m_source = source;
		m_spawnTable = spawnTable;
        m_appearanceType = appearanceType;
	}

	public override bool forceNextFrame
	{
		get { return false; }
	}

	public override bool heavy
	{
		get { return true; }
	}

	public override bool requiresPlayerInput
	{
		get { return false; }
	}

	public override bool Process()
	{
        List<IVector2> availableSpawnPoints = new List<IVector2>();
        // SightEdge keeps open cells that the player cannot see but that touch a visible,
        // non-solid cell, so attackers appear just past the edge of the player's view.
        if (m_appearanceType == SpawnAppearanceType.SightEdge)
        {
            LinkedList<IVector2> possiblePositions = GridUtility.GetPositionsAroundPoint(Demon.player.position, 1, 9);
            foreach (IVector2 position in possiblePositions)
            {
                Cell cell = Demon.activeLevel.GetCell(position);
                if (cell == null || cell.collision == true)
                {
                    continue;
                }
                if (SightUtility.CanSee(Demon.player, Demon.player.position, cell.position) == true)
                {
                    continue;
                }
                // One adjacent visible, non-solid cell is enough; the break stops the same
                // position from being added twice.
                LinkedList<IVector2> surroundingLocations = GridUtility.GetPositionsAroundPoint(position, 1, 1);
                foreach (IVector2 surroundingLocation in surroundingLocations)
                {
                    Cell surroundingCell = Demon.activeLevel.GetCell(surroundingLocation);
                    if (surroundingCell == null)
                    {
                        continue;
                    }
                    if ((SightUtility.CanSee(Demon.player, Demon.player.position, surroundingCell.position) == true) && (surroundingCell.solid == false))
                    {
                        availableSpawnPoints.Add(position);
                        break;
                    }
                }
            }
        }
        else if (m_appearanceType == SpawnAppearanceType.WarpIn)
        {
            LinkedList<IVector2> possiblePositions = GridUtility.GetPositionsAroundPoint(Demon.player.position, 1, 8);
            foreach (IVector2 position in possiblePositions)
            {
                Cell cell = Demon.activeLevel.GetCell(position);
                if (cell == null || cell.collision == true)
                {
                    continue;
                }
                if (SightUtility.CanSee(Demon.player, Demon.player.position, cell.position) == true)
                {
                    availableSpawnPoints.Add(position);
                }
            }
        }

        LinkedList<Entity> spawnedEntities = new LinkedList<Entity>();
        m_spawnTable.GetSpawnResult(spawnedEntities, Demon.activeLevel.levelName);

		// Returning here skips placement entirely when the table produced no entities.
		if (spawnedEntities.Count == 0)
		{
            return true;
        }

        bool spawnSuccessful = false;
        LinkedList<Entity> spawnedEntityList = new LinkedList<Entity>();
        // Candidates are drawn at random without replacement, so each is tried at most once. If
        // every attempt places nothing, spawnedEntityList stays empty and the loop below does
        // nothing.
        while (spawnSuccessful == false && availableSpawnPoints.Count > 0)
        {
            int index = UnityEngine.Random.Range(0, availableSpawnPoints.Count);
            IVector2 trySpawnPosition = availableSpawnPoints[index];
            availableSpawnPoints.RemoveAt(index);

            if (m_appearanceType == SpawnAppearanceType.SightEdge)
            {
                spawnedEntityList = DungeonManager.SpawnCharacters(Demon.activeLevel, spawnedEntities, trySpawnPosition, false);
            }
            else
            {
                spawnedEntityList = DungeonManager.SpawnCharacters(Demon.activeLevel, spawnedEntities, trySpawnPosition, true);
            }
            if (spawnedEntityList.Count > 0)
            {
                spawnSuccessful = true;
            }
        }

        // Non-unique spawns give no experience. Only leaderless AIs get the kill order against
        // m_source.
        foreach (Entity spawnedEntity in spawnedEntityList)
        {
            if (spawnedEntity.unique == false && spawnedEntity.attributes != null)
            {
                spawnedEntity.attributes.worthNoExperience = true;
            }
            if (spawnedEntity.aiController != null && spawnedEntity.aiController.leader == null)
            {
                spawnedEntity.aiController.killOrderTarget = m_source;
            }
        }
        return true;
	}

}
