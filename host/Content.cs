using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The least game content that the jobs need, as templates registered where the code loads them:
/// wall and floor tiles; the main branch's three floors, built by the project's own architects,
/// with the Crypt and Catacombs and the victory Sanctum as side branches, their stairs and gates;
/// the monsters of their spawn tables, a captureable demon of each kind among them; items, brands
/// with their modifiers and corpses; the element and common abilities; the Crown relic with its
/// player, element and upgrades; the starting imp; relic wraiths; and the common ability, effect and
/// vfx sets. Art is blank: each sprite shows one ASCII tile.
/// </summary>
public static class Content
{
  public static Material characterMaterial { get; private set; }
  public static Branch mainBranch { get; private set; }
  public static List<Relic> relics { get; private set; }
  public static List<Character> startingAllies { get; private set; }
  public static List<Upgrade> upgrades { get; private set; }

  /// <summary>The brand modifiers that brands roll: a boon, a bane, a condition and a requirement.</summary>
  public static GameObject[] brandModifiers { get; private set; }

  private static readonly Dictionary<CommonAbilityId, ActiveAbility> m_commonAbilities = new Dictionary<CommonAbilityId, ActiveAbility>();

  /// <summary>A blank atlas texture, 16 by 16 tiles of 32 pixels.</summary>
  public static Texture Atlas(string name) => new Texture2D(512, 512, TextureFormat.ARGB32, false) { name = name };

  public static void Register()
  {
    characterMaterial = new Material { name = "Characters" };
    LegoDefinition wall = Lego("Wall", '#', true);
    LegoDefinition floor = Lego("Floor", '.', false);

    ActiveAbility attack = Ability<DirectAbility>("Attack", "m_aimingType", AimingType.Physical, "m_resistanceType", ResistanceType.Slash);
    attack.gameObject.AddComponent<DamageEffect>();
    CommonAbilities();

    // Brands, the modifiers they roll, and the Crown's starting relic upgrades that open the brand
    // menu's scan, refine and create and the transmutations that need an upgrade.
    brandModifiers = new[] { BrandModifier<StatIncreaseBoon>("Boon", "Might", "m_statToIncrease", PrimaryStat.Strength), BrandModifier<SpeedDecreaseBane>("Bane", "Sloth"),
      BrandModifier<VisibleAlliesCondition>("Condition", "Company"), BrandModifier<NoActiveAbilitiesRequirement>("Requirement", "Stillness") };
    Brand brand = Thing<Brand>("Brand", '=');
    for (int number = 1; number <= 7; number++)
    {
      Build.Template("Prefabs/Brand/SimpleBrand" + number, brand);
    }
    List<Upgrade> starting = new List<Upgrade>();
    foreach (UpgradeFlag flag in new[] { UpgradeFlag.ScanBrand, UpgradeFlag.RefineBrand, UpgradeFlag.CreateBrand, UpgradeFlag.AlterSelf, UpgradeFlag.Revelation,
      UpgradeFlag.ConsumeDemon, UpgradeFlag.SoulArmor, UpgradeFlag.TransposeSoul, UpgradeFlag.ReviveDemon, UpgradeFlag.CallDemon })
    {
      starting.Add(Upgrade(Spaced(flag.ToString()), flag));
    }
    // The one relic upgrade left to buy, Enemy Lure, costs the point that the first level brings.
    upgrades = new List<Upgrade>(starting) { Build.Add(Upgrade("Enemy Lure", UpgradeFlag.EnemyLure), "m_upgradeCost", 1) };
    // The element's abilities cost SP.
    ActiveAbility firebolt = Ability<ProjectileAbility>("Firebolt", "m_aimingType", AimingType.Magical, "m_resistanceType", ResistanceType.Fire, "m_maxRange", 6, "m_staminaCost", 10);
    Build.Add<DamageEffect>(firebolt.gameObject, "m_resistanceType", ResistanceType.Fire);
    ActiveAbility ignite = Ability<AimedAbility>("Ignite", "m_aimingType", AimingType.Status, "m_resistanceType", ResistanceType.Fire, "m_maxRange", 4,
      "m_areaType", AreaType.Circle, "m_areaMaximum", 1, "m_staminaCost", 15);
    Build.Add<DamageEffect>(ignite.gameObject, "m_resistanceType", ResistanceType.Fire, "m_power", 20);
    Build.Add<IgniteEffect>(ignite.gameObject, "m_resistanceType", ResistanceType.Fire, "m_accuracy", 400);
    // The imp passes on Fiery, which rolls Might brands.
    CharacterModifier fiery = Build.Add<CharacterModifier>(Build.Sprite<TintedSprite>(Build.Object("Fiery"), '~').gameObject,
      "m_brandModifierLists", Build.List(WeightedList("Fiery Boons", brandModifiers[0])));
    Build.Template("Prefabs/Modifier/Fiery", fiery);
    Character ally = Character<Character>("Imp", 'i', attack, "m_passedModifier", fiery);
    ally.gameObject.AddComponent<AiController>();
    ally.gameObject.AddComponent<BuddyPersonality>();
    ally.gameObject.AddComponent<DefeatCaptureable>();
    startingAllies = Build.List(ally);
    CharacterElement fire = Build.Add<CharacterElement>(Build.Object("Fire"), "m_displayName", "Fire", "m_firstAbility", firebolt, "m_secondAbility", ignite,
      "m_resistancesGranted", Build.List(ResistanceType.Fire), "m_weaknessesAdded", Build.List(ResistanceType.Ice));

    Player player = Character<Player>("Summoner", '@', attack, "m_faction", Faction.Player, "m_upgrades", starting);
    player.gameObject.AddComponent<PlayerController>();
    // Resting, and a charmed player's turns, run through the AI.
    player.gameObject.AddComponent<AiController>();
    relics = Build.List(Build.Add<Relic>(Build.Object("Crown"), "m_playerObject", player, "m_shortName", "Crown", "m_listingDescription", "A crown of command",
      "m_tooltipDescription", "The crown's bearer commands demons.", "m_primaryElementChoices", Build.List(fire)));

    Character hound = Monster<SnakePersonality, DefeatCaptureable>("Hellhound", 'h', attack, "m_fire", ResistanceLevel.Weak);
    // The wisp is old but frail and feeble: one kill is worth a level to a new summoner.
    ActiveAbility touch = Ability<DirectAbility>("Touch", "m_aimingType", AimingType.Physical, "m_resistanceType", ResistanceType.Impact);
    Build.Add<DamageEffect>(touch.gameObject, "m_resistanceType", ResistanceType.Impact, "m_power", 0);
    Character wisp = Monster<WeirdPersonality, DefeatCaptureable>("Wisp", 'w', touch, "m_fire", ResistanceLevel.Resistant, "m_ice", ResistanceLevel.Weak);
    Build.Set(wisp.GetComponent<Attributes>(), "m_currentLevel", 13, "m_startingLevel", 13, "m_healthModifier", -90);
    // The hound knows Bite, which a corpse of its floor may give.
    ActiveAbility bite = Ability<DirectAbility>("Bite", "m_aimingType", AimingType.Physical, "m_resistanceType", ResistanceType.Pierce);
    Build.Add<DamageEffect>(bite.gameObject, "m_resistanceType", ResistanceType.Pierce);
    Build.Set(hound.GetComponent<AbilitySet>(), "m_abilities", Build.List<Ability>(bite));

    // The relic wraiths, one for each relic that a ghost's data may name: the ghost of an earlier
    // run, shaped by its ghost data when it is fetched.
    foreach (string relic in new[] { "Crown", "Eye", "Fist", "Hand", "Heart", "Horns", "Mask", "Orb" })
    {
      RelicWraith wraith = Character<RelicWraith>(relic + " Wraith", 'W', attack, "m_upgrades", new List<Upgrade>());
      wraith.gameObject.AddComponent<AiController>();
      wraith.gameObject.AddComponent<SnakePersonality>();
    }

    ActiveAbility salve = Ability<DirectAbility>("Salve", "m_aimingType", AimingType.Neutral, "m_resistanceType", ResistanceType.Body, "m_maxRange", 1);
    salve.gameObject.AddComponent<HealEffect>();
    ActiveAbility haunt = Ability<DirectAbility>("Haunt", "m_aimingType", AimingType.Neutral, "m_maxRange", 0, "m_ignoreNothingResult", true);
    Build.Add<SpawnRelicWraithEffect>(haunt.gameObject, "m_sourceEffect", true);
    SpawnTable items = SpawnTable("Items", Thing<Consumable>("Healing Salve", '!', "m_onUseAbility", salve, "m_description", "Heals a wound."),
      Thing<Consumable>("Grave Dust", '?', "m_onUseAbility", haunt, "m_description", "Calls up a relic wraith."), Thing<Currency>("Gold", '$', "m_baseAmount", 40), brand);

    // The stairs down lead out to the next level (UpLevel); the stairs up lead back (DownLevel).
    Portal deeper = Thing<Portal>("Stairs Down", '>', "m_portalType", Portal.PortalType.UpLevel);
    Portal shallower = Thing<Portal>("Stairs Up", '<', "m_portalType", Portal.PortalType.DownLevel);
    // Monsters, items and corpses lie on the first floor, shades in the crypt; the crypt opens on
    // the second floor and the victory portal on the third.
    List<SpawnTable> monsters = Build.List(SpawnTable("Packs", SpawnGroup("Pack", wisp, hound)), SpawnTable("Monsters", hound, wisp));
    Portal exit = Thing<Portal>("Crypt Exit", 'E', "m_portalType", Portal.PortalType.OutOfBranch);
    // The crypt's shades join a summoner who waits with them.
    Character shade = Monster<WeirdPersonality, PatienceCaptureable>("Shade", 's', touch);
    // Below them the catacombs' court holds a demon of each other captureable kind, wisps to kill
    // and hoards of gold. The djinn knows Firebolt and passes on Spectral, which reveals Salve.
    CharacterModifier spectral = Build.Add<CharacterModifier>(Build.Sprite<TintedSprite>(Build.Object("Spectral"), '~').gameObject, "m_abilityList", Build.List<Ability>(salve));
    Build.Template("Prefabs/Modifier/Spectral", spectral);
    Character djinn = Monster<WeirdPersonality, TalkCaptureable>("Djinn", 'j', touch);
    Build.Set(djinn, "m_passedModifier", spectral);
    Build.Set(djinn.GetComponent<AbilitySet>(), "m_abilities", Build.List<Ability>(firebolt));
    Build.Set(djinn.GetComponent<TalkCaptureable>(), "m_demandEntryTable", Build.List(new DemandEntry { demand = Build.Add<UnsummonDemand>(Build.Object("Unsummon Demand")) },
      new DemandEntry { demand = Build.Add<MoneyDemand>(Build.Object("Money Demand")) }));
    Character ghoul = Monster<WeirdPersonality, FeedCaptureable>("Ghoul", 'g', touch);
    Character vampire = Monster<WeirdPersonality, FeedSpecificCaptureable>("Vampire", 'v', touch);
    Build.Set(vampire.GetComponent<FeedSpecificCaptureable>(), "m_targetType", wisp);
    Character phantom = Monster<WeirdPersonality, PursueCaptureable>("Phantom", 'p', touch);
    Character keeper = Monster<WeirdPersonality, ProtectCaptureable>("Keeper", 'k', touch);
    Build.Set(keeper.GetComponent<ProtectCaptureable>(), "m_spawnSchedule", Build.List(new ProtectCaptureableSpawnData { m_atTime = 30, m_spawnTable = SpawnTable("Attackers", wisp), m_appearanceType = SpawnAppearanceType.WarpIn }));
    Character acolyte = Monster<WeirdPersonality, AssistCaptureable>("Acolyte", 'a', attack);
    Build.Set(acolyte.GetComponent<AssistCaptureable>(), "m_targetType", wisp);
    Branch crypt = Branch("Crypt", deeper, shallower, Thing<Portal>("Crypt Gate", 'O', "m_portalType", Portal.PortalType.IntoBranch), exit,
      Build.List(Level<AnomalyArchitect>("Crypt", wall, floor, 2), Level<AnomalyArchitect>("Catacombs", wall, floor, 1, 3)),
      Build.List(SpawnTable("Dwellers", shade), SpawnTable("Court", SpawnGroup("Court", djinn, ghoul, vampire, phantom, keeper, acolyte, wisp, wisp, wisp))), items,
      SpawnTable("Hoards", Thing<Currency>("Hoard", '$', "m_baseAmount", 300)));
    // The court stays below the shades: no deeper table is drawn on the crypt's first level.
    Build.Set(crypt, "m_firstOODLevelByIndex", 1);
    Branch sanctum = Branch("Sanctum", deeper, shallower, Thing<Portal>("Victory Gate", 'V', "m_portalType", Portal.PortalType.IntoBranch, "m_victoryPortal", true), exit,
      Build.List(Level<AnomalyArchitect>("Sanctum", wall, floor)), monsters, items);
    // The forest's character modifier is Spectral, whose Salve a corpse there may give as a rare find.
    Level forest = Build.Add(Level<ForestArchitect>("Forest", wall, floor, 3, 4, SpawnTable("Remains", Thing<Corpse>("Corpse", '%'))), "m_characterModifiers", Build.List(spectral));
    mainBranch = Branch("Dungeon", deeper, shallower, deeper, shallower,
      Build.List(forest, Level<TowerArchitect>("Tower", wall, floor), Level<AnomalyArchitect>("Anomaly", wall, floor)), monsters, items);
    Build.Set(mainBranch, "m_branchSets", Build.List(BranchSet(crypt, 2), BranchSet(sanctum, 3)));
  }

  /// <summary>Fills every slot of the common ability, effect and vfx sets, as the scene's set objects hold them.</summary>
  public static void CommonSets(GameObject gameObject)
  {
    CommonAbilitySet abilitySet = gameObject.AddComponent<CommonAbilitySet>();
    foreach (KeyValuePair<CommonAbilityId, ActiveAbility> pair in m_commonAbilities)
    {
      Build.Set(abilitySet, "m_" + char.ToLower(pair.Key.ToString()[0]) + pair.Key.ToString().Substring(1), pair.Value);
    }
    gameObject.AddComponent<CommonEffectSet>();
    CommonVfxSet vfxSet = gameObject.AddComponent<CommonVfxSet>();
    foreach (FieldInfo field in typeof(CommonVfxSet).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
    {
      if (field.FieldType == typeof(Vfx))
      {
        field.SetValue(vfxSet, Vfx(field.Name.Substring(2)));
      }
    }
  }

  /// <summary>A blank vfx: a one-frame animation that ends at once.</summary>
  private static Vfx Vfx(string name)
  {
    GameObject gameObject = Build.Object(name);
    Build.Sprite<AnimatedSprite>(gameObject);
    Build.Set(gameObject.GetComponent<AnimatedSprite>(), "m_frameData", Build.List(new SpriteAnimationFrame()));
    return gameObject.AddComponent<StationaryAnimate>();
  }

  /// <summary>The common abilities whose class in the project has another name.</summary>
  private static readonly Dictionary<CommonAbilityId, Type> k_abilityClasses = new Dictionary<CommonAbilityId, Type>
  {
    [CommonAbilityId.CodexDaemonium] = typeof(DemonReferenceAbility),
    [CommonAbilityId.FocusFire] = typeof(OrderAbility),
    [CommonAbilityId.AllOutAttack] = typeof(OrderAbility),
    [CommonAbilityId.CancelCommand] = typeof(OrderAbility),
  };

  /// <summary>
  /// Each common ability is the project's ability class of the same name where there is one (with
  /// its effect of the same name), else a placeholder that the player controller handles itself.
  /// </summary>
  private static void CommonAbilities()
  {
    foreach (CommonAbilityId id in Enum.GetValues(typeof(CommonAbilityId)))
    {
      if (id == CommonAbilityId.Count)
      {
        continue;
      }
      Type abilityType = k_abilityClasses.TryGetValue(id, out Type named) ? named : typeof(Demon).Assembly.GetType(id + "Ability") ?? typeof(PlaceholderAbility);
      ActiveAbility ability = (ActiveAbility)Build.Sprite<TintedSprite>(Build.Object(Spaced(id.ToString())), '*').gameObject.AddComponent(abilityType);
      Build.Template("Prefabs/Ability/" + ability.name, Build.Add(ability, "m_aimingType", AimingType.Neutral));
      Type effectType = typeof(Demon).Assembly.GetType(id + "Effect");
      if (effectType != null && typeof(Effect).IsAssignableFrom(effectType))
      {
        ability.gameObject.AddComponent(effectType);
      }
      m_commonAbilities[id] = ability;
    }
    Build.Set(m_commonAbilities[CommonAbilityId.BasicPass], "m_maxRange", 0, "m_ignoreNothingResult", true);
    Build.Set(m_commonAbilities[CommonAbilityId.BasicHalfPass], "m_maxRange", 0, "m_energyCost", 500, "m_ignoreNothingResult", true);
    // Normal movement costs half a turn.
    Build.Set(m_commonAbilities[CommonAbilityId.BasicMove], "m_energyCost", 500);
    Build.Add<MoveEffect>(m_commonAbilities[CommonAbilityId.BasicMove].gameObject, "m_allowSwap", true, "m_sourceEffect", true);
    m_commonAbilities[CommonAbilityId.UsePortal].gameObject.AddComponent<PortalEffect>();
    Build.Set(m_commonAbilities[CommonAbilityId.Examine], "m_maxRange", SightUtility.k_sightRange, "m_alwaysSafe", true, "m_ignoreNothingResult", true);
    Build.Set(m_commonAbilities[CommonAbilityId.ScanBrand], "m_maxRange", SightUtility.k_sightRange);
    // The commands: all allies on one enemy, every ally on it, or the orders called off.
    Build.Set(m_commonAbilities[CommonAbilityId.FocusFire], "m_maxRange", SightUtility.k_sightRange);
    Build.Add<GiveOrderEffect>(m_commonAbilities[CommonAbilityId.FocusFire].gameObject, "m_orderType", GiveOrderEffect.OrderType.FocusFire);
    Build.Set(m_commonAbilities[CommonAbilityId.AllOutAttack], "m_maxRange", SightUtility.k_sightRange);
    Build.Add<GiveOrderEffect>(m_commonAbilities[CommonAbilityId.AllOutAttack].gameObject, "m_orderType", GiveOrderEffect.OrderType.KillOrder);
    Build.Set(m_commonAbilities[CommonAbilityId.CancelCommand], "m_maxRange", 0);
    Build.Add<GiveOrderEffect>(m_commonAbilities[CommonAbilityId.CancelCommand].gameObject, "m_orderType", GiveOrderEffect.OrderType.Cancel, "m_sourceEffect", true);
    // Fusing gives the sacrifice's modifier to the other demon: the project's modifier matrix effect.
    m_commonAbilities[CommonAbilityId.FuseDemons].gameObject.AddComponent<ModifierMatrixEffect>();
    // The summoner summons onto the cell aimed at, which holds no one to affect.
    Build.Set(m_commonAbilities[CommonAbilityId.Summon].GetComponent<SummonEffect>(), "m_sourceEffect", true);
  }

  private static string Spaced(string name) => System.Text.RegularExpressions.Regex.Replace(name, "(?<=[a-z])(?=[A-Z])", " ");

  private static LegoDefinition Lego(string name, char letter, bool collision)
  {
    GameObject gameObject = Build.Object(name);
    Build.Sprite<TintedSprite>(gameObject, letter);
    return Build.Template("Prefabs/Lego/" + name, Build.Add<LegoDefinition>(gameObject, "m_hasCollision", collision));
  }

  private static T Ability<T>(string name, params object[] fields) where T : ActiveAbility
  {
    GameObject gameObject = Build.Object(name);
    Build.Sprite<TintedSprite>(gameObject, '*');
    return Build.Template("Prefabs/Ability/" + name, Build.Add<T>(gameObject, fields));
  }

  /// <summary>A character template with the components that its code reads, registered by its runtime type.</summary>
  private static T Character<T>(string name, char letter, ActiveAbility basicAttack, params object[] fields) where T : Character
  {
    T character = Thing<T>(name, letter, fields);
    GameObject gameObject = character.gameObject;
    gameObject.GetComponent<Renderer>().sharedMaterial = characterMaterial;
    gameObject.AddComponent<Actor>();
    gameObject.AddComponent<Attributes>();
    Build.Add<AbilitySet>(gameObject, "m_basicAttack", basicAttack);
    gameObject.AddComponent<Damageable>();
    gameObject.AddComponent<Resistances>();
    gameObject.AddComponent<Enchantable>();
    gameObject.AddComponent<Inventory>();
    gameObject.AddComponent<Brandable>();
    gameObject.AddComponent<FullSightTracker>();
    return character;
  }

  /// <summary>A template of an entity that shows one tile, registered by its runtime type.</summary>
  private static T Thing<T>(string name, char letter, params object[] fields) where T : Entity
  {
    GameObject gameObject = Build.Object(name);
    Build.Sprite<TintedSprite>(gameObject, letter);
    return Build.Template("Prefabs/" + typeof(T).Name + "/" + name, Build.Add<T>(gameObject, fields));
  }

  private static Level Level<T>(string name, LegoDefinition wall, LegoDefinition floor, int monsters = 0, int items = 0, SpawnTable interactables = null) where T : Architect
  {
    GameObject gameObject = Build.Object(name);
    T architect = gameObject.AddComponent<T>();
    return Build.Template("Prefabs/Level/" + name, Build.Add<Level>(gameObject, "m_defaultWall", wall, "m_defaultFloor", floor, "m_displayName", name, "m_architect", architect,
      "m_characterSpawnCount", monsters, "m_itemSpawnCount", items, "m_interactableSpawnCount", interactables == null ? 0 : 2, "m_interactableSpawnTable", interactables));
  }

  private static Branch Branch(string name, Portal deeper, Portal shallower, Portal entrance, Portal exit, List<Level> levels, List<SpawnTable> monsters, params SpawnTable[] items)
  {
    return Build.Add<Branch>(Build.Object(name), "m_portalDeeper", deeper, "m_portalShallower", shallower, "m_branchEntrance", entrance, "m_branchExit", exit,
      "m_levelList", levels, "m_characterSpawnTable", monsters, "m_itemSpawnTable", Build.List(items));
  }

  /// <summary>A branch set that always places the branch on the floor given.</summary>
  private static BranchSet BranchSet(Branch branch, int floor)
  {
    BranchSetEntry entry = new BranchSetEntry();
    Build.Set(entry, "m_branch", branch, "m_minimumFloor", floor, "m_maximumFloor", floor);
    BranchSet branchSet = new BranchSet();
    Build.Set(branchSet, "m_branchSetEntries", Build.List(entry));
    return branchSet;
  }

  /// <summary>A brand modifier, registered where a brand's save names it.</summary>
  private static GameObject BrandModifier<T>(string kind, string name, params object[] fields) where T : BrandModifier
  {
    GameObject gameObject = Build.Object(name);
    Build.Add<T>(gameObject, fields);
    return Build.Template("Prefabs/BrandModifier/" + kind + "/" + name, gameObject);
  }

  /// <summary>A weighted list of the objects given, each of the same weight.</summary>
  public static WeightedList WeightedList(string name, params GameObject[] contents)
  {
    return Build.Add<WeightedList>(Build.Object(name), "m_entries", new List<WeightedListEntry>(Array.ConvertAll(contents, content => new WeightedListEntry { content = content })));
  }

  private static Upgrade Upgrade(string name, UpgradeFlag flag)
  {
    // The upgrade list shows each upgrade's icon.
    return Build.Template("Prefabs/Upgrade/" + name, Build.Add<Upgrade>(Build.Sprite<TintedSprite>(Build.Object(name), '+').gameObject, "m_flagsGranted", Build.List(flag)));
  }

  /// <summary>A spawn table drawing one of its entries (entities or groups), each of the same weight.</summary>
  private static SpawnTable SpawnTable(string name, params UnityEngine.Object[] contents)
  {
    SpawnTableEntry[] entries = Array.ConvertAll(contents, content => content is SpawnGroup group
      ? new SpawnTableEntry { type = SpawnType.SpawnGroup, spawnGroup = group } : new SpawnTableEntry { type = SpawnType.Entity, entity = (Entity)content });
    return Build.Add<SpawnTable>(Build.Object(name), "m_contents", entries);
  }

  /// <summary>A spawn group bringing one of each of its entities together, the first leading.</summary>
  private static SpawnGroup SpawnGroup(string name, params Entity[] entities)
  {
    SpawnGroupEntry[] entries = Array.ConvertAll(entities, entity => new SpawnGroupEntry { type = SpawnType.Entity, entity = entity });
    return Build.Add<SpawnGroup>(Build.Object(name), "m_contents", entries);
  }

  /// <summary>A monster of the spawn tables: a character that its AI drives, with its resistances, captured on its captureable's terms.</summary>
  private static Character Monster<T, TCaptureable>(string name, char letter, ActiveAbility basicAttack, params object[] resistances) where T : Personality where TCaptureable : Captureable
  {
    Character monster = Character<Character>(name, letter, basicAttack);
    Build.Set(monster.GetComponent<Resistances>(), resistances);
    UnityEngine.Object.DestroyImmediate(monster.GetComponent<FullSightTracker>());
    monster.gameObject.AddComponent<SimpleSightTracker>();
    monster.gameObject.AddComponent<AiController>();
    monster.gameObject.AddComponent<T>();
    monster.gameObject.AddComponent<TCaptureable>();
    return monster;
  }
}
