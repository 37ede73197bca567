/*
 * Tries to place one hidden item at a random spot far from the source entity and reports whether
 * anything new appeared. On success it also refreshes the minimap.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpawnHiddenItemsResult : Result
{
	protected Entity m_source;

	public SpawnHiddenItemsResult(Entity source)
	{
		m_source = source;
	}

	public override bool forceNextFrame
	{
		get { return false; }
	}

	public override bool heavy
	{
		get { return false; }
	}

	public override bool requiresPlayerInput
	{
		get { return false; }
	}

	public override bool Process()
	{
        // Candidates come from GridUtility for the 10 to 16 range around the source.
        List<IVector2> availablePositions = new List<IVector2>(GridUtility.GetPositionsAroundPoint(m_source.position, 10, 16));
        int spawnAmount = 0;

        // The item count before spawning is compared afterwards, so a Spawn call that returns true
        // but adds no item still counts as a failure.
        int beginningItemAmount = Demon.activeLevel.items.Count;

        // The loop stops after one successful spawn or when every candidate has been tried.
        while (spawnAmount < 1 && availablePositions.Count > 0)
        {
            int index = Random.Range(0, availablePositions.Count);
            IVector2 targetPosition = availablePositions[index];
            availablePositions.RemoveAt(index);

            // Cells holding a portal or any item are skipped so the new item never shares a cell.
            if (Demon.activeLevel.GetCell(targetPosition).portal != null || Demon.activeLevel.GetCell(targetPosition).items.Count > 0)
            {
                continue;
            }

            if (DungeonManager.Spawn(Demon.activeLevel, targetPosition, SpawnTableType.Item) == true)
            {
                spawnAmount++;
            }
        }

        if (spawnAmount > 0 && Demon.activeLevel.items.Count > beginningItemAmount)
        {
            MessageLog.AddMessage("Additional object presence detected!", MessageColor.VeryGood);
            Demon.miniMapDisplay.UpdateWithLevel(Demon.activeLevel);
        }
        else
        {
            MessageLog.AddMessage("No additional items found.", MessageColor.Miss);
        }

        return true;
	}
    
}
