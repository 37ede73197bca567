/*
 * Contract for spawnable things: checks whether a named level allows spawning, and writes the
 * spawn's entities into a caller-supplied linked list.
 */
using System.Collections.Generic;
public interface ISpawnable
{
	void GetSpawnResult(LinkedList<Entity> result, string levelName);

	bool IsValidToSpawn(string levelName);
}
