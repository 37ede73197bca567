/*
 * Spawns one character from the level's character spawn table at a random visible position close
 * to the source entity, then logs whether trouble arrived.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpawnMonstersResult : Result
{
	protected Entity m_source;

	public SpawnMonstersResult(Entity source)
	{
		m_source = source;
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
        LinkedList<IVector2> visiblePositions = new LinkedList<IVector2>();
        // A source without a sight tracker ends the result at once, with no message.
        if (m_source.sightTracker != null)
        {
            visiblePositions = m_source.sightTracker.GetAllVisiblePositions();
        }
        else
        {
            return true;
        }

        List<IVector2> closeEnoughPositions = new List<IVector2>();
        foreach (IVector2 position in visiblePositions)
        {
            // Only visible positions with a sight distance under 7 are kept; a source that sees no
            // such cell gets the failure message.
            if (GridUtility.GetSightDistanceTo(m_source.position, position) < 7)
            {
                closeEnoughPositions.Add(position);
            }
        }

        bool spawnSuccessful = false;
        // Positions are drawn at random without replacement until one Spawn call reports success.
        while (spawnSuccessful == false && closeEnoughPositions.Count > 0)
        {
            int index = UnityEngine.Random.Range(0, closeEnoughPositions.Count);
            IVector2 targetPosition = closeEnoughPositions[index];
            closeEnoughPositions.RemoveAt(index);

            if (DungeonManager.Spawn(Demon.activeLevel, targetPosition, SpawnTableType.Character, true) == true)
            {
                spawnSuccessful = true;
            }
        }

        if (spawnSuccessful == true)
        {
            MessageLog.AddMessage("Trouble comes your way!", MessageColor.Caution);
        }
        else
        {
            MessageLog.AddMessage("But trouble doesn't come your way...", MessageColor.Miss);
        }

        return true;
	}
    
}
