/*
 * Holds one dungeon floor as a grid of cells in a flat row-major array (index x + y * width), plus
 * lists that sort the entities on it by component and type. A state machine drives the level, and
 * the caller must call ProcessFrame every frame until it returns true. A new level starts with
 * Create and goes through planning, time-sliced building and spawning. A saved level starts with
 * CreateFromXmlFile or LoadFromXmlData and goes through map loading, entity loading and reference
 * linking. Once Ready, AddEntity, MoveEntity, RemoveEntity and the swap and shove helpers keep
 * cell contents, entity positions, the type lists and sight updates in step. ElapseGameTick,
 * ReactTo and UpdateVisibility run each turn, and SaveDataToXmlFile writes the documents that
 * loading reads back.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// Component that sits on each level prefab. CreateFromXmlFile finds it by loading the prefab named
/// in a saved map's "path" attribute under k_baseAssetPath.
/// </summary>
[AddComponentMenu("Dungeon/Tower Level")]
public class Level : MonoBehaviour
{

    #region Static Data

    // Doesn't need to be in the inspector since its value will seldom need to change.
    public const string k_baseAssetPath = "Prefabs/";
    // Lego Constants
    public const float k_cameraHeight = -30.0f;
    /// <summary>
    /// Depth values for each draw layer. The camera sits at -30 and the lego grid at +20, and the
    /// order of the values between them sets which layers lie nearer the camera.
    /// </summary>
    public const float k_targetCursorHeight = -15.0f;
    public const float k_invalidTargetIndicatorHeight = -10.0f;
    public const float k_visualEffectHeight = -8.0f;
    public const float k_characterDrawHeight = -7.0f;
    public const float k_itemDrawHeight = -6.0f;
    public const float k_interactableDrawHeight = -5.0f;
    public const float k_landingPointIndicatorHeight = -4.0f;
    public const float k_affectedAreaIndicatorHeight = -3.0f;
    public const float k_firingLineIndicatorHeight = -2.0f;
    public const float k_portalDrawHeight = -1.0f;
    public const float k_legoDrawHeight = 20.0f;
    /// The max number of cells to build in one frame.
    public const int k_buildLimitPerFrame = 500;
    /// <summary>
    /// Number of random open cells tried for one spawn in Process_Spawning before that spawn is
    /// given up; the spawn counter is used up either way.
    /// </summary>
    public const int k_attemptsPerRandomSpawn = 250;

    /// <summary>
    /// New levels go Planning -&gt; Building -&gt; Spawning -&gt; Ready. Saved levels go LoadingMap
    /// -&gt; LoadingData -&gt; Linking -&gt; Ready. None is only the state before either path
    /// begins.
    /// </summary>
    protected enum LevelState
    {
        None = 0,
        Planning,
        Building,
        Spawning,
        Ready,
        LoadingMap,
        LoadingData,
        Linking
    }

    #endregion

    #region Inspector Data

    /// <summary>
    /// Resolved to a LegoLibrary index in Awake. Process_Building uses it for every border cell and
    /// for every interior cell whose blueprint entry is 0.
    /// </summary>
    [SerializeField]
    protected LegoDefinition m_defaultWall = null;

    /// <summary>
    /// Resolved to a LegoLibrary index in Awake and placed on every interior cell whose blueprint
    /// entry is non-zero.
    /// </summary>
    [SerializeField]
    protected LegoDefinition m_defaultFloor = null;

    [SerializeField]
    protected string m_displayName = string.Empty;

    /// <summary>
    /// Copied into m_size together with m_height when planning starts. Loaded levels ignore both
    /// and take their size from the map document instead.
    /// </summary>
    [SerializeField]
    protected int m_width = 50;

    [SerializeField]
    protected int m_height = 50;

    /// <summary>
    /// Set up with m_size when planning starts, then stepped once per frame until it reports
    /// complete. Its blueprint is read with a one-cell offset, so interior grid cell (x, y) reads
    /// blueprint entry (x-1, y-1).
    /// </summary>
    [SerializeField]
    protected Architect m_architect = null;

    [SerializeField]
    protected int m_modifiedCharacterChance = 0;

    [SerializeField]
    protected int m_modifiedGroupChance = 0;

    /// <summary>
    /// Copied into m_characterSpawnsLeft when spawning starts. It is also the total that the
    /// failed-encounter warning compares against.
    /// </summary>
    [SerializeField]
    protected int m_characterSpawnCount = 6;

    [SerializeField]
    protected int m_itemSpawnCount = 12;

    /// <summary>
    /// The item and interactable counts work the same way: each is copied into its own spawns-left
    /// counter when spawning starts.
    /// </summary>
    [SerializeField]
    protected int m_interactableSpawnCount = 12;

    [SerializeField]
    protected SpawnGroup m_cryptidEncounter = null;

    /// <summary>
    /// Queried once per interactable spawn attempt. Only the first entity it returns is used, and
    /// only if that entity is an Interactable.
    /// </summary>
    [SerializeField]
    protected SpawnTable m_interactableSpawnTable = null;

    /// <summary>
    /// Read only through reservedUniqueTags, which turns the unique entries into their tags.
    /// </summary>
    [SerializeField]
    protected List<Entity> m_reservedUniques = new List<Entity>();

    [SerializeField]
    protected List<CharacterModifier> m_characterModifiers = new List<CharacterModifier>();

    #endregion

    #region Public Interface

    // Protected Data
    protected IVector2 m_activeLevelMinimum = new IVector2(int.MaxValue, int.MaxValue);
    /// <summary>
    /// The minimum starts at int.MaxValue and the maximum at 0 so the first floor cell sets both.
    /// They are reset the same way whenever building or map loading begins.
    /// </summary>
    protected IVector2 m_activeLevelMaximum = new IVector2(0, 0);
    /// <summary>
    /// Row-major grid. For example, with width 50, cell (3, 2) is at 3 + 2 * 50 = 103. The array is
    /// created on entering Building or LoadingMap.
    /// </summary>
    protected Cell[] m_cells = null;
    protected string m_levelName = string.Empty;
    protected LevelState m_levelState = LevelState.None;
    /// <summary>
    /// Parallel to m_cells. An entry is true once its cell has been in sight or remembered, and it
    /// is saved as the VisibilityMap rows.
    /// </summary>
    protected bool[] m_visibilityMap = null;
    /// <summary>
    /// The exploration target: the number of explorable cells counted after building, or the value
    /// read from the data document. UpdateVisibility counts m_exploredCellsCount up toward it.
    /// </summary>
    protected int m_openCellsCount = 0;
    protected int m_exploredCellsCount = 0;
    protected bool m_fullyExplored = false;
    protected IVector2 m_size = new IVector2(0, 0);

    /// <summary>
    /// AddEntity appends the entity's ability set here before registering its reactions.
    /// RegisterReactions and UnregisterReactions do nothing for a set that is missing from this
    /// list.
    /// </summary>
    protected LinkedList<AbilitySet> m_abilitySets = new LinkedList<AbilitySet>();
    /// <summary>
    /// AddEntity inserts the Player's actor at the front and every other actor at the back. That
    /// front position decides ties in GetNextActiveEntity.
    /// </summary>
    protected LinkedList<Actor> m_actors = new LinkedList<Actor>();
    /// <summary>
    /// Only captureables flagged alwaysPassEvents are listed. AddEntity and RemoveEntity test the
    /// same flag, so they add and remove the same entries.
    /// </summary>
    protected LinkedList<Captureable> m_allEventCaptureables = new LinkedList<Captureable>();
    protected LinkedList<Brand> m_brands = new LinkedList<Brand>();
    protected LinkedList<Brandable> m_brandables = new LinkedList<Brandable>();
    protected LinkedList<Character> m_characters = new LinkedList<Character>();
    protected LinkedList<Damageable> m_damageables = new LinkedList<Damageable>();
    /// <summary>
    /// Both indices stay -1 until Awake resolves them from the inspector definitions.
    /// </summary>
    protected int m_defaultWallIndex = -1;
    protected int m_defaultFloorIndex = -1;
    protected LinkedList<Enchantable> m_enchantables = new LinkedList<Enchantable>();
    protected LinkedList<Interactable> m_interactables = new LinkedList<Interactable>();
    protected LinkedList<Item> m_items = new LinkedList<Item>();
    /// <summary>
    /// Positions that were in sight at the last UpdateVisibility call. The playerSight getter
    /// exposes this same list, not a copy.
    /// </summary>
    protected LinkedList<IVector2> m_previousVisibility = new LinkedList<IVector2>();
    protected LinkedList<Portal> m_portals = new LinkedList<Portal>();
    /// <summary>
    /// Supplied by Create and walked once in Process_Spawning. Each requirement produces one
    /// portal.
    /// </summary>
    protected LinkedList<PortalRequirement> m_portalRequirements = null;
    /// <summary>
    /// Keyed only by the reaction types added on entering Planning or LoadingMap. ReactTo and
    /// RegisterReactions log and skip any other type.
    /// </summary>
    protected Dictionary<ReactionType, LinkedList<ReactionData>> m_reactionLists = new Dictionary<ReactionType, LinkedList<ReactionData>>();
    protected LinkedList<Summoner> m_summoners = new LinkedList<Summoner>();

    // Building Data
    protected int m_buildX = 0;
    /// <summary>
    /// Together with m_buildX, this is a resumable cursor, so Process_Building can stop after
    /// k_buildLimitPerFrame cells and carry on next frame.
    /// </summary>
    protected int m_buildY = 0;
    protected int m_builtThisFrame = 0;
    /// <summary>
    /// Remaining spawns per category. Each attempt round decrements its counter whether or not
    /// anything was placed.
    /// </summary>
    protected int m_characterSpawnsLeft = 0;
    protected int m_itemSpawnsLeft = 0;
    protected int m_interactableSpawnsLeft = 0;
    /// <summary>
    /// Positions of non-solid cells, filled at the end of building. Every random spawn point is
    /// drawn from this list.
    /// </summary>
    protected List<IVector2> m_openCellPositions = new List<IVector2>();

    // Save/Load Data
    protected Dictionary<string, int> m_assetPathsToSave = null;
    /// <summary>
    /// When true, SaveDataToXmlFile writes the map document first. It is set on leaving Building,
    /// and cleared after the map is saved or loaded.
    /// </summary>
    protected bool m_mapDirty = true;
    /// <summary>
    /// Ids start at 1 because TryGetValue yields 0 for a missing key. SaveEntityToNode reads a
    /// result of 0 or less as a path with no id yet.
    /// </summary>
    protected int m_nextAssetPathId = 1;

    // Load Data
    protected XmlNode m_loadLevelDataNode = null;
    /// <summary>
    /// Root nodes handed over by LoadFromXmlData. Each is set to null once its loading state has
    /// read it.
    /// </summary>
    protected XmlNode m_loadLevelMapNode = null;
    protected LinkedList<XmlNode> m_mapRowNodes = null;
    protected LinkedList<XmlNode> m_entityNodes = null;
    /// <summary>
    /// Maps pathId to asset path, rebuilt from the data document's AssetManifest and used to find
    /// the prefab for each entity node.
    /// </summary>
    protected Dictionary<int, string> m_loadedAssetPaths = null;
    /// <summary>
    /// Maps each loaded entity's uid to the entity, so Process_Linking can resolve saved
    /// references. It is cleared on leaving Linking.
    /// </summary>
    protected Dictionary<int, Entity> m_linkData = null;

    #endregion

    #region Getters and Setters

    /// <summary>
    /// Bounding box of the floor cells, widened by one cell on each side by
    /// TweakActiveLevelMaximums.
    /// </summary>
    public IVector2 activeLevelMinimum { get { return m_activeLevelMinimum; } }
    public IVector2 activeLevelMaximum { get { return m_activeLevelMaximum; } }

    /// <summary>
    /// Both blueprint getters read straight through to the architect, so they are only meaningful
    /// for levels that went through planning.
    /// </summary>
    public int[] blueprint { get { return m_architect.blueprint; } }
    public IVector2 blueprintSize { get { return m_architect.blueprintSize; } }

    public LinkedList<Captureable> captureables { get { return m_allEventCaptureables; } }
    public LinkedList<Character> characters { get { return m_characters; } }
    public List<CharacterModifier> characterModifiers { get { return m_characterModifiers; } }
    public SpawnGroup cryptidEncounter { get { return m_cryptidEncounter; } }
    public string displayName { get { return m_displayName; } }
    public bool fullyExplored { get { return m_fullyExplored; } }
    public LinkedList<Interactable> interactables { get { return m_interactables; } }
    public LinkedList<Item> items { get { return m_items; } }
    public string levelName { get { return m_levelName; } set { m_levelName = value; } }
    public int modifiedCharacterChance { get { return m_modifiedCharacterChance; } }
    public int modifiedGroupChance { get { return m_modifiedGroupChance; } }
    /// <summary>
    /// Returns the live list that UpdateVisibility rewrites each call.
    /// </summary>
    public LinkedList<IVector2> playerSight { get { return m_previousVisibility; } }
    public LinkedList<Portal> portals { get { return m_portals; } }
    
    /// <summary>
    /// Builds a new list on every access. Entries that are not unique are left out and a warning is
    /// logged for each.
    /// </summary>
    public LinkedList<string> reservedUniqueTags
    {
        get
        {
            LinkedList<string> _tagList = new LinkedList<string>();
            foreach (Entity entity in m_reservedUniques)
            {
                if (entity.unique)
                {
                    _tagList.AddLast(entity.uniqueTag);
                }
                else
                {
                    Debug.LogWarning("Level.reservedUniqueTags: There is no need to reserve " + entity.name + " for level " + name + " as it is not unique.");
                }
            }
            return _tagList;
        }
    }

    public IVector2 size { get { return m_size; } }

    #endregion

    #region Methods

    /// <summary>
    /// Places an entity in the cell at position and registers it in every list that matches its
    /// components and runtime type, so one entity can sit in several lists. It returns false, with
    /// nothing changed, on a rejected position, a null entity, a duplicate, or a cell that refuses
    /// the entity. The position is not bounds-checked.
    /// </summary>
    public bool AddEntity(Entity entity, IVector2 position)
    {
        // In a level built by Process_Building, (0, 0) is always a border wall. The rejection here
        // is silent, with no log entry.
        if (position.x == 0 && position.y == 0)
        {
            // Entities don't like going at this location.
            return false;
        }
        
        if (entity == null)
        {
            Debug.LogError("Level.AddEntity: The entity passed is null.");
            return false;
        }

        // Contains is false for every entity until the level is Ready, so during spawning and
        // loading this check never rejects anything.
        if (Contains(entity))
        {
            Debug.LogError("Level.AddEntity: The level already contains the specified entity, " + entity.name + "!");
            return false;
        }

        Cell cell = m_cells[position.x + position.y * m_size.x];
        // If the cell refuses the entity, the method returns before any list is touched, so no
        // partial registration is left behind.
        if (!cell.AssignEntity(entity, true))
        {
            Debug.LogError("Level.AddEntity: Failed to add " + entity.name + " to cell (" + position.x + ", " + position.y + ".)");
            return false;
        }

        // The position is set only after the cell has accepted the entity, so it never points at a
        // cell that does not hold it.
        entity.position = position;   // IMPORTANT! Ensures the entity knows it is at this location.

        // Also want the entity added in the proper order of execution.
        if (entity.abilitySet != null)
        {
            // The set must be in m_abilitySets before RegisterReactions runs, because that method
            // returns early for sets it cannot find there.
            m_abilitySets.AddLast(entity.abilitySet);
            RegisterReactions(entity.abilitySet);
        }
        if (entity.actor != null)
        {
            // GetNextActiveEntity keeps the first actor among equal delays, so placing the Player
            // at the front gives it those ties.
            if (entity is Player) // Ensure that the player is always first in the actor list.
            {
                m_actors.AddFirst(entity.actor);
            }
            else
            {
                m_actors.AddLast(entity.actor);
            }
        }
        if (entity.brandable != null)
        {
            m_brandables.AddLast(entity.brandable);
        }
        // The test on alwaysPassEvents matches the one in RemoveEntity, so adds and removes stay
        // paired.
        if (entity.captureable != null && entity.captureable.alwaysPassEvents)
        {
            m_allEventCaptureables.AddLast(entity.captureable);
        }
        if (entity.damageable != null)
        {
            m_damageables.AddLast(entity.damageable);
        }
        if (entity.enchantable != null)
        {
            m_enchantables.AddLast(entity.enchantable);
        }
        // Further cast entity into other container types.
        if (entity is Brand)
        {
            // These checks use the runtime type, so a subclass lands in every list whose base type
            // it matches; a Summoner, for example, also lands in m_characters.
            m_brands.AddLast(entity as Brand);
        }
        if (entity is Character)
        {
            m_characters.AddLast(entity as Character);
        }
        if (entity is Interactable)
        {
            m_interactables.AddLast(entity as Interactable);
        }
        if (entity is Item)
        {
            m_items.AddLast(entity as Item);
        }
        if (entity is Summoner)
        {
            m_summoners.AddLast(entity as Summoner);
        }
        if (entity is Portal)
        {
            m_portals.AddLast(entity as Portal);
        }

        // Assure that this object is parented by the level.
        entity.transform.parent = transform;

        // Force a sight update.
        SightTracker.RegisterForUpdate(GetCharactersInSightRangeOf(position));

        return true;
    }

    /// <summary>
    /// Turns the inspector lego definitions into library indices before any building state needs
    /// them.
    /// </summary>
    public void Awake()
    {
        m_defaultWallIndex = LegoLibrary.FindIndexOf(m_defaultWall);
        m_defaultFloorIndex = LegoLibrary.FindIndexOf(m_defaultFloor);
    }

    /// <summary>
    /// Tests whether two entities in the level could trade cells. Each is lifted out of its cell,
    /// each cell is asked whether it would accept the other entity, and then both entities are put
    /// back. It returns false for nulls, for the same entity passed twice, or for entities not in
    /// the level.
    /// </summary>
    public bool CanEntitiesSwapPositions(Entity first, Entity second)
    {
        if (first == null)
        {
            Debug.LogError("Level.CanEntitiesSwapPositions: The first entity passed is null.");
            return false;
        }

        if (second == null)
        {
            Debug.LogError("Level.CanEntitiesSwapPositions: The second entity passed is null.");
            return false;
        }

        if (first == second)
        {
            return false;
        }

        if (!Contains(first))
        {
            Debug.LogError("Level.CanEntitiesSwapPositions: " + first.name + " is not part of the level.");
            return false;
        }

        if (!Contains(second))
        {
            Debug.LogError("Level.CanEntitiesSwapPositions: " + second.name + " is not part of the level.");
            return false;
        }

        Cell firstCell = m_cells[first.position.x + first.position.y * m_size.x];
        Cell secondCell = m_cells[second.position.x + second.position.y * m_size.x];
        firstCell.UnassignEntity(first);
        secondCell.UnassignEntity(second);

        bool canSwapPositions = false;
        if (firstCell.CanAssignEntity(second, false) && secondCell.CanAssignEntity(first, false))
        {
            canSwapPositions = true;
        }

        // Restores the original placement using the same false flag the test used, so both cells
        // end as they began whatever the answer was.
        firstCell.AssignEntity(first, false);
        secondCell.AssignEntity(second, false);

        return canSwapPositions;
    }

    /// <summary>
    /// Asks the target cell whether it would accept the entity, without moving it. The position is
    /// not bounds-checked, so callers must pass an in-grid position.
    /// </summary>
    public bool CanEntityMoveTo(Entity entity, IVector2 position)
    {
        if (entity == null)
        {
            Debug.LogError("Level.CanEntityMoveTo: The entity passed is null!");
            return false;
        }

        if (!Contains(entity))
        {
            Debug.LogError("Level.CanEntityMoveTo: The level does not contain the specified entity, " + entity.name + "!");
            return false;
        }

        Cell cell = m_cells[position.x + position.y * m_size.x];
        return cell.CanAssignEntity(entity, false);
    }

    /// <summary>
    /// Looks the entity up only in the cell at its recorded position. The entity must not be null.
    /// The result is false before Ready, or when the recorded position is off the grid, for example
    /// (-500, -500) for entities parked during loading.
    /// </summary>
    public bool Contains(Entity entity)
    {
        if (!IsReady() || !IsInBounds(entity.position))
        {
            return false;
        }

        return m_cells[entity.position.x + entity.position.y * m_size.x].Contains(entity);
    }

    /// <summary>
    /// Entering Planning sets the size, prepares the architect and builds the reaction lists. The
    /// rest of the generation happens through later ProcessFrame calls.
    /// </summary>
    public void Create(LinkedList<PortalRequirement> portalRequirements)
    {
        m_portalRequirements = portalRequirements;

        SetLevelState(LevelState.Planning);
    }
    
    /// <summary>
    /// Reads "&lt;name&gt;_Data.xml" and "&lt;name&gt;_Map.xml" from the save directory and
    /// instantiates the prefab found at k_baseAssetPath plus the map root's "path" attribute. It
    /// then starts loading. The returned level is not Ready until ProcessFrame has run LoadingMap,
    /// LoadingData and Linking.
    /// </summary>
    public static Level CreateFromXmlFile(string newLevelName)
    {
        XmlDocument dataDocument = XmlUtility.LoadXmlDocumentFromBinary(SaveManager.saveDirectory + newLevelName + "_Data.xml");
        XmlNode dataNode = dataDocument.GetElementsByTagName("Data")[0]; // Root Element

        XmlDocument mapDocument = XmlUtility.LoadXmlDocumentFromBinary(SaveManager.saveDirectory + newLevelName + "_Map.xml");
        XmlNode mapNode = mapDocument.GetElementsByTagName("Map")[0];    // Root Element
        string basePath = mapNode.Attributes["path"].Value;

        Level newLevel = (Instantiate(Resources.Load(k_baseAssetPath + basePath)) as GameObject).GetComponent<Level>();
        newLevel.levelName = newLevelName;
        newLevel.LoadFromXmlData(mapNode, dataNode);

        return newLevel;
    }

    /// <summary>
    /// Advances one game turn for everything registered in the level. The order is ability sets,
    /// actors, brandables, damageables and enchantables, then the inactive party members of each
    /// summoner, and last the player's capture target.
    /// </summary>
    public void ElapseGameTick()
    {
        DungeonManager.ElapseGameTick(); // Log data about the turn.

        foreach (AbilitySet abilitySet in m_abilitySets)
        {
            abilitySet.ElapseGameTick(true);
        }

        foreach (Actor actor in m_actors)
        {
            actor.ElapseGameTick();
        }
        
        foreach (Brandable brandable in m_brandables)
        {
            brandable.ElapseGameTick();
        }
        
        foreach (Damageable damageable in m_damageables)
        {
            damageable.ElapseGameTick();
        }
        
        foreach (Enchantable enchantable in m_enchantables)
        {
            enchantable.ElapseGameTick(false);
        }

        // Handle ticks for inactive members of a summoner's party.
        foreach (Summoner summoner in m_summoners)
        {
            // Check for special settings such as when Nightingale is active.
            bool nightingaleFlag = false;
            // With the Nightingale flag, each inactive party member's damageable ticks twice. Its
            // enchantable also gets a second tick, this time with a true argument instead of
            // false.
            if (summoner.HasUpgradeFlag(UpgradeFlag.Nightingale))
            {
                nightingaleFlag = true;
            }

            foreach (Character inactiveChar in summoner.inactives)
            {
                if (inactiveChar.abilitySet != null)
                {
                    inactiveChar.abilitySet.ElapseGameTick(true);
                }
                if (inactiveChar.brandable != null)
                {
                    inactiveChar.brandable.ElapseGameTick();
                }
                if (inactiveChar.damageable != null)
                {
                    inactiveChar.damageable.ElapseGameTick();
                    if (nightingaleFlag) // If Nightingale is active, do it again.
                    {
                        inactiveChar.damageable.ElapseGameTick();
                    }
                }
                if (inactiveChar.enchantable != null)
                {
                    inactiveChar.enchantable.ElapseGameTick(false);
                    if (nightingaleFlag) // If Nightingale is active, do it again.
                    {
                        inactiveChar.enchantable.ElapseGameTick(true);
                    }
                }
            }
        }

        // The player's capture target is processed after every other component has ticked.
        if (Demon.player.captureTarget != null)
        {
            Demon.player.captureTarget.ProcessTick();
        }
    }

    /// <summary>
    /// Returns null for any position off the grid instead of throwing.
    /// </summary>
    public Cell GetCell(IVector2 position)
    {
        if (IsInBounds(position))
        {
            return m_cells[position.x + position.y * m_size.x];
        }
        return null;
    }

    /// <summary>
    /// Scans every character in the level and keeps those whose GridUtility sight distance from
    /// position is 8 or less, including a character standing on position itself. The result feeds
    /// SightTracker after entities appear, move or leave.
    /// </summary>
    public LinkedList<Character> GetCharactersInSightRangeOf(IVector2 position)
    {
        LinkedList<Character> chars = new LinkedList<Character>();
        foreach (Character character in m_characters)
        {
            if (GridUtility.GetSightDistanceTo(position, character.position) <= 8)
            {
                chars.AddLast(character);
            }
        }
        return chars;
    }

    // The indicies of every unique lego used in the map.
    public LinkedList<int> GetMapLegoIndicies()
    {
        // Collects each distinct lego index once, in the order first met while walking the cells.
        // The list's Contains is linear, so the cost grows with the number of distinct indices.
        LinkedList<int> legoIndicies = new LinkedList<int>();
        foreach (Cell cell in m_cells)
        {
            if (!legoIndicies.Contains(cell.legoIndex))
            {
                legoIndicies.AddLast(cell.legoIndex);
            }
        }
        return legoIndicies;
    }

    /// <summary>
    /// Picks the actor whose ReadyToAct value is highest. For example, delays 3, 5, 5 select the
    /// second actor, because a strict greater-than keeps the first of equal values. Starting at
    /// -1000 means an actor reporting -1000 or less is never chosen, and the result is null when no
    /// actor beats that value.
    /// </summary>
    public Entity GetNextActiveEntity()
    {
        Entity nextEntity = null;
        int shortestDelay = -1000;
        foreach (Actor actor in m_actors)
        {
            int delay = actor.ReadyToAct();
            if (delay > shortestDelay)
            {
                nextEntity = actor.entity;
                shortestDelay = delay;
            }
        }
        return nextEntity;
    }

    /// <summary>
    /// Explorability of an off-grid position is false rather than an error.
    /// </summary>
    public bool IsExplorable(IVector2 position)
    {
        Cell cell = GetCell(position);
        if (cell != null)
        {
            return IsExplorable(cell);
        }
        return false;
    }

    /// <summary>
    /// A solid cell counts only if some in-grid neighbour returned by GridUtility is open.
    /// Neighbours off the grid come back null from GetCell and are skipped.
    /// </summary>
    public bool IsExplorable(Cell cell)
    {
        // If a cell is walkable, you can explore it.
        if (!cell.solid)
        {
            return true;
        }
        else
        {
            // If an unwalkable space is next to even a corner of a walkable space, you can explore it.
            LinkedList<IVector2> surroundingPositions = GridUtility.GetPositionsAroundPoint(cell.position, 1, 1);
            foreach (IVector2 pos in surroundingPositions)
            {
                Cell surroundingCell = GetCell(pos);
                if (surroundingCell != null)
                {
                    if (!surroundingCell.solid)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Checks against the full grid size, so border cells outside the active bounds still count as
    /// in bounds.
    /// </summary>
    public bool IsInBounds(IVector2 position)
    {
        // Pay attention to 0, don't assume level min/max.
        if (position.x < 0 || position.y < 0 || position.x >= m_size.x || position.y >= m_size.y)
        {
            return false;
        }
        return true;
    }

    public bool IsReady()
    {
        return m_levelState == LevelState.Ready;
    }

    /// <summary>
    /// Entering LoadingMap immediately reads the size and the rows from mapNode and allocates the
    /// cells. The entity data is read later, on entering LoadingData.
    /// </summary>
    public void LoadFromXmlData(XmlNode mapNode, XmlNode dataNode)
    {
        m_loadLevelMapNode = mapNode;
        m_loadLevelDataNode = dataNode;

        SetLevelState(LevelState.LoadingMap);
    }

    /// <summary>
    /// Moves a contained entity to position. The target position is not bounds-checked. Sight
    /// updates are registered around both the old and the new cell.
    /// </summary>
    public bool MoveEntity(Entity entity, IVector2 position)
    {
        if (entity == null)
        {
            Debug.LogError("Level.MoveEntity: The entity passed is null!");
            return false;
        }

        if (!Contains(entity))
        {
            Debug.LogError("Level.MoveEntity: The level does not contain the specified entity, " + entity.name + "!");
            return false;
        }

        Cell targetCell = m_cells[position.x + position.y * m_size.x];
        Cell sourceCell = m_cells[entity.position.x + entity.position.y * m_size.x];

        sourceCell.UnassignEntity(entity);
        // If the target refuses the entity, it is put back in its source cell and its position is
        // left as it was.
        if (!targetCell.AssignEntity(entity, true))
        {
            Debug.LogError("Level.MoveEntity: Failed to add " + entity.name + " to cell (" + position.x + ", " + position.y + ".)");
            sourceCell.AssignEntity(entity, true);
            return false;
        }

        // Update Entity Sight
        SightTracker.RegisterForUpdate(GetCharactersInSightRangeOf(targetCell.position));
        // GetCharactersInSightRangeOf works from the cell positions, so setting entity.position
        // after these calls does not change which characters are gathered.
        SightTracker.RegisterForUpdate(GetCharactersInSightRangeOf(sourceCell.position));

        entity.position = position;   // IMPORTANT! Ensures the entity knows it is at this location.
        return true;
    }

    /// <summary>
    /// Setting the explored count equal to the open count keeps the counters consistent, and
    /// setting m_fullyExplored stops UpdateVisibility from calling this again. The SEPI and
    /// ItemSense results are queued only when the player has those flags. The scan message and
    /// casting effect are queued only when the player does not have the EnemySense flag.
    /// </summary>
    public void OnFullyExplored()
    {
        m_exploredCellsCount = m_openCellsCount;
        m_fullyExplored = true;

        if (Demon.player.HasUpgradeFlag(UpgradeFlag.SEPI))
        {
            Demon.QueueResult(new SEPIResult());
        }

        if (Demon.player.HasUpgradeFlag(UpgradeFlag.ItemSense))
        {
            Demon.QueueResult(new ItemSenseResult());
        }

        Demon.QueueResult(new MessageResult("This level is now fully explored.", MessageColor.VeryGood, false));

        if (!Demon.player.HasUpgradeFlag(UpgradeFlag.EnemySense))
        {
            Demon.QueueResult(new MessageResult("Your relic scans the level for any remaining enemies...", MessageColor.Good, false));
            Vfx enemySenseVfx = CommonVfxSet.Get(CommonVfxId.CastingEnemySense);
            enemySenseVfx.position = Demon.player.position;
            Demon.QueueResult(new ActivateVfxResult(enemySenseVfx));
            Demon.QueueResult(new CleanUpResult());
        }

        // If there's an repeated action (which is most likely a dash), stop that repetition.
        Demon.player.playerController.StopRepeating();
    }

    /// <summary>
    /// Runs one step of the current state and reports whether the level is Ready. It returns true
    /// in Ready, or on the call in which Spawning or Linking switches to Ready. Planning and
    /// Building may take many calls; every other state finishes in a single call.
    /// </summary>
    public bool ProcessFrame()
    {
        // Main Usage, This is how building and spawning occur.
        switch (m_levelState)
        {
            case LevelState.Planning:
                Process_Planning();
                break;
            case LevelState.Building:
                Process_Building();
                break;
            case LevelState.Spawning:
                Process_Spawning();
                if (m_levelState == LevelState.Ready)
                {
                    return true;
                }
                break;
            case LevelState.Ready:
                Process_Ready();
                return true;
            case LevelState.LoadingMap:
                Process_LoadingMap();
                break;
            case LevelState.LoadingData:
                Process_LoadingData();
                break;
            case LevelState.Linking:
                Process_Linking();
                if (m_levelState == LevelState.Ready)
                {
                    return true;
                }
                break;
        }
        return false;
    }

    /// <summary>
    /// Keeps stepping the architect each frame until its blueprint is complete, then moves on to
    /// building.
    /// </summary>
    protected void Process_Planning()
    {
        m_architect.Process();
        if (m_architect.complete)
        {
            SetLevelState(LevelState.Building);
        }
    }

    /// <summary>
    /// Assigns legos from the build cursor onward and stops after k_buildLimitPerFrame cells. A 50
    /// x 50 grid (2500 cells) therefore needs five calls that return early at the limit and a sixth
    /// that places nothing and only finishes up. The early return at the limit happens before
    /// m_buildY advances, so the next call first steps past the finished row.
    /// </summary>
    protected void Process_Building()
    {
        m_builtThisFrame = 0;
        while (m_buildY < m_size.y)
        {
            while (m_buildX < m_size.x)
            {
                // Borders around the entire level.
                if (m_buildX == 0
                    || m_buildY == 0
                    || m_buildX == m_size.x - 1
                    || m_buildY == m_size.y - 1)
                {
                    // The outermost ring of cells is always wall, whatever the blueprint says, so
                    // the blueprint only has to cover the interior.
                    m_cells[m_buildX + m_buildY * m_size.x].AssignLego(LegoLibrary.Initialize(m_defaultWallIndex, this, new IVector2(m_buildX, m_buildY)));
                }
                else if (m_architect.blueprint[m_buildX - 1 + (m_buildY - 1) * m_architect.blueprintSize.x] == 0)
                {
                    m_cells[m_buildX + m_buildY * m_size.x].AssignLego(LegoLibrary.Initialize(m_defaultWallIndex, this, new IVector2(m_buildX, m_buildY)));
                }
                else
                {
                    // Only floor cells widen the active bounds, so the bounds track the walkable
                    // area rather than the whole grid.
                    m_cells[m_buildX + m_buildY * m_size.x].AssignLego(LegoLibrary.Initialize(m_defaultFloorIndex, this, new IVector2(m_buildX, m_buildY)));

                    // Update max levels
                    if (m_buildX < m_activeLevelMinimum.x)
                    {
                        m_activeLevelMinimum.x = m_buildX;
                    }
                    if (m_buildX > m_activeLevelMaximum.x)
                    {
                        m_activeLevelMaximum.x = m_buildX;
                    }
                    if (m_buildY < m_activeLevelMinimum.y)
                    {
                        m_activeLevelMinimum.y = m_buildY;
                    }
                    if (m_buildY > m_activeLevelMaximum.y)
                    {
                        m_activeLevelMaximum.y = m_buildY;
                    }
                }

                m_buildX++;
                m_builtThisFrame++;

                // If we hit the limit, wait until next frame.
                if (m_builtThisFrame >= k_buildLimitPerFrame)
                {
                    return;
                }
            }
            m_buildY++;
            m_buildX = 0;
        }

        // Widening the bounds by one cell pulls the walls that touch the floor inside them.
        TweakActiveLevelMaximums();

        // Populate the list of points that we can spawn things at.
        m_openCellPositions = new List<IVector2>(m_size.x * m_size.y);
        // A single pass does two jobs. It counts explorable cells, which include solid cells that
        // touch floor, for the exploration target. It also collects only non-solid cells as spawn
        // points.
        foreach (Cell cell in m_cells)
        {
            if (IsExplorable(cell))
            {
                ++m_openCellsCount;
            }
            if (!cell.solid)
            {
                m_openCellPositions.Add(cell.position);
            }
        }

        SetLevelState(LevelState.Spawning);
    }

    /// <summary>
    /// Runs all spawning in one call: portals first, then characters, items and interactables, and
    /// finally the brand lock-on and healing pass. It then enters Ready.
    /// </summary>
    protected void Process_Spawning()
    {
        // Portals
        LinkedList<IVector2> portalPositions = new LinkedList<IVector2>();
        foreach (PortalRequirement requirement in m_portalRequirements)
        {
            Portal portal = requirement.CreatePortal();

            bool spawnedPortal = false;
            // A portal keeps drawing random open cells until one accepts it; there is no attempt
            // cap here.
            while (!spawnedPortal)
            {
                IVector2 spawnPoint = m_openCellPositions[Random.Range(0, m_openCellPositions.Count)];
                if (m_cells[spawnPoint.x + spawnPoint.y * m_size.x].CanAssignEntity(portal, false))
                {
                    AddEntity(portal, spawnPoint);
                    spawnedPortal = true;

                    // Only the inbound portal whose id matches Demon.destinationPortalId is
                    // recorded. Its position keeps character encounters away from it below.
                    if (portal.inBound && portal.portalId == Demon.destinationPortalId)
                    {
                        portalPositions.AddLast(spawnPoint);
                    }
                }
            }
        }

        // Characters
        // You can spawn a cryptid encounter by putting it at index 0!
        LinkedList<IVector2> encounterPositions = new LinkedList<IVector2>();
        IVector2 pos = new IVector2(-1, -1);
        // Each character spawn gets up to k_attemptsPerRandomSpawn random cells. A cell is skipped
        // if it lies within walk distance 12 of a recorded portal or within 17 of an encounter
        // already placed.
        while (m_characterSpawnsLeft > 0)
        {
            for (int i = 0; i < k_attemptsPerRandomSpawn; ++i)
            {
                pos = m_openCellPositions[Random.Range(0, m_openCellPositions.Count)];

                // Don't allow spawns that are too close to portals.
                bool moveOn = false;
                foreach (IVector2 portalPos in portalPositions)
                {
                    if (GridUtility.GetWalkDistanceTo(pos, portalPos) <= 12)
                    {
                        moveOn = true;
                        break;
                    }
                }
                if (!moveOn)
                {
                    foreach (IVector2 encounterPos in encounterPositions)
                    {
                        if (GridUtility.GetWalkDistanceTo(pos, encounterPos) <= 17)
                        {
                            moveOn = true;
                            break;
                        }
                    }
                }
                if (moveOn)
                {
                    continue;
                }

                // A successful spawn records its position, so later encounters keep their distance
                // from it.
                if (DungeonManager.Spawn(this, pos, SpawnTableType.Character, false))
                {
                    encounterPositions.AddLast(pos);
                    break;
                }
            }
            --m_characterSpawnsLeft;
        }
        // Counts only the successful spawns. For example, with 6 requested and 4 placed, the
        // warning reports 2 failed out of 6.
        if (encounterPositions.Count < m_characterSpawnCount)
        {
            Debug.LogWarning(string.Empty + (m_characterSpawnCount - encounterPositions.Count) + " encounters (out of " + m_characterSpawnCount + ") failed to spawn!");
        }

        // Items
        while (m_itemSpawnsLeft > 0)
        {
            // Item spawn points must have no portal and no items; occupants of any other kind do
            // not block them.
            for (int i = 0; i < k_attemptsPerRandomSpawn; ++i)
            {
                // Only allow spawning on cells that are otherwise clean.
                IVector2 spawnPoint = m_openCellPositions[Random.Range(0, m_openCellPositions.Count)];
                if (GetCell(spawnPoint).portal != null || GetCell(spawnPoint).items.Count > 0)
                {
                    continue;
                }

                if (DungeonManager.Spawn(this, spawnPoint, SpawnTableType.Item, false))
                {
                    break;
                }
            }
            --m_itemSpawnsLeft;
        }

        // Interactables
        while (m_interactableSpawnsLeft > 0)
        {
            for (int i = 0; i < k_attemptsPerRandomSpawn; ++i)
            {
                // Only allow spawning on cells that are otherwise clean.
                IVector2 spawnPoint = m_openCellPositions[Random.Range(0, m_openCellPositions.Count)];
                // Interactable spawn points must also have no interactable already.
                if (GetCell(spawnPoint).portal != null || GetCell(spawnPoint).items.Count > 0 || GetCell(spawnPoint).interactable != null)
                {
                    continue;
                }

                LinkedList<Entity> spawningEntities = new LinkedList<Entity>();
                m_interactableSpawnTable.GetSpawnResult(spawningEntities, levelName);
                // If the table yields nothing, or a first entry that is not an Interactable, the
                // break below ends this spawn without placing anything. Only a prefab without an
                // Entity component moves on to another attempt.
                if (spawningEntities.Count > 0 && spawningEntities.First.Value != null && spawningEntities.First.Value is Interactable)
                {
                    Entity spawning = Instantiate(spawningEntities.First.Value).GetComponent<Entity>();
                    if (spawning == null)
                    {
                        continue;
                    }
                    // The copy is initialized before AddEntity, so it is fully set up before it is
                    // registered in any list.
                    spawning.Initialize();
                    AddEntity(spawning, spawnPoint);
                }
                break;
            }
            --m_interactableSpawnsLeft;
        }

        // We have to do this here because characters can be added later during procedural turn events.
        // Fully heal all Player's monsters.
        List<Brand> brandedList = new List<Brand>(m_brands);

        // Handle Lock-on
        foreach (Character character in m_characters)
        {
            // Skip anything we don't want to heal or lockon.
            if (character.brandable == null ||
                character.heroic ||
                character.faction == Faction.Player ||
                character is Summoner)
            {
                continue;
            }

            // Also skip summoners who wouldn't normally be heroic.
            if (character.aiController != null &&
                character.aiController.leader is Summoner)
            {
                continue;
            }

            // Only lock on to characters that have attributes and are not at display level 1.
            if (character.attributes != null &&
                character.attributes.displayLevel != 1)
            {
                // Characters reach this point only if they have a brandable, are not heroic, are
                // not on the player's faction, are not summoners and are not led by a summoner. Of
                // those, the ones with attributes and a display level other than 1 pick a brand
                // from a snapshot of m_brands and are then fully healed.
                character.brandable.ChooseBestBrand(brandedList);
                character.FullyHeal();
            }
        }

        // Entering Ready drops lego copies the map does not use and builds the collision map.
        SetLevelState(LevelState.Ready);
    }

    protected void Process_Ready()
    {
        Debug.LogWarning("Level.Process_Ready: There is no need to call Level.Process on a ready level.");
    }

    /// <summary>
    /// Rebuilds every cell from the saved rows in one call. Each row's "y" attribute places it, so
    /// the order of the rows does not matter. Each entry is three digits followed by a separator,
    /// so cell x reads characters x*4 to x*4+2. For example, "007-042" gives 7 for x = 0 and 42 for
    /// x = 1.
    /// </summary>
    protected void Process_LoadingMap()
    {
        m_activeLevelMinimum.x = int.MaxValue;
        m_activeLevelMaximum.x = 0;
        m_activeLevelMinimum.y = int.MaxValue;
        m_activeLevelMaximum.y = 0;
        foreach (XmlNode rowNode in m_mapRowNodes)
        {
            int yPos = System.Convert.ToInt32(rowNode.Attributes["y"].Value);
            string data = rowNode.InnerText;

            for (int xPos = 0; xPos < m_size.x; ++xPos)
            {
                // Here the raw lego index is assigned directly. Building passes a
                // LegoLibrary.Initialize result to AssignLego instead.
                m_cells[xPos + yPos * m_size.x].AssignLego(System.Convert.ToInt32(data.Substring(xPos * 4, 3)));
                if (!m_cells[xPos + yPos * m_size.x].solid)
                {
                    if (xPos < m_activeLevelMinimum.x)
                    {
                        m_activeLevelMinimum.x = xPos;
                    }
                    if (xPos > m_activeLevelMaximum.x)
                    {
                        m_activeLevelMaximum.x = xPos;
                    }
                    if (yPos < m_activeLevelMinimum.y)
                    {
                        m_activeLevelMinimum.y = yPos;
                    }
                    if (yPos > m_activeLevelMaximum.y)
                    {
                        m_activeLevelMaximum.y = yPos;
                    }
                }
            }
        }

        // The bounds are widened exactly as after building, so a loaded level gets the same active
        // area as a generated one.
        TweakActiveLevelMaximums();
        SetLevelState(LevelState.LoadingData);
    }

    /// <summary>
    /// Creates one entity per saved Entity node. The prefab path comes from k_baseAssetPath plus
    /// the manifest entry for its pathId, and the position from its first "position" child, which
    /// defaults to (0, 0). Entities marked active are placed with AddEntity. The rest, such as
    /// carried items, brands and inactive party members, are parked off the grid and hidden.
    /// </summary>
    protected void Process_LoadingData()
    {
        // Load all entities.
        foreach (XmlNode entity in m_entityNodes)
        {
            int pathId = System.Convert.ToInt32(entity.Attributes["pathId"].Value);
            string path = k_baseAssetPath + m_loadedAssetPaths[pathId];

            IVector2 position = new IVector2(0, 0);
            foreach (XmlNode entityNode in entity.ChildNodes)
            {
                if (entityNode.Name == "position")
                {
                    position.LoadFromXmlNode(entityNode);
                    break;
                }
            }

            Entity newEntity = (Instantiate(Resources.Load(path)) as GameObject).GetComponent<Entity>();
            newEntity.LoadFromXmlNode(entity);
            if (entity.Attributes["activeInLevel"].Value == "true")
            {
                AddEntity(newEntity, position);
            }
            else
            {
                newEntity.position = new IVector2(-500, -500);
                newEntity.SetVisibilityLevel(VisibilityLevel.OutOfSight);  // To force ui reset -- otherwise summoners are rendered if they are added to level.
            }

            // Must link ids to entities afterwards.
            if (newEntity.uid != -1)
            {
                // Only entities with a uid other than -1 can be link targets. Adding the same uid
                // twice makes Dictionary.Add throw.
                m_linkData.Add(newEntity.uid, newEntity);
            }
        }

        SetLevelState(LevelState.Linking);
    }

    /// <summary>
    /// Runs only after every entity node has been created, so m_linkData holds every possible
    /// target. Each cell's entities are relinked, along with their carried items and brands and any
    /// brand they wear. For a summoner, its inactive party members are relinked too, and for the
    /// player the coffin members as well.
    /// </summary>
    protected void Process_Linking()
    {
        // Make sure we've loaded all entities before we attempt to link their references.
        // Search through all cells.
        foreach (Cell cell in m_cells)
        {
            // Link all objects in the cell to eachother BEFORE they may need to link something that isn't yet in the level.
            LinkedList<Entity> otherEntities = cell.entities;
            foreach (Entity loc1 in otherEntities)
            {
                loc1.Relink(m_linkData);

                // Also link entities in their inventories, since their links aren't in the level.
                Inventory inv = loc1.GetComponent<Inventory>();
                if (inv != null)
                {
                    foreach (Item item in inv.carriedItems)
                    {
                        item.Relink(m_linkData);
                    }
                    foreach (Brand brand in inv.carriedBrands)
                    {
                        brand.Relink(m_linkData);
                    }
                }
                Brandable brandable = loc1.GetComponent<Brandable>();
                if (brandable != null && brandable.brand != null)
                {
                    brandable.brand.Relink(m_linkData);
                }
            }
            
            // Special check for inactive party monsters of player.
            if (cell.character != null && cell.character is Summoner)
            {
                Summoner summoner = cell.character as Summoner;
                
                // A separate list is built so the coffin members can be added without changing
                // summoner.inactives.
                LinkedList<Entity> inactives = new LinkedList<Entity>();
                foreach (Entity inactive in summoner.inactives)
                 {
                     inactives.AddLast(inactive);
                 }
                 
                 // Check for special cases where certain summoners hold a second separated party (player coffin)
                Player player = cell.character as Player;
                if (player != null)
                {
                    foreach (Entity coffinPlayer in player.coffin)
                    {
                        inactives.AddLast(coffinPlayer);
                    }
                }
                
                foreach (Entity inactive in inactives)
                {
                    inactive.Relink(m_linkData);

                    // Also link entities in their inventories, since their links aren't in the level.
                    Inventory inv = inactive.GetComponent<Inventory>();
                    if (inv != null)
                    {
                        foreach (Item item in inv.carriedItems)
                        {
                            item.Relink(m_linkData);
                        }
                        foreach (Brand brand in inv.carriedBrands)
                        {
                            brand.Relink(m_linkData);
                        }
                    }
                    Brandable brandable = inactive.GetComponent<Brandable>();
                    if (brandable != null && brandable.brand != null)
                    {
                        brandable.brand.Relink(m_linkData);
                    }
                }
            }
        }

        // Leaving Linking clears m_linkData, and entering Ready builds the collision map.
        SetLevelState(LevelState.Ready);
    }

    /// This function cues up the system to react to something happening.
    public void ReactTo(ReactionType reactionType, Entity source, Entity target)
    {
        // Only the reaction types set up on entering Planning or LoadingMap are handled; any other
        // type is logged and ignored.
        if (!m_reactionLists.ContainsKey(reactionType))
        {
            Debug.LogWarning("Level.ReactTo: Reaction type " + reactionType + " is not supported!");
            return;
        }

        foreach (ReactionData reaction in m_reactionLists[reactionType])
        {
            // The filters run in order: dead reactors, then sight, then self-only types, then
            // friendly-only types, then the reactor's own death. Every type except AuraTick reads
            // target.position for the sight check, so target must not be null for those types.
            if (!reaction.entity.IsAlive())
            {
                continue;
            }

            // Don't do anything if the caster can't see the event.
            if (reactionType != ReactionType.AuraTick && !SightUtility.CanSee(reaction.entity, reaction.entity.position, target.position))
            {
                continue;
            }

            // Self reactions only respond to things happening to the self!
            if (reactionType == ReactionType.SelfDamaged ||
                reactionType == ReactionType.SelfMissed ||
                reactionType == ReactionType.SelfBlock ||
                reactionType == ReactionType.SelfDodge ||
                reactionType == ReactionType.SelfParry)
            {
                // Self-only types fire only for the reactor that was itself the target.
                if (reaction.entity != target)
                {
                    continue;
                }
            }

            // Reactions that are triggered by your goodly neighbors must be varified that the target is actually a neighbor.
            if (reactionType == ReactionType.FriendlyDamaged ||
                reactionType == ReactionType.FriendlyBodyAfflicted ||
                reactionType == ReactionType.FriendlyDebuffAfflicted ||
                reactionType == ReactionType.FriendlyLightDarkAfflicted ||
                reactionType == ReactionType.FriendlyMatterAfflicted ||
                reactionType == ReactionType.FriendlyMindAfflicted)
            {
                // Friendly-only types fire only when the reactor regards the target as Friendly.
                if (reaction.entity.GetReaction(target) != Reaction.Friendly)
                {
                    continue;
                }
            }

            // Don't respond to your own deaths!
            if (reactionType == ReactionType.OtherDeath && (reaction.entity == target))
            {
                continue;
            }

            // Target the proper entity.
            switch (reaction.activeAbility.reactionTarget)
            {
                // A passing reaction queues a UseAbilityResult aimed at the caster, the source or
                // the target, after CanUse accepts that position. The ability therefore runs when
                // Demon processes its queue, not inside this call.
                case ReactionTarget.Caster:
                    // Ensure that the activation conditions are met.
                    if (reaction.activeAbility.CanUse(reaction.entity, reaction.entity.position, 0, false))
                    {
                        Demon.QueueResult(new UseAbilityResult(reaction.activeAbility, reaction.entity, reaction.entity.position, -1, null));
                    }
                    break;
                case ReactionTarget.ActionSource:
                    if (source != null && reaction.activeAbility.CanUse(reaction.entity, source.position, 0, false))
                    {
                        Demon.QueueResult(new UseAbilityResult(reaction.activeAbility, reaction.entity, source.position, -1, null));
                    }
                    break;
                case ReactionTarget.ActionTarget:
                    if (target != null && reaction.activeAbility.CanUse(reaction.entity, target.position, 0, false))
                    {
                        Demon.QueueResult(new UseAbilityResult(reaction.activeAbility, reaction.entity, target.position, -1, null));
                    }
                    break;
            }
        }
        
        
        // First do the captureable associated with the player.
        if (Demon.player.captureTarget != null)
        {
            // The player's capture target hears the event first. The loop below skips it, so it
            // never receives the same event twice.
            Demon.player.captureTarget.ReactTo(reactionType, source, target);
        }
            
        // And now any other captureable.
        foreach (Captureable captureable in m_allEventCaptureables)
        {
            if (captureable != Demon.player.captureTarget)
            {
                captureable.ReactTo(reactionType, source, target);
            }
        }
    }

    /// <summary>
    /// Adds one ReactionData per trigger of each reactive ability to the list for that trigger
    /// type. The same trigger listed twice gives two entries. Trigger types without a list are
    /// logged and skipped.
    /// </summary>
    protected void RegisterReactions(AbilitySet abilitySet)
    {
        // Ignore any ability sets that we don't have stored in the level.  
        // This prevents add and remove pairs of being asymetrical due to abilitySets not always being valid.
        if (!m_abilitySets.Contains(abilitySet))
        {
            return;
        }

        // Only get the reactive abilities.
        foreach (ActiveAbility ability in abilitySet.GetAllReactiveAbilities())
        {
            // If this ability doesn't have triggers, then don't do any extended logging about it below.
            if (ability.reactionTriggers.Count == 0)
            {
                continue;
            }

            foreach (ReactionType reactionType in ability.reactionTriggers)
            {
                if (m_reactionLists.ContainsKey(reactionType))
                {
                    m_reactionLists[reactionType].AddLast(new ReactionData(abilitySet.entity, ability));
                }
                else
                {
                    Debug.LogWarning("Level.RegisterReactions: Reaction type " + reactionType + " is not supported!");
                    continue;
                }
            }
        }
    }

    /// <summary>
    /// Marks every cell that is still OutOfSight as Remembered and in the visibility map, then
    /// refreshes the minimap and the lego renderer if present. It finishes by running the
    /// fully-explored handling once.
    /// </summary>
    public void RememberAllCells()
    {
        foreach (Cell cell in m_cells)
        {
            if (cell.visibilityLevel == VisibilityLevel.OutOfSight)
            {
                cell.SetVisibilityLevel(VisibilityLevel.Remembered);
                m_visibilityMap[cell.position.x + cell.position.y * m_size.x] = true;
            }
        }

        // Update just in case.
        MiniMapDisplay miniMap = FindObjectOfType<MiniMapDisplay>();
        if (miniMap != null)
        {
            miniMap.UpdateWithLevel(this);
        }
        LegoRendererGrid grid = FindObjectOfType<LegoRendererGrid>();
        if (grid != null)
        {
            grid.ClearLastRenderPosition();
            grid.RenderLevel(this, Demon.player.position);
        }

        // Get them counted.
        if (!m_fullyExplored)
        {
            // OnFullyExplored sets the explored count equal to the open count, so the counters
            // match afterwards.
            OnFullyExplored();
        }
    }

    /// <summary>
    /// Undoes AddEntity. It takes the entity out of every list, registers sight updates and
    /// unassigns it from its cell. It returns false with no effect when the entity is not in the
    /// level, which includes every call made before Ready.
    /// </summary>
    public bool RemoveEntity(Entity entity)
    {
        if (!Contains(entity))
        {
            return false;
        }

        // Also want the entity removed from all lists.
        if (entity.abilitySet != null)
        {
            // Reactions are unregistered before the ability set leaves m_abilitySets, because
            // UnregisterReactions does nothing for a set it cannot find there.
            UnregisterReactions(entity.abilitySet);
            m_abilitySets.Remove(entity.abilitySet);
        }
        if (entity.actor != null)
        {
            m_actors.Remove(entity.actor);
        }
        if (entity.brandable != null)
        {
            m_brandables.Remove(entity.brandable);
        }
        if (entity.captureable != null && entity.captureable.alwaysPassEvents)
        {
            m_allEventCaptureables.Remove(entity.captureable);
        }
        if (entity.damageable != null)
        {
            m_damageables.Remove(entity.damageable);
        }
        if (entity.enchantable != null)
        {
            m_enchantables.Remove(entity.enchantable);
        }
        // Further cast entity into other container types.
        if (entity is Brand)
        {
            m_brands.Remove(entity as Brand);
        }
        if (entity is Character)
        {
            m_characters.Remove(entity as Character);
        }
        if (entity is Interactable)
        {
            m_interactables.Remove(entity as Interactable);
        }
        if (entity is Item)
        {
            m_items.Remove(entity as Item);
        }
        if (entity is Summoner)
        {
            m_summoners.Remove(entity as Summoner);
        }
        if (entity is Portal)
        {
            m_portals.Remove(entity as Portal);
        }

        // The cell and the sight ranges are taken from the entity's position before it leaves the
        // cell. The entity keeps that position value after removal.
        Cell cell = m_cells[entity.position.x + entity.position.y * m_size.x];

        // Update Entity Sight
        SightTracker.RegisterForUpdate(entity as Character);  // Will be null if not characters.
        SightTracker.RegisterForUpdate(GetCharactersInSightRangeOf(entity.position));

        cell.UnassignEntity(entity);

        // Remove the entity from the children of the level object.
        entity.transform.parent = null;
        return true;
    }

    /// <summary>
    /// Writes an entity node and tags it with a pathId for "&lt;runtime type&gt;/&lt;object name
    /// without (Clone)&gt;". Each new path gets the next id from 1 upward, and repeats reuse their
    /// id. Process_LoadingData adds k_baseAssetPath to these paths to find the prefab again.
    /// </summary>
    protected XmlNode SaveEntityToNode(XmlDocument levelDocument, Entity entity, bool activeInLevel = true)
    {
        // Save Entity
        XmlNode entityNode = entity.SaveToXmlNode(levelDocument);

        // Associate and note the asset path.
        string assetPath = entity.GetType() + "/" + entity.name.Replace("(Clone)", string.Empty);
        int pathId = 0;
        m_assetPathsToSave.TryGetValue(assetPath, out pathId);
        if (pathId <= 0)
        {
            m_assetPathsToSave.Add(assetPath, m_nextAssetPathId);
            pathId = m_nextAssetPathId;
            m_nextAssetPathId++;
        }
        XmlUtility.AddAttribute(entityNode, "pathId", pathId.ToString());

        // Note whether or not the entity is active in the level or should be placed into a coffin.
        if (activeInLevel)
        {
            XmlUtility.AddAttribute(entityNode, "activeInLevel", "true");
        }
        else
        {
            XmlUtility.AddAttribute(entityNode, "activeInLevel", "false");
        }

        return entityNode;
    }

    /// <summary>
    /// Writes the map first if it changed. It then rebuilds the asset manifest from scratch and
    /// saves every entity cell by cell. Each entity's carried items, carried brands and worn brand
    /// are saved as separate inactive nodes ahead of its own node. The manifest, visibility map and
    /// exploration counters follow.
    /// </summary>
    public void SaveDataToXmlFile()
    {
        if (m_mapDirty)
        {
            SaveMapToXmlFile();
        }

        // Initialize
        m_assetPathsToSave = new Dictionary<string, int>();
        m_nextAssetPathId = 1;

        // Create Entity Data Document
        XmlDocument entityDataDoc = XmlUtility.CreateXmlDocument();
        XmlNode entityRootNode = entityDataDoc.CreateElement("Data");
        string path = "Level/" + name.Replace("(Clone)", string.Empty);
        XmlUtility.AddAttribute(entityRootNode, "path", path);

        // Save all entities.
        foreach (Cell cell in m_cells)
        {
            // Gather all entities in the cell.
            LinkedList<Entity> otherEntities = cell.entities;
            // Check for special cases where certain summoners hold a second separated party (player coffin)
            if (cell.character != null && cell.character is Summoner)
            {
                Summoner summoner = cell.character as Summoner;
                foreach (Entity inactive in summoner.inactives)
                {
                    otherEntities.AddLast(inactive);
                }
                Player player = cell.character as Player;
                if (player != null)
                {
                    foreach (Entity coffinPlayer in player.coffin)
                    {
                        otherEntities.AddLast(coffinPlayer);
                    }
                }
            }

            foreach (Entity entity in otherEntities)
            {
                // Save Entity
                XmlNode entityNode;
                // Entities found in the cell's own list are saved as active. Anything else in the
                // gathered list is saved as inactive, so on loading it is parked off the grid
                // instead of placed.
                if (cell.entities.Contains(entity))
                {
                    entityNode = SaveEntityToNode(entityDataDoc, entity, true);
                }
                else // In the case of summoners with overflow parties.
                {
                    entityNode = SaveEntityToNode(entityDataDoc, entity, false);
                }

                // Save items of inventory.
                Inventory inventory = entity.GetComponent<Inventory>();
                if (inventory != null)
                {
                    foreach (Item item in inventory.carriedItems)
                    {
                        XmlNode itemNode = SaveEntityToNode(entityDataDoc, item, false);
                        entityRootNode.AppendChild(itemNode);
                    }
                    foreach (Brand brand in inventory.carriedBrands)
                    {
                        XmlNode brandNode = SaveEntityToNode(entityDataDoc, brand, false);
                        entityRootNode.AppendChild(brandNode);
                    }
                }

                // Save brand of brandable.
                Brandable brandable = entity.GetComponent<Brandable>();
                if (brandable != null && brandable.brand != null)
                {
                    XmlNode brandNode = SaveEntityToNode(entityDataDoc, brandable.brand, false);
                    entityRootNode.AppendChild(brandNode);
                }

                // Add Node
                entityRootNode.AppendChild(entityNode);
            }
        }

        // Save All Entity Types Table
        XmlNode manifestNode = entityDataDoc.CreateElement("AssetManifest");
        foreach (KeyValuePair<string, int> record in m_assetPathsToSave)
        {
            XmlNode assetPathNode = entityDataDoc.CreateElement("AssetPath");
            XmlUtility.AddInnerTextNode(assetPathNode, "pathId", record.Value.ToString());
            XmlUtility.AddInnerTextNode(assetPathNode, "path", record.Key.ToString());
            manifestNode.AppendChild(assetPathNode);
        }
        // Cleared here so the next save starts a fresh manifest.
        m_assetPathsToSave = null; // Clearing this because its only useful when not subverted otherwise.

        // Save Visibility Map
        XmlNode visMapNode = entityDataDoc.CreateElement("VisibilityMap");
        // Each cell is written as "1" or "0" joined by "-", so cell x sits at character x*2; the
        // loader reads the row with that same rule. For example, "1-0-1" marks cells 0 and 2 as
        // seen.
        for (int y = m_size.y - 1; y >= 0; --y)
        {
            string rowData = string.Empty;
            for (int x = 0; x < m_size.x; ++x)
            {
                string thisCellData;
                if(m_visibilityMap[x + y * m_size.x])
                {
                    thisCellData = "1";
                }
                else
                {
                    thisCellData = "0";
                }
                
                if (rowData == string.Empty)
                {
                    rowData = thisCellData;
                }
                else
				{
					rowData = rowData + "-" + thisCellData;
				}
            }
            XmlNode rowNode = XmlUtility.AddInnerTextNode(visMapNode, "row", rowData);
            XmlUtility.AddAttribute(rowNode, "y", y.ToString());
        }

        // Add sub nodes
        entityRootNode.AppendChild(manifestNode);
        entityRootNode.AppendChild(visMapNode);

        // Append the root node to the full document.
        entityDataDoc.AppendChild(entityRootNode);

        // Save traversal completion values.
        XmlUtility.AddInnerTextNode(entityRootNode, "openCells", m_openCellsCount.ToString());
        XmlUtility.AddInnerTextNode(entityRootNode, "exploredCells", m_exploredCellsCount.ToString());
        // Written as the exact strings "true" and "false", which is what the loader compares
        // against.
        if (m_fullyExplored)
        {
            XmlUtility.AddInnerTextNode(entityRootNode, "fullyExplored", "true");
        }
        else
        {
            XmlUtility.AddInnerTextNode(entityRootNode, "fullyExplored", "false");
        }

        // Written as "<levelName>_Data.xml" in the save directory, the name CreateFromXmlFile
        // reads.
        SaveManager.UpdateFile(SaveManager.saveDirectory + levelName + "_Data.xml", entityDataDoc);
    }

    /// <summary>
    /// Saves the lego index of every cell, padded to three digits and joined by "-". For example, 7
    /// and 42 become "007-042". Each row carries its "y" attribute, so writing the rows from the
    /// top down does not affect loading. Clearing m_mapDirty afterwards lets later data saves skip
    /// this work.
    /// </summary>
    protected void SaveMapToXmlFile()
    {
        // Collect LegoID values
        int[] indexMap = new int[m_size.x * m_size.y];
        foreach (Cell cell in m_cells)
        {
            indexMap[cell.position.x + cell.position.y * m_size.x] = cell.legoIndex;
        }

        // Create Map Document
        XmlDocument levelMapDoc = XmlUtility.CreateXmlDocument();
        XmlNode mapRootNode = levelMapDoc.CreateElement("Map");
        string path = "Level/" + name.Replace("(Clone)", string.Empty);
        XmlUtility.AddAttribute(mapRootNode, "path", path);

        // Save Map Size
        mapRootNode.AppendChild(m_size.SaveToXmlNode(levelMapDoc, "size"));

        // Save LegoID Values
        XmlNode legoIdMapNode = levelMapDoc.CreateElement("LegoIdMap");
        for (int y = m_size.y - 1; y >= 0; --y)
        {
            string rowData = string.Empty;
            for (int x = 0; x < m_size.x; ++x)
            {
                string thisCellData = indexMap[x + y * m_size.x].ToString();
                if (rowData == string.Empty)
                {
                    rowData = thisCellData.PadLeft(3, '0');
                }
                else
                {
                    rowData = rowData + "-" + thisCellData.PadLeft(3, '0');
                }
            }
            XmlNode rowNode = XmlUtility.AddInnerTextNode(legoIdMapNode, "row", rowData);
            XmlUtility.AddAttribute(rowNode, "y", y.ToString());
        }
        
        mapRootNode.AppendChild(legoIdMapNode);

        // Append the root node to the full document.
        levelMapDoc.AppendChild(mapRootNode);

        SaveManager.UpdateFile(SaveManager.saveDirectory + levelName + "_Map.xml", levelMapDoc);

        m_mapDirty = false;
    }

    /// <summary>
    /// Runs the exit work of the current state, then switches and runs the entry work of the new
    /// one. Leaving LoadingMap creates the living lego copies after every cell has its index and
    /// before any entity is loaded.
    /// </summary>
    protected void SetLevelState(LevelState newState)
    {
        // Exit Logic
        switch (m_levelState)
        {
            case LevelState.Building:
                // Leaving Building marks the new map as unsaved, so the first data save also
                // writes the map.
                m_mapDirty = true;
                break;
            case LevelState.LoadingMap:
                // Clean up memory
                m_mapRowNodes = null;
                // The loaded asset paths are rebuilt from the data document's manifest when
                // LoadingData starts.
                m_loadedAssetPaths = null;

                // Any difference between loaded map and living lego copy would cause issues loading from a file.
                m_mapDirty = false;

                // Create Copies for Loaded Data
                LegoLibrary.CreateLivingCopies(GetMapLegoIndicies());
                break;
            case LevelState.LoadingData:
                // Clean up memory
                m_entityNodes = null;
                m_loadedAssetPaths = null;
                break;
            case LevelState.Linking:
                // Clean up memory
                m_linkData = null;
                break;
        }

        // Enter Logic
        m_levelState = newState;
        switch (m_levelState)
        {
            case LevelState.Planning:
                // Prepare size vector
                m_size = new IVector2(m_width, m_height);

                // Invoke the architect to build the level design.
                m_architect.Setup(m_size);

                // Instantiate the reaction types here.
                m_reactionLists = new Dictionary<ReactionType, LinkedList<ReactionData>>();
                // Thirteen reaction types are supported, and LoadingMap entry builds the same set.
                m_reactionLists.Add(ReactionType.OtherDeath, new LinkedList<ReactionData>());
                m_reactionLists.Add(ReactionType.SelfDamaged, new LinkedList<ReactionData>());
                m_reactionLists.Add(ReactionType.SelfMissed, new LinkedList<ReactionData>());
                m_reactionLists.Add(ReactionType.SelfBlock, new LinkedList<ReactionData>());
                m_reactionLists.Add(ReactionType.SelfDodge, new LinkedList<ReactionData>());
                m_reactionLists.Add(ReactionType.SelfParry, new LinkedList<ReactionData>());
                m_reactionLists.Add(ReactionType.AuraTick, new LinkedList<ReactionData>());
                m_reactionLists.Add(ReactionType.FriendlyDamaged, new LinkedList<ReactionData>());
                m_reactionLists.Add(ReactionType.FriendlyBodyAfflicted, new LinkedList<ReactionData>());
                m_reactionLists.Add(ReactionType.FriendlyDebuffAfflicted, new LinkedList<ReactionData>());
                m_reactionLists.Add(ReactionType.FriendlyLightDarkAfflicted, new LinkedList<ReactionData>());
                m_reactionLists.Add(ReactionType.FriendlyMatterAfflicted, new LinkedList<ReactionData>());
                m_reactionLists.Add(ReactionType.FriendlyMindAfflicted, new LinkedList<ReactionData>());
                break;
            case LevelState.Building:
                // Bounds Reset
                m_openCellsCount = 0;
                m_exploredCellsCount = 0;
                m_fullyExplored = false;
                m_activeLevelMinimum.x = int.MaxValue;
                m_activeLevelMaximum.x = 0;
                m_activeLevelMinimum.y = int.MaxValue;
                m_activeLevelMaximum.y = 0;

                // Cell Instantiation
                m_cells = new Cell[m_size.x * m_size.y];
                m_visibilityMap = new bool[m_size.x * m_size.y];
                for (int y = 0; y < m_size.y; ++y)
                {
                    for (int x = 0; x < m_size.x; ++x)
                    {
                        m_cells[x + y * m_size.x] = new Cell(new IVector2(x, y));
                        m_visibilityMap[x + y * m_size.x] = false;
                    }
                }

                // Building Reset
                m_buildX = 0;
                m_buildY = 0;
                m_builtThisFrame = 0;
                break;
            case LevelState.Spawning:
                // Loads the spawn counters that Process_Spawning counts down.
                m_characterSpawnsLeft = m_characterSpawnCount;
                m_itemSpawnsLeft = m_itemSpawnCount;
                m_interactableSpawnsLeft = m_interactableSpawnCount;
                break;
            // Entered both from Spawning and from Linking, so this clean-up and the collision map
            // apply to new and loaded levels alike.
            case LevelState.Ready:
                // Destroy unused instanciated gameobjects
                LegoLibrary.RemoveUnusedLivingCopies(GetMapLegoIndicies());

                // Create the Collision Map (needs at least one entity instanced in the level to work)
                PathingUtility.CreateCollisionMap(this);
                break;
            // Reads the size and collects the LegoIdMap rows, then allocates cells and the
            // visibility map at that size and builds the reaction lists. Process_LoadingMap does
            // the actual cell filling afterwards. Child nodes with other names are ignored.
            case LevelState.LoadingMap:
                // Preparation
                m_mapRowNodes = new LinkedList<XmlNode>();
                LinkedList<XmlNode> assetPathNodes = new LinkedList<XmlNode>();

                // Collect Resources
                foreach (XmlNode mapNode in m_loadLevelMapNode.ChildNodes)
                {
                    switch (mapNode.Name)
                    {
                        case "size":
                            // The size must be read before the cell arrays below are allocated,
                            // because they are created from it.
                            m_size.LoadFromXmlNode(mapNode);
                            break;
                        case "LegoIdMap":
                            foreach (XmlNode rowNode in mapNode.ChildNodes)
                            {
                                m_mapRowNodes.AddLast(rowNode);
                            }
                            break;
                    }
                }

                // Cell Instantiation
                m_cells = new Cell[m_size.x * m_size.y];
                m_visibilityMap = new bool[m_size.x * m_size.y];
                for (int y = 0; y < m_size.y; ++y)
                {
                    for (int x = 0; x < m_size.x; ++x)
                    {
                        m_cells[x + y * m_size.x] = new Cell(new IVector2(x, y));
                        m_visibilityMap[x + y * m_size.x] = false;
                    }
                }

                // Instantiate the reaction types here.
                m_reactionLists = new Dictionary<ReactionType, LinkedList<ReactionData>>();
                m_reactionLists.Add(ReactionType.OtherDeath, new LinkedList<ReactionData>());
                m_reactionLists.Add(ReactionType.SelfDamaged, new LinkedList<ReactionData>());
                m_reactionLists.Add(ReactionType.SelfMissed, new LinkedList<ReactionData>());
                m_reactionLists.Add(ReactionType.SelfBlock, new LinkedList<ReactionData>());
                m_reactionLists.Add(ReactionType.SelfDodge, new LinkedList<ReactionData>());
                m_reactionLists.Add(ReactionType.SelfParry, new LinkedList<ReactionData>());
                m_reactionLists.Add(ReactionType.AuraTick, new LinkedList<ReactionData>());
                m_reactionLists.Add(ReactionType.FriendlyDamaged, new LinkedList<ReactionData>());
                m_reactionLists.Add(ReactionType.FriendlyBodyAfflicted, new LinkedList<ReactionData>());
                m_reactionLists.Add(ReactionType.FriendlyDebuffAfflicted, new LinkedList<ReactionData>());
                m_reactionLists.Add(ReactionType.FriendlyLightDarkAfflicted, new LinkedList<ReactionData>());
                m_reactionLists.Add(ReactionType.FriendlyMatterAfflicted, new LinkedList<ReactionData>());
                m_reactionLists.Add(ReactionType.FriendlyMindAfflicted, new LinkedList<ReactionData>());

                // Collect asset paths
                m_loadedAssetPaths = new Dictionary<int, string>();
                foreach (XmlNode assetNode in assetPathNodes)
                {
                    int pathId = -1;
                    string path = string.Empty;
                    foreach (XmlNode propertyNode in assetNode.ChildNodes)
                    {
                        switch (propertyNode.Name)
                        {
                            case "pathId":
                                pathId = System.Convert.ToInt32(propertyNode.InnerText);
                                break;
                            case "path":
                                path = propertyNode.InnerText;
                                break;
                        }
                    }
                    m_loadedAssetPaths.Add(pathId, path);
                }

                // Release data
                m_loadLevelMapNode = null;
                break;
            // Resets the counters, then sorts the data root's children by name into entity nodes,
            // manifest entries, the visibility map and the exploration counters. Children with
            // other names are ignored, and a missing counter leaves its reset value.
            case LevelState.LoadingData:
                // Preparation
                m_openCellsCount = 0;
                m_exploredCellsCount = 0;
                m_fullyExplored = false;
                m_linkData = new Dictionary<int, Entity>();

                // Collect Resources
                m_entityNodes = new LinkedList<XmlNode>();
                LinkedList<XmlNode> dataAssetPathNodes = new LinkedList<XmlNode>();
                XmlNode visibilityMapNode = null;
                foreach (XmlNode dataNode in m_loadLevelDataNode.ChildNodes)
                {
                    switch (dataNode.Name)
                    {
                        case "Entity":
                            m_entityNodes.AddLast(dataNode);
                            break;
                        case "AssetManifest":
                            foreach (XmlNode assetNode in dataNode.ChildNodes)
                            {
                                dataAssetPathNodes.AddLast(assetNode);
                            }
                            break;
                        case "VisibilityMap":
                            visibilityMapNode = dataNode;
                            break;
                        case "openCells":
                            m_openCellsCount = System.Convert.ToInt32(dataNode.InnerText);
                            break;
                        case "exploredCells":
                            m_exploredCellsCount = System.Convert.ToInt32(dataNode.InnerText);
                            break;
                        case "fullyExplored":
                            if (dataNode.InnerText == "true")
                            {
                                m_fullyExplored = true;
                            }
                            else
                            {
                                m_fullyExplored = false;
                            }
                            break;
                    }
                }

                // Collect asset paths
                m_loadedAssetPaths = new Dictionary<int, string>();
                foreach (XmlNode assetNode in dataAssetPathNodes)
                {
                    int pathId = -1;
                    string path = string.Empty;
                    foreach (XmlNode propertyNode in assetNode.ChildNodes)
                    {
                        switch (propertyNode.Name)
                        {
                            case "pathId":
                                pathId = System.Convert.ToInt32(propertyNode.InnerText);
                                break;
                            case "path":
                                path = propertyNode.InnerText;
                                break;
                        }
                    }
                    // Dictionary.Add throws if two manifest entries share a pathId.
                    m_loadedAssetPaths.Add(pathId, path);
                }
                
                // Load Visibility Map
                if (visibilityMapNode != null)
                {
                    foreach (XmlNode rowNode in visibilityMapNode.ChildNodes)
                    {
                        if (rowNode.Name == "row")
                        {
                            int yPos = System.Convert.ToInt32(rowNode.Attributes["y"].Value);
                            string data = rowNode.InnerText;

                            for (int xPos = 0; xPos < m_size.x; ++xPos)
                            {
                                // Cells seen in a saved session come back as Remembered, not
                                // InSight. UpdateVisibility raises them again once they are in
                                // sight.
                                if (data[xPos * 2] == '1')
                                {
                                    m_visibilityMap[xPos + yPos * m_size.x] = true;
                                    m_cells[xPos + yPos * m_size.x].SetVisibilityLevel(VisibilityLevel.Remembered);
                                }
                                else
                                {
                                    m_visibilityMap[xPos + yPos * m_size.x] = false;
                                }
                            }
                        }
                    }
                }
                

                // Release data
                m_loadLevelDataNode = null;
                break;
        }
    }

    /// <summary>
    /// Moves the entity to the first position returned by
    /// GridUtility.GetPositionsAroundPoint(position, 1, 4) that lies on the grid and whose cell
    /// would accept it. It returns MoveEntity's result, or false with an error when no such cell
    /// exists.
    /// </summary>
    public bool ShoveEntity(Entity entity)
    {
        if (entity == null)
        {
            Debug.LogError("Level.ShoveEntity: The entity passed is null.");
            return false;
        }

        if (!Contains(entity))
        {
            Debug.LogError("Level.ShoveEntity: " + entity.name + " is not part of the level.");
            return false;
        }

        LinkedList<IVector2> surroundingPositions = GridUtility.GetPositionsAroundPoint(entity.position, 1, 4);
        foreach (IVector2 position in surroundingPositions)
        {
            if (!IsInBounds(position))
            {
                // Continue because there isn't a valid landing point here.
                continue;
            }

            if (m_cells[position.x + position.y * m_size.x].CanAssignEntity(entity, false))
            {
                return MoveEntity(entity, position);
            }
        }

        Debug.LogError("Level.ShoveEntity: " + entity.name + " could not be shoved!");
        return false;
    }

    /// <summary>
    /// Swaps two contained entities using assignment with the true flag. On success both positions
    /// are updated and sight updates are registered. If either cell refuses, both entities are
    /// lifted out again and returned to their original cells, so a failed swap leaves the level
    /// unchanged.
    /// </summary>
    public bool SwapEntityPositions(Entity first, Entity second)
    {
        if (first == null)
        {
            Debug.LogError("Level.SwapEntityPositions: The first entity passed is null.");
            return false;
        }

        if (second == null)
        {
            Debug.LogError("Level.SwapEntityPositionss: The second entity passed is null.");
            return false;
        }

        if (!Contains(first))
        {
            Debug.LogError("Level.SwapEntityPositions: " + first.name + " is not part of the level.");
            return false;
        }

        if (!Contains(second))
        {
            Debug.LogError("Level.SwapEntityPositionss: " + second.name + " is not part of the level.");
            return false;
        }

        Cell firstCell = m_cells[first.position.x + first.position.y * m_size.x];
        Cell secondCell = m_cells[second.position.x + second.position.y * m_size.x];
        firstCell.UnassignEntity(first);
        secondCell.UnassignEntity(second);

        if (firstCell.AssignEntity(second, true) && secondCell.AssignEntity(first, true))
        {
            first.position = secondCell.position;
            second.position = firstCell.position;
            SightTracker.RegisterForUpdate(GetCharactersInSightRangeOf(firstCell.position));
            SightTracker.RegisterForUpdate(GetCharactersInSightRangeOf(secondCell.position));
            return true;
        }
        else
        {
            // Failed to swap.
            firstCell.UnassignEntity(second);
            secondCell.UnassignEntity(first);
            firstCell.AssignEntity(first, true);
            secondCell.AssignEntity(second, true);
        }

        return false;
    }

    /// <summary>
    /// Widens the active bounds by one cell on each side without leaving the grid. For example, x
    /// bounds 3..47 on a width of 50 become 2..48, while a maximum of 49 stays at 49.
    /// </summary>
    public void TweakActiveLevelMaximums()
    {
        // Slightly overlap the inner with a border of floor.
        if (m_activeLevelMinimum.x > 0) { m_activeLevelMinimum.x--; }
        if (m_activeLevelMinimum.y > 0) { m_activeLevelMinimum.y--; }
        if (m_activeLevelMaximum.x < m_size.x - 1) { m_activeLevelMaximum.x++; }
        if (m_activeLevelMaximum.y < m_size.y - 1) { m_activeLevelMaximum.y++; }
    }

    /// <summary>
    /// Removes every ReactionData belonging to the set's entity from every reaction list. The node
    /// is removed only after the cursor has moved past it, so the walk keeps going through the
    /// list.
    /// </summary>
    protected void UnregisterReactions(AbilitySet abilitySet)
    {
        // Ignore any ability sets that we don't have stored in the level.  
        // This prevents add and remove pairs of being asymetrical due to abilitySets not always being valid.
        if (!m_abilitySets.Contains(abilitySet))
        {
            return;
        }

        foreach (KeyValuePair<ReactionType, LinkedList<ReactionData>> reactionList in m_reactionLists)
        {
            // This is sort of a complicated loop so that we're safe while removing the data.
            LinkedListNode<ReactionData> current = reactionList.Value.First;
            while (current != null)
            {
                if (current.Value.entity == abilitySet.entity)
                {
                    // Get the next node ahead of time
                    LinkedListNode<ReactionData> next = current;
                    current = current.Next;

                    // Remove the node while we're outside of it.
                    reactionList.Value.Remove(next);
                }
                else
                {
                    current = current.Next;
                }
            }
        }
    }

    /// Checks whether each brandable in the level can still use its brand.
    public void UpdateBrands()
    {
        foreach (Brandable brandable in m_brandables)
        {
            brandable.CheckBrandUsability();
        }
    }

    /// This function handles the updates to reactions for items/skills when level un/equips things.
    public void UpdateReactions(AbilitySet abilitySet)
    {
        // Ignore any ability sets that we don't have stored in the level.  
        // This prevents add and remove pairs of being asymetrical due to abilitySets not always being valid.
        if (m_abilitySets.Contains(abilitySet))
        {
            // Unregistering and then registering again rebuilds the entity's reaction entries from
            // the abilities it has now.
            UnregisterReactions(abilitySet);
            RegisterReactions(abilitySet);
        }
        else
        {
            return;
        }
    }
    
    /// <summary>
    /// Lifts each currently visible position out of the previous list, marks it InSight and counts
    /// exploration. Whatever is left in the previous list has left sight and becomes Remembered,
    /// and then the previous list is replaced with the current one. For example, previous {A, B}
    /// and visible {B, C} leave A Remembered, make B and C InSight, and store {B, C}.
    /// </summary>
    public void UpdateVisibility(Entity entity)
    {
        // Grab the new data
        LinkedList<IVector2> allVisible = entity.sightTracker.GetAllVisiblePositions();
        
        // Update the cell info.
        foreach (IVector2 position in allVisible)
        {
            // Note the position that actually got updated.
            m_previousVisibility.Remove(position);

            // Note the exploring of a new cell.
            if (!m_fullyExplored)
            {
                // Only a cell seen for the first time and explorable adds to the count, so looking
                // at the same cell again never counts twice.
                if (m_cells[position.x + position.y * m_size.x].visibilityLevel == VisibilityLevel.OutOfSight
                    && IsExplorable(m_cells[position.x + position.y * m_size.x]))
                {
                    ++m_exploredCellsCount;
                }
                // Once OnFullyExplored sets m_fullyExplored, this block stops running for the rest
                // of the level.
                if (m_exploredCellsCount >= m_openCellsCount)
                {
                    OnFullyExplored();
                }
            }

            m_cells[position.x + position.y * m_size.x].SetVisibilityLevel(VisibilityLevel.InSight);
            m_visibilityMap[position.x + position.y * m_size.x] = true;
        }
        
        // Fade whatever the player saw last turn.
        foreach (IVector2 position in m_previousVisibility)
        {
            // Only cells that were in sight last time and are no longer visible reach this point.
            m_cells[position.x + position.y * m_size.x].SetVisibilityLevel(VisibilityLevel.Remembered);
        }
        
        // For all intents and purposes we want to report what's known as what was seen.
        // This makes what was seen equal to what is known for the next turn.
        m_previousVisibility.Clear();
        foreach (IVector2 position in allVisible)
        {
            // Copies the current sight into the stored list, so the next call compares against
            // exactly this turn's positions.
            m_previousVisibility.AddLast(position);
        }
    }

    #endregion

}
