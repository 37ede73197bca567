/*
 * Holds the outcome of working out where an ability lands. GetTargetPositionResult carries the
 * final grid position, an optional pre-hit entity, and an ordered list of TargetResolution records
 * for entities that dodged or were missed. TargetResolution values are set once in its constructor
 * and are only read afterwards.
 */
using System.Xml.Serialization;
using UnityEngine;
using System;
using System.Collections.Generic;
using Random = System.Random;


public class TargetResolution
{
    protected Entity m_entity;
    protected bool m_lowProfileUsed;
    protected TargetResolutionType m_resolution;


	public TargetResolution(Entity initEntity, TargetResolutionType initResolution, bool initLowProfileUsed)
	{
		m_entity = initEntity;
		m_resolution = initResolution;
	    m_lowProfileUsed = initLowProfileUsed;
	}

	// GETTERS
    public Entity entity
    {
        get { return m_entity; }
    }

    public bool lowProfileUsed
    {
        get { return m_lowProfileUsed; }
    }

    public TargetResolutionType resolution
    {
        get { return m_resolution; }
    }
}

public class GetTargetPositionResult
{
    protected Entity m_preHitCharacter;
    /// <summary>
    /// Stays at (0, 0) until a caller assigns position.
    /// </summary>
    protected IVector2 m_position = new IVector2(0, 0);
    protected LinkedList<TargetResolution> m_resolvedCharacters = new LinkedList<TargetResolution>();


	public GetTargetPositionResult() {}

	// GETTERS
    public IVector2 position
    {
        get { return m_position; }
        set { m_position = value; }
    }

    public Entity preHitCharacter
    {
        // Stays null until a caller assigns it.
        get { return m_preHitCharacter; }
        set { m_preHitCharacter = value; }
    }

    public LinkedList<TargetResolution> resolvedCharacters
    {
        // Returns the live list, not a copy. Entries appear in the order the Add methods appended
        // them.
        get { return m_resolvedCharacters; }
    }

    public void AddPreDodgedCharacter(Entity entity, bool lowProfileUsed)
    {
        m_resolvedCharacters.AddLast(new TargetResolution(entity, TargetResolutionType.Dodge, lowProfileUsed));
    }

    public void AddPreMissedCharacter(Entity entity)
    {
        // A miss always records lowProfileUsed as false; only dodges carry that flag.
        m_resolvedCharacters.AddLast(new TargetResolution(entity, TargetResolutionType.Miss, false));
    }
}
