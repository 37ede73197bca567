/*
 * Places a prepared list of characters onto the active level, pairing each with the spawn point at
 * the same index. Any character that cannot be placed is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpawnCharacterGroupResult : Result {
    protected List<Character> m_characters = new List<Character>();
    protected List<IVector2> m_spawnPoints = new List<IVector2>();

    /// <summary>
    /// The constructor stores the caller's lists themselves, not copies, so Process empties the
    /// caller's lists as it consumes them.
    /// </summary>
    public SpawnCharacterGroupResult(List<Character> characters, List<IVector2> spawnPoints)
	{
        m_characters = characters;
        m_spawnPoints = spawnPoints;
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
        // Placement stops at the first AddEntity failure; that character and every one after it
        // falls through to the destroy loop.
        while (m_characters.Count > 0 && m_spawnPoints.Count > 0)
        {
            if (Demon.activeLevel.AddEntity(m_characters[0], m_spawnPoints[0]) == true)
            {
                m_characters.RemoveAt(0);
                m_spawnPoints.RemoveAt(0);
            }
            else
            {
                break;
            }
        }

        // This also covers having more characters than spawn points, so no character is left
        // unplaced.
        while (m_characters.Count > 0)
        {
            Character character = m_characters[0];
            m_characters.RemoveAt(0);
            GameObject.DestroyImmediate(character.gameObject);
        }

        return true;
    }
    
}
