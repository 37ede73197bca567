/*
 * Base for per-character sight. Subclasses fill the visible characters, items, positions, fire
 * lines and fire zone in UpdateSight, and callers read copies through the getters. Characters that
 * need a refresh are queued in a static list by RegisterForUpdate and processed together by
 * UpdateAllSight, which then empties the queue. Player characters go to the back of the queue, so
 * other queued characters update first. Saving writes only an empty element, and loading reads
 * nothing.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public abstract class SightTracker : EntityComponent
{
	protected const string k_sightTrackerNodeTag = "SightTracker";

	protected bool m_enemiesInSight;

	protected int m_visibleAllyCount;

	protected LinkedList<Character> m_currentCharactersInView = new LinkedList<Character>();

	protected LinkedList<Character> m_currentPariahCharacters = new LinkedList<Character>();

	protected LinkedList<Item> m_currentItemsInView = new LinkedList<Item>();

	protected LinkedList<IVector2> m_currentView = new LinkedList<IVector2>();

	protected Dictionary<Character, LinkedList<IVector2>> m_fireLines = new Dictionary<Character, LinkedList<IVector2>>();

	protected LinkedList<IVector2> m_fireZone = new LinkedList<IVector2>();

	/// <summary>
	/// 99 is the value when no hostile distance has been recorded; Clear restores it, and updates
	/// only ever lower it.
	/// </summary>
	protected int m_rangeToNearestEnemy = 99;

	/// <summary>
	/// Shared by all trackers; entries wait here until the next UpdateAllSight.
	/// </summary>
	protected static LinkedList<Character> m_updateList = new LinkedList<Character>();

	public int visibleAllyCount
	{
		get
		{
			return m_visibleAllyCount;
		}
	}

	public bool enemiesInSight
	{
		get
		{
			return m_enemiesInSight;
		}
	}

	public int rangeToNearestEnemy
	{
		get
		{
			return m_rangeToNearestEnemy;
		}
	}

	protected void AddFiringLineToCharacter(LinkedList<IVector2> sightLine, Character target)
	{
		// Only hostiles within sight distance of the longest aimed hostile ability get a fire
		// line. The fire zone appends every line's cells, so a cell shared by two lines appears
		// twice. Dictionary.Add throws on a repeated target, so Clear must run before each update.
		if (entity.abilitySet != null && GridUtility.GetSightDistanceTo(entity.position, target.position) <= entity.abilitySet.longestAimedHostileAbilityRange)
		{
			foreach (IVector2 item in sightLine)
			{
				m_fireZone.AddLast(item);
			}
			m_fireLines.Add(target, sightLine);
		}
	}

	public bool CanSee(Character target)
	{
		return m_currentCharactersInView.Contains(target);
	}

	public bool CanSee(Item target)
	{
		return m_currentItemsInView.Contains(target);
	}

	public virtual bool CanSee(IVector2 targetPosition)
	{
		return m_currentView.Contains(targetPosition);
	}

	protected void Clear()
	{
		m_currentCharactersInView.Clear();
		m_currentPariahCharacters.Clear();
		m_currentItemsInView.Clear();
		m_currentView.Clear();
		m_enemiesInSight = false;
		m_rangeToNearestEnemy = 99;
		m_fireZone.Clear();
		m_fireLines.Clear();
		m_visibleAllyCount = 0;
	}

	/// <summary>
	/// The getters return copies, so callers cannot change the tracker's own lists.
	/// </summary>
	public LinkedList<Character> GetAllVisibleCharacters()
	{
		return new LinkedList<Character>(m_currentCharactersInView);
	}

	public LinkedList<Character> GetAllPariahCharacters()
	{
		return new LinkedList<Character>(m_currentPariahCharacters);
	}

	public LinkedList<Item> GetAllVisibleItems()
	{
		return new LinkedList<Item>(m_currentItemsInView);
	}

	public LinkedList<IVector2> GetAllVisiblePositions()
	{
		return new LinkedList<IVector2>(m_currentView);
	}

	public LinkedList<IVector2> GetFireLineTo(Character target)
	{
		if (m_fireLines.ContainsKey(target))
		{
			return new LinkedList<IVector2>(m_fireLines[target]);
		}
		return new LinkedList<IVector2>();
	}

	public LinkedList<IVector2> GetFireZone()
	{
		return new LinkedList<IVector2>(m_fireZone);
	}

	public override void LoadFromXmlNode(XmlNode node)
	{
	}

	public static void RegisterForUpdate(Character characterToUpdate)
	{
		// Duplicates are ignored. If the character is one of the player's actives, the player is
		// queued too, at the back, so its view refreshes after theirs.
		if (characterToUpdate != null && !m_updateList.Contains(characterToUpdate))
		{
			if (characterToUpdate is Player)
			{
				m_updateList.AddLast(characterToUpdate);
			}
			else
			{
				m_updateList.AddFirst(characterToUpdate);
			}
			if (Demon.player != null && Demon.player.actives.Contains(characterToUpdate))
			{
				RegisterForUpdate(Demon.player);
			}
		}
	}

	public static void RegisterForUpdate(LinkedList<Character> charactersToUpdate)
	{
		foreach (Character item in charactersToUpdate)
		{
			RegisterForUpdate(item);
		}
	}

	public override XmlNode SaveToXmlNode(XmlDocument document)
	{
		XmlNode xmlNode = document.CreateElement("SightTracker");
		return xmlNode;
	}

	public static void UpdateAllSight()
	{
		foreach (Character item in m_updateList)
		{
			if (item.sightTracker != null)
			{
				item.sightTracker.UpdateSight();
			}
		}
		// After every queued character has updated, the queue is replaced with an empty one.
		m_updateList = new LinkedList<Character>();
	}

	protected abstract void UpdateSight();
}
