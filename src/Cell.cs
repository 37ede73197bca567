/*
 * Models one grid cell: its entities, cached links to its single character, portal and
 * interactable, its items, and a lego index whose collision and solidity flags take precedence
 * over those of the entities. AssignEntity runs CanAssignEntity first, places the entity in the
 * list and fills the cached slots. When a player enters, it also queues pickup results and
 * messages. UnassignEntity clears the same slots. AssignEntity, UnassignEntity and
 * SetVisibilityLevel all end in UpdateEntityVisibility, which decides at the cell's visibility
 * level which entities are drawn, so that no more than one item shows at a time.
 */
using UnityEngine;
using System.Collections.Generic;

public class Cell
{
    /// <summary>
    /// Any collision entity is kept at First, because the collision and solid properties inspect
    /// only the first entry.
    /// </summary>
    protected LinkedList<Entity> m_entities = new LinkedList<Entity>();
    /// <summary>
    /// Holds every Item entity that is also in m_entities, in order of assignment. The first entry
    /// is the item that gets drawn.
    /// </summary>
    protected LinkedList<Item> m_items = new LinkedList<Item>();
    protected IVector2 m_position = new IVector2(0, 0);
    protected Character m_character;
    protected Interactable m_interactable;
    protected Portal m_portal;
    protected VisibilityLevel m_visibilityLevel;
    /// <summary>
    /// Stays -1 until AssignLego is called.
    /// </summary>
    protected int m_legoIndex = -1;
    /// <summary>
    /// Cached by AssignLego, so the collision and solid getters do not query LegoLibrary on every
    /// read.
    /// </summary>
    protected bool m_legoCollision;
    protected bool m_legoSolid;

    public Cell(IVector2 position)
    {
        m_position = position;
    }

    public Character character { get { return m_character; } }
    /// <summary>
    /// The lego's collision wins. Otherwise only the front entity is checked, which is enough
    /// because AssignEntity puts collision entities at the front.
    /// </summary>
    public bool collision
    {
        get
        {
            if (m_legoCollision)
            {
                return true;
            }
            if (count == 0)
            {
                return false;
            }
            return (m_entities.First.Value.collision);
        }
    }
    public int count { get { return (m_entities.Count); } }
    /// <summary>
    /// Returns a fresh copy, so changing the returned list does not alter the cell, and the cell
    /// can be changed while the copy is being iterated.
    /// </summary>
    public LinkedList<Entity> entities
    {
        get
        {
            LinkedList<Entity> entityList = new LinkedList<Entity>();
            foreach (Entity entity in m_entities)
            {
                entityList.AddLast(entity);
            }
            return (entityList);
        }
    }
    public Interactable interactable { get { return (m_interactable); } }
    /// <summary>
    /// Unlike entities, this hands out the live list.
    /// </summary>
    public LinkedList<Item> items { get { return (m_items); } }
    public int legoIndex { get { return (m_legoIndex); } }
    public IVector2 position { get { return (m_position); } private set { m_position = value; } }
    public Portal portal { get { return (m_portal); } }
    /// <summary>
    /// Same rule as collision: lego solidity first, then the front entity only.
    /// </summary>
    public bool solid
    {
        get
        {
            if (m_legoSolid)
            {
                return true;
            }
            if (count == 0)
            {
                return false;
            }
            return (m_entities.First.Value.solid);
        }
    }
    public VisibilityLevel visibilityLevel { get { return m_visibilityLevel; } }

    /// <summary>
    /// Returns false and changes nothing if CanAssignEntity rejects the entity; the rejection is
    /// logged. With applyOnEntry false, the player entry effects are skipped.
    /// </summary>
    public bool AssignEntity(Entity entity, bool applyOnEntry = true)
    {
        if (CanAssignEntity(entity, true) == false)
        {
            return false;
        }
        if (entity.collision == true)
        {
            m_entities.AddFirst(entity);
        }
        else if (count > 0)
        {
            m_entities.AddAfter(m_entities.First, entity);
        }
        else
        {
            m_entities.AddFirst(entity);
        }
        // Entry effects use the items already lying here. Ignored items only produce a reminder;
        // the others queue a pickup, and a Brand queues a pickup that needs confirmation.
        if (applyOnEntry && entity is Player)
        {
            foreach (Item item in items)
            {
                if (item.ignored)
                {
                    if (item is Brand)
                    {
                        MessageLog.AddMessage("There is a (previously ignored) " + item.messageName + " Brand here; press 'g' to pick it up.", MessageColor.Miss, false);
                    }
                    else
                    {
                        MessageLog.AddMessage("There is a (previously ignored) " + item.messageName + " here; press 'g' to pick it up.", MessageColor.Miss, false);
                    }
                    continue;
                }
                if (item is Brand)
                {
                    Demon.QueueResult(new ConfirmPickupResult(entity, item));
                }
                else
                {
                    Demon.QueueResult(new PickupResult(entity, item));
                }
            }
            if (portal != null && portal.usable)
            {
                MessageLog.AddMessage("There is a " + portal.messageName + " to " + portal.destinationDisplayName + " here. Press 'p', '<', or '>' to change levels.", MessageColor.Tutorial, false);
            }
            if (interactable != null)
            {
                interactable.OnStep();
            }
        }
        // The cached slots are filled after the entry effects, so an entering player does not
        // count as the cell's character for the item branch below.
        if (entity is Character)
        {
            m_character = entity as Character;
        }
        if (entity is Item)
        {
            m_items.AddLast(entity as Item);
            // An item landing where a player already stands queues a pickup for Demon.player, not
            // for the item itself.
            if (m_character is Player)
            {
                if (entity is Brand)
                {
                    Demon.QueueResult(new ConfirmPickupResult(Demon.player, entity as Item));
                }
                else
                {
                    Demon.QueueResult(new PickupResult(Demon.player, entity as Item));
                }
            }
        }
        if (entity is Portal)
        {
            m_portal = entity as Portal;
        }
        if (entity is Interactable)
        {
            m_interactable = entity as Interactable;
        }
        // Re-run because the set of drawn entities may have changed.
        UpdateEntityVisibility();
        return (true);
    }

    public void AssignLego(int legoIndex)
    {
        m_legoIndex = legoIndex;
        m_legoCollision = LegoLibrary.HasCollision(m_legoIndex);
        m_legoSolid = LegoLibrary.IsSolid(m_legoIndex);
    }

    /// <summary>
    /// Rules are checked in order, and the first failing one decides the result; debugMessages logs
    /// it. For example, a cell holding a portal refuses an interactable, and a cell holding an
    /// interactable refuses a portal.
    /// </summary>
    public bool CanAssignEntity(Entity entity, bool debugMessages = false)
    {
        if (solid)
        {
            if (debugMessages == true)
            {
                Debug.LogError("Cell.CanAssignEntity: The cell at (" + position.x + ", " + position.y + ") is solid.");
            }
            return (false);
        }
        if (m_entities.Contains(entity))
        {
            if (debugMessages == true)
            {
                Debug.LogError("Cell.CanAssignEntity: The cell at (" + position.x + ", " + position.y + ") already contains the specified entity, " + entity.name + ".");
            }
            return (false);
        }
        if (m_character != null && entity is Character)
        {
            if (debugMessages == true)
            {
                Debug.LogError("Cell.CanAssignEntity: The cell at (" + position.x + ", " + position.y + ") already contains a character: " + m_character.name);
            }
            return (false);
        }
        // A portal and an interactable exclude each other as well as a second of their own kind.
        if (m_portal != null || m_interactable != null)
        {
            if (entity is Portal || entity is Interactable)
            {
                if (debugMessages == true)
                {
                    Debug.LogError("Cell.CanAssignEntity: The cell at (" + position.x + ", " + position.y + ") already contains a portal or an interactable.");
                }
                return (false);
            }
        }
        // A solid entity needs a cell with no entities and returns before the collision check, so
        // only the cell-level solid test above can still block it.
        if (entity.solid == true)
        {
            if (count > 0)
            {
                if (debugMessages == true)
                {
                    Debug.LogError("Cell.CanAssignEntity: The cell at (" + position.x + ", " + position.y + ") is not empty, so solid entity " + entity.name + " cannot be assigned to it.");
                }
                return (false);
            }
            else
            {
                return (true);
            }
        }
        // A collision entity is refused if the cell already has collision from its lego or its
        // front entity.
        if (entity.collision == true)
        {
            if (collision == true)
            {
                if (debugMessages == true)
                {
                    Debug.LogError("Cell.CanAssignEntity: The cell at (" + position.x + ", " + position.y + ") already has collision, so collision-enabled entity " + entity.name + " cannot be assigned to it.");
                }
                return (false);
            }
            else
            {
                return (true);
            }
        }
        return (true);
    }

    public bool Contains(Entity entity)
    {
        return (m_entities.Contains(entity));
    }

    public void SetVisibilityLevel(VisibilityLevel visibilityLevel)
    {
        // Skips the refresh when the level is unchanged.
        if (visibilityLevel == m_visibilityLevel)
        {
            return;
        }
        m_visibilityLevel = visibilityLevel;
        UpdateEntityVisibility();
    }

    public bool UnassignEntity(Entity entity)
    {
        if (m_entities.Contains(entity))
        {
            // Hidden before removal, so it is not left drawn at the cell's old level once
            // UpdateEntityVisibility stops tracking it.
            entity.SetVisibilityLevel(VisibilityLevel.OutOfSight);
            m_entities.Remove(entity);
            if (m_character == entity)
            {
                m_character = null;
            }
            // For a non-item the cast yields null, which m_items never holds, so nothing is
            // removed.
            m_items.Remove(entity as Item);
            if (m_portal == entity)
            {
                m_portal = null;
            }
            if (m_interactable == entity)
            {
                m_interactable = null;
            }
            UpdateEntityVisibility();
            return (true);
        }
        // Returns false and leaves the cell unchanged when the entity is not here.
        Debug.LogError("Cell.UnassignEntity: The cell at (" + position.x + ", " + position.y + ") does not contain the specified entity, " + entity.name + "!");
        return (false);
    }

    /// <summary>
    /// Pushes the cell's visibility level down to its entities.
    /// </summary>
    protected void UpdateEntityVisibility()
    {
        switch (m_visibilityLevel)
        {
            // In sight, the priority is character, then the first item, then the interactable, and
            // the lower ones are hidden. For example, a player standing on a sword and a potion
            // shows only the player; without the player, only the sword, assigned first, shows.
            case VisibilityLevel.InSight:
                if (m_character != null)
                {
                    m_character.SetVisibilityLevel(VisibilityLevel.InSight);
                    foreach (Item item in m_items)
                    {
                        item.SetVisibilityLevel(VisibilityLevel.OutOfSight);
                    }
                    if (m_interactable != null)
                    {
                        m_interactable.SetVisibilityLevel(VisibilityLevel.OutOfSight);
                    }
                }
                else if (m_items.Count > 0)
                {
                    bool firstItem = true;
                    foreach (Item item in m_items)
                    {
                        if (firstItem == true)
                        {
                            item.SetVisibilityLevel(VisibilityLevel.InSight);
                            firstItem = false;
                            continue;
                        }
                        item.SetVisibilityLevel(VisibilityLevel.OutOfSight);
                    }
                    if (m_interactable != null)
                    {
                        m_interactable.SetVisibilityLevel(VisibilityLevel.OutOfSight);
                    }
                }
                else if (m_interactable)
                {
                    m_interactable.SetVisibilityLevel(VisibilityLevel.InSight);
                }
                // Any entity that is not the character, an item or the interactable, such as a
                // portal, is always shown.
                foreach (Entity entity in m_entities)
                {
                    if (entity == m_character || (entity is Item && m_items.Contains(entity as Item)) || entity == m_interactable)
                    {
                        continue;
                    }
                    entity.SetVisibilityLevel(VisibilityLevel.InSight);
                }
                break;
            // Remembered has no character priority: the first item is remembered, the other items
            // are hidden, and every non-item entity, including any character or interactable, is
            // remembered.
            case VisibilityLevel.Remembered:
                if (m_items.Count > 0)
                {
                    bool firstItem = true;
                    foreach (Item item in m_items)
                    {
                        if (firstItem == true)
                        {
                            item.SetVisibilityLevel(VisibilityLevel.Remembered);
                            firstItem = false;
                            continue;
                        }
                        item.SetVisibilityLevel(VisibilityLevel.OutOfSight);
                    }
                }
                foreach (Entity entity in m_entities)
                {
                    if (entity is Item && m_items.Contains(entity as Item))
                    { 
                        continue;
                    }
                    entity.SetVisibilityLevel(VisibilityLevel.Remembered);
                }
                break;
            // Out of sight hides every entity.
            case VisibilityLevel.OutOfSight:
                foreach (Entity entity in m_entities)
                {
                    entity.SetVisibilityLevel(VisibilityLevel.OutOfSight);
                }
                break;
        }
    }
}
