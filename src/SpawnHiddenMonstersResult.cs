/*
 * Reveals an extra enemy for the source entity. One time in four it queues a ghost result instead
 * of spawning. Otherwise it tries random visible positions until an ordinary or cryptid spawn
 * succeeds, then logs a message matching the outcome.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpawnHiddenMonstersResult : Result
{
	protected Entity m_source;

	public SpawnHiddenMonstersResult(Entity source)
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
        // Random.Range(1, 101) yields 1 to 100, so values up to 25 give a 25% chance.
        int chance = Random.Range(1, 101);
        if (chance <= 25)
        {
            Demon.QueueResult(new GetGhostResult(Demon.activeLevel.displayName, true, true));
            return true;
        }

        List<IVector2> availablePositions = new List<IVector2>();
        // Without a sight tracker the list stays empty, the spawn loop is skipped and the failure
        // message is logged.
        if (m_source.sightTracker != null)
        {
            availablePositions = new List<IVector2>(m_source.sightTracker.GetAllVisiblePositions());
        }

        bool spawnSuccessful = false;
        bool cryptidSpawn = false;
        while (spawnSuccessful == false && availablePositions.Count > 0)
        {
            int index = Random.Range(0, availablePositions.Count);
            IVector2 targetPosition = availablePositions[index];
            availablePositions.RemoveAt(index);

            // A fresh roll on each attempt: 1 to 67 uses the character spawn table, 68 to 100 uses
            // the level's cryptid encounter. A level with no cryptid encounter always uses the
            // table.
            chance = Random.Range(1, 101);
            if (chance <= 67 || Demon.activeLevel.cryptidEncounter == null)
            {
                if (DungeonManager.Spawn(Demon.activeLevel, targetPosition, SpawnTableType.Character, true) == true)
                {
                    spawnSuccessful = true;
                }
            }
            else
            {
                LinkedList<Entity> spawnedHiddenEntities = new LinkedList<Entity>();
                Demon.activeLevel.cryptidEncounter.GetSpawnResult(spawnedHiddenEntities, Demon.activeLevel.levelName);

                // An empty cryptid roll counts as a failed attempt, and the next random position
                // is tried.
                if (spawnedHiddenEntities.Count > 0)
                {
                    LinkedList<Entity> characters = DungeonManager.SpawnCharacters(Demon.activeLevel, spawnedHiddenEntities, targetPosition, true);
                    if (characters.Count > 0)
                    {
                        spawnSuccessful = true;
                        cryptidSpawn = true;
                    }
                }
            }
        }

        if (spawnSuccessful == true)
        {
            if (cryptidSpawn == true)
            {
                MessageLog.AddMessage("Unusual enemy presence detected!", MessageColor.Caution);
            }
            else
            {
                MessageLog.AddMessage("Additional enemy presence detected!", MessageColor.VeryGood);
            }
            Demon.miniMapDisplay.UpdateWithLevel(Demon.activeLevel);
        }
        else
        {
            MessageLog.AddMessage("No additional enemies found.", MessageColor.Miss);
        }

        return true;
	}
    
}
