/*
 * Builds the game scene in code: it registers prefabs and content templates, then builds two root
 * objects and hands each to the engine's loader. Framework() adds the singleton managers and wires
 * them to the templates that Content.Register stored in its static properties. Interface() places
 * every panel, listing, tooltip and hotkey button by screen column and row, with a z value to set
 * which one draws in front. Panel and MapPanel stack a panel's text areas downward from its
 * origin, and Shown turns on a listing's column flags through reflection.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene that the game's code finds or reaches, built in code as the editor's scene would
/// hold it: the framework singletons, the interface objects with their text areas, and the
/// dungeon's content. Layout positions put each panel where the screen printout reads it.
/// </summary>
public static class GameScene
{
  public static void Create()
  {
    // Both registrations must run before Framework(), which reads Content.characterMaterial,
    // mainBranch, relics, startingAllies, upgrades and brandModifiers; until Content.Register
    // runs, these are unset.
    Prefabs.Register();
    Content.Register();

    // The framework root is loaded before the interface root, so its managers are in place when
    // the interface objects are loaded.
    Load(Framework());
    Load(Interface());
  }

  private static void Load(GameObject root) => Engine.Load(root);

  private static GameObject Framework()
  {
    GameObject root = Build.Object("Framework");
    Transform parent = root.transform;
    Build.Object("Demon", parent).AddComponent<Demon>();
    Build.Object("SaveManager", parent).AddComponent<SaveManager>();
    Build.Object("InputManager", parent).AddComponent<InputManager>();

    GameObject tileSets = Build.Object("TileSetManager", parent);
    TileSetManager tileSetManager = tileSets.AddComponent<TileSetManager>();
    tileSetManager.m_interactableMaterial = new Material { name = "Interactables" };
    tileSetManager.m_characterMaterials = Build.List(Content.characterMaterial);
    // Adds one definition per TileSet name, in the order Enum.GetNames returns them. Each gets two
    // blank 512 by 512 atlases, named after the tile set.
    foreach (string tileSet in System.Enum.GetNames(typeof(TileSetManager.TileSet)))
    {
      tileSetManager.m_tileSetDefinitions.Add(new TileSetDefinition { m_characterTexture = Content.Atlas(tileSet + " characters"), m_interactableTexture = Content.Atlas(tileSet + " interactables") });
    }

    Build.Object("OptionManager", parent).AddComponent<OptionManager>();
    // The dungeon manager's whole dungeon comes from here: the main branch and, through its branch
    // sets, the Crypt on floor 2 and the Sanctum on floor 3.
    Build.Add<DungeonManager>(Build.Object("DungeonManager", parent), "m_mainBranch", Content.mainBranch);
    Build.Object("LegoLibrary", parent).AddComponent<LegoLibrary>();
    Content.CommonSets(Build.Object("CommonSets", parent));

    GameObject resolution = Build.Object("ResolutionManager", parent);
    // The three camera templates get no parent, so they sit outside the Framework root; only the
    // manager object is placed under it.
    Build.Add<ResolutionManager>(resolution, "m_984x720Camera", Camera("Camera984x720"), "m_1080x720Camera", Camera("Camera1080x720"), "m_1152x864Camera", Camera("Camera1152x864"));

    Build.Add<CharacterCreation>(Build.Object("CharacterCreation", parent), "m_relics", Content.relics, "m_startingAllies", Content.startingAllies);
    Build.Add<UpgradeSets>(Build.Object("UpgradeSets", parent), "m_commonUpgrades", Content.upgrades);
    BrandModifierSet brandModifiers = Build.Object("BrandModifierSet", parent).AddComponent<BrandModifierSet>();
    // Each weighted list holds a single modifier. Content.brandModifiers is built in the order
    // boon, bane, condition, requirement, so indices 0 to 3 must keep that order.
    brandModifiers.m_boons = Content.WeightedList("Boons", Content.brandModifiers[0]);
    brandModifiers.m_banes = Content.WeightedList("Banes", Content.brandModifiers[1]);
    brandModifiers.m_conditions = Content.WeightedList("Conditions", Content.brandModifiers[2]);
    brandModifiers.m_requirements = Content.WeightedList("Requirements", Content.brandModifiers[3]);
    // The first material is the characters' own; soul armor gives its wearer an alternate one.
    Build.Add<CharacterMaterialSet>(Build.Object("CharacterMaterialSet", parent), "m_characterMaterials", Build.List(Content.characterMaterial, new Material { name = "Alternate" }));
    Build.Add<BrandMaterialSet>(Build.Object("BrandMaterialSet", parent), "m_brandMaterials", Build.List(new Material { name = "Brand" }));
    return root;
  }

  /// <summary>A camera template for one resolution; the game instantiates the one that fits.</summary>
  private static GameObject Camera(string name)
  {
    GameObject camera = Build.Object(name);
    camera.AddComponent<Camera>();
    return camera;
  }

  private static GameObject Interface()
  {
    GameObject root = Build.Object("Interface");
    Transform parent = root.transform;

    GameObject title = Build.Object("DemonTitle", parent);
    // The title's text area is 5 wide with its bottom left letter at column 36, row -15. The extra
    // line is 40 wide at column 18, row -17, two rows lower.
    Build.Add<DemonTitle>(title, "m_mainTitleTextArea", Build.Text("Title", title.transform, 5, 1, 36, -15), "m_mainTitleExtraTextArea", Build.Text("TitleExtra", title.transform, 40, 1, 18, -17));

    GameObject log = Build.Object("MessageLog", parent);
    // The log's text area, 78 wide and 5 high at row -4, is a child of the MessageLog object.
    Build.Text("Log", log.transform, 78, 5, 0, -4);
    log.AddComponent<MessageLog>();

    ListingManager(parent);
    foreach (System.Type request in new[] { typeof(SaveGameSelectRequest), typeof(RelicSelectRequest), typeof(CharacterElementSelectRequest), typeof(CharacterSelectRequest),
      typeof(AbilitySelectRequest), typeof(CodexDaemoniumSelectRequest), typeof(HighScoreSelectRequest), typeof(GhostStatsSelectRequest), typeof(ItemStackSelectRequest),
      typeof(BrandSelectRequest), typeof(OptionRequest), typeof(UpgradeSelectRequest), typeof(DestinationSelectRequest), typeof(ElementReportSelectRequest),
      typeof(PortalSelectRequest), typeof(ResponseRequest) })
    {
      // Every request shares one position, column 0 and row -8, at z -1 so it draws in front of
      // the panels at z 0.
      GameObject gameObject = Build.Object(request.Name, parent, 0, -8, -1);
      // The footer, placed below the last row, is one row high (two lines; a response row one), so it covers none.
      SelectRequest selectRequest = (SelectRequest)gameObject.AddComponent(request);
      // The footer height comes from the component's own listingHeight right after AddComponent.
      // The int cast truncates, so a height of 1.9 character spacings gives a footer one row high.
      Build.Set(selectRequest, "m_header", Build.Text("Header", gameObject.transform, Prefabs.k_listingWidth, 1), "m_footer",
        Build.Text("Footer", gameObject.transform, Prefabs.k_listingWidth, (int)(selectRequest.listingHeight / TextArea.k_characterSpacing.y)));
    }

    // A string request also asks over a character sheet (a nickname), which stands 2 before the camera (at -30): it stands nearer.
    Panel<StringRequestDisplay>(parent, "StringRequestDisplay", -12, ("m_requestTextArea", 3), ("m_inputTextArea", 1), ("m_instructionsTextArea", 2)).transform.localPosition += new Vector3(0, 0, -26);
    // Panels sit at z -3, in front of the request listings at z -1.
    Panel<ScoreDisplay>(parent, "ScoreDisplay", -12, ("m_topTextArea", 3), ("m_scoreTextArea", 1), ("m_instructionsTextArea", 1));
    Panel<NetworkRequestDisplay>(parent, "NetworkRequestDisplay", -12, ("m_titleTextArea", 1), ("m_requestTextArea", 1), ("m_statusTextArea", 1), ("m_instructionsTextArea", 1));
    MapPanel<MapViewer>(parent, "MapViewer", ("m_levelNameTextArea", 1), ("m_instructionsTextArea", 1), ("m_mapKeyTextArea", 16));
    // With no text areas, the minimap gets its background mouse receiver from MapPanel.
    MapPanel<MiniMapDisplay>(parent, "MiniMapDisplay");

    foreach (System.Type tooltipType in new[] { typeof(Tooltip), typeof(BrandTooltip) })
    {
      // A tooltip stands over the map and the panels beside it, and behind the lists.
      GameObject tooltip = Build.Object(tooltipType.Name, parent, 28, -31, -0.3f);
      // Each tooltip gets a 40 by 24 text area and an icon, both children of the tooltip object.
      Build.Set(tooltip.AddComponent(tooltipType), "m_textArea", Build.Text("Text", tooltip.transform, 40, 24), "m_tooltipIcon", Build.Icon("Icon", tooltip.transform));
    }

    // The link status: its title, then three rows below it the successes, failures and notes: 12 rows for a pursue link, beside the map under the hotkey bar.
    Build.Add<CaptureStatusViewer>(Build.Object("CaptureStatusViewer", parent, 28, -21), "m_textArea", Build.Text("Text", parent, 50, 12, 28, -29));
    // These text areas are children of the interface root, not of their display objects, so column
    // 28 and rows -6 and -7 are screen positions. That puts the level and currency lines in
    // adjacent rows.
    Build.Add<LevelDisplay>(Build.Object("LevelDisplay", parent), "m_display", Build.Text("Text", parent, 30, 1, 28, -6));
    Build.Add<CurrencyDisplay>(Build.Object("CurrencyDisplay", parent), "m_display", Build.Text("Text", parent, 30, 1, 28, -7));

    GameObject party = Build.Object("PartyDisplay", parent, 28, -10);
    // The header sits one row above the party origin at row -10, and the four banners sit two rows
    // apart at rows 0, -2, -4 and -6.
    Build.Add<PartyDisplay>(party, "m_background", Build.Blank("Background", party.transform), "m_header", Build.Text("Header", party.transform, 50, 1, 0, 1),
      "m_banners", Build.List(Build.Text("Banner0", party.transform, 50, 1), Build.Text("Banner1", party.transform, 50, 1, 0, -2), Build.Text("Banner2", party.transform, 50, 1, 0, -4), Build.Text("Banner3", party.transform, 50, 1, 0, -6)));

    Build.Object("StaticHotkeyBar", parent).AddComponent<StaticHotkeyBar>();
    GameObject hotkeys = Build.Object("AbilitySetHotkeyBar", parent, 28, -17);
    hotkeys.AddComponent<AbilitySetHotkeyBar>();
    // Eight buttons, each 5 columns apart, cover columns 0 to 35 from the bar's origin at column
    // 28. In each button, the cooldown area starts 2 columns in and the hotkey letter at column 0.
    for (int i = 0; i < 8; i++)
    {
      GameObject button = Build.Object("HotkeyButton" + (i + 1), hotkeys.transform, 5 * i, 0);
      Build.Add<HotkeyButton>(button, "m_abilityIcon", Build.Icon("Icon", button.transform), "m_cooldownTextArea", Build.Text("Cooldown", button.transform, 2, 1, 2, 0),
        "m_hotkeyTextArea", Build.Text("Hotkey", button.transform, 1, 1), "m_mouseReceiver", Build.Receiver("Receiver", button.transform));
    }

    GameObject glow = Build.Object("ScreenGlow", parent);
    Build.Sprite<TintedSprite>(glow);
    glow.AddComponent<ScreenGlow>();

    GameObject grid = Build.Object("LegoRendererGrid", parent, 0, -31);
    // The grid cell has no parent. It is a template that the grid holds in m_gridCell, and it is
    // not part of the grid's hierarchy.
    GameObject cell = Build.Object("GridCell");
    Build.Sprite<TintedSprite>(cell);
    cell.AddComponent<LegoRenderer>();
    Build.Add<LegoRendererGrid>(grid, "m_gridCell", cell, "m_mouseReceiver", Build.Receiver("Receiver", grid.transform));

    // The demand viewer writes its rows from the top of a 14-row area down to the continue prompt.
    GameObject demands = Build.Object("DemandViewer", parent, 0, -26, -1);
    // The icons and the 60 by 14 text area are children of the viewer, which is placed at column
    // 0, row -26.
    Build.Add<DemandViewer>(demands, "m_enemyCharacterIcon", Build.Icon("Enemy", demands.transform), "m_playerCharacterIcon", Build.Icon("Player", demands.transform), "m_textArea", Build.Text("Text", demands.transform, 60, 14));
    return root;
  }

  private static void ListingManager(Transform parent)
  {
    GameObject manager = Build.Object("ListingManager", parent);
    Build.Add<ListingManager>(manager,
      "m_abilityListing", Prefabs.Listing<AbilityListing>("AbilityListing", "m_abilityIcon", "m_cooldownTextArea"),
      "m_brandListing", Prefabs.Listing<BrandListing>("BrandListing"),
      "m_characterElementListing", Prefabs.Listing<CharacterElementListing>("CharacterElementListing"),
      "m_characterListing", Prefabs.Listing<CharacterListing>("CharacterListing", "m_statusDisplay"),
      "m_codexDaemoniumListing", Prefabs.Listing<CodexDaemoniumListing>("CodexDaemoniumListing"),
      "m_elementReportListing", Shown(Prefabs.Listing<ElementReportListing>("ElementReportListing")),
      "m_ghostStatsListing", Shown(Prefabs.Listing<GhostStatsListing>("GhostStatsListing")),
      "m_highScoreListing", Shown(Prefabs.Listing<HighScoreListing>("HighScoreListing")),
      "m_itemStackListing", Prefabs.Listing<ItemStackListing>("ItemStackListing"),
      "m_modifierListing", Prefabs.Listing<ModifierListing>("ModifierListing", "m_modifierIcon"),
      "m_optionListing", Prefabs.Listing<OptionListing>("OptionListing"),
      "m_portalListing", Prefabs.Listing<PortalListing>("PortalListing"),
      "m_destinationListing", Prefabs.Listing<DestinationListing>("DestinationListing"),
      "m_relicListing", Build.Add(Prefabs.Listing<RelicListing>("RelicListing", "m_relicIcon"), "m_prefixSize", 2, "m_prefixHeading", "Key"),
      "m_responseListing", Build.Add(Prefabs.Listing<ResponseListing>("ResponseListing"), "m_prefixSize", 2),
      "m_saveGameListing", Build.Add(Shown(Prefabs.Listing<SaveGameListing>("SaveGameListing", "m_characterIcon")), "m_prefixSize", 3, "m_prefixHeading", "Key"),
      "m_textListing", Prefabs.Listing<TextListing>("TextListing"),
      "m_upgradeListing", Prefabs.Listing<UpgradeListing>("UpgradeListing"));
    // The field names are built from the lowercase stat names, so "strength" sets m_strengthIcon.
    // Renaming a field on ListingManager means changing this list to match.
    foreach (string stat in new[] { "strength", "magic", "vitality", "agility", "cunning" })
    {
      Build.Set(manager.GetComponent<ListingManager>(), "m_" + stat + "Icon", Build.Icon(stat, manager.transform));
    }
  }

  /// <summary>Turns on every column of a listing whose template chooses its columns (they are all off in code).</summary>
  private static T Shown<T>(T listing) where T : Listing
  {
    // The search uses typeof(T), and with these flags .NET reflection does not return the private
    // fields of base classes. Only m_show flags declared on T itself are set.
    foreach (System.Reflection.FieldInfo field in typeof(T).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic))
    {
      if (field.Name.StartsWith("m_show") && field.FieldType == typeof(bool))
      {
        field.SetValue(listing, true);
      }
    }
    return listing;
  }

  /// <summary>A panel with a background and its text areas, stacked from the top.</summary>
  private static T Panel<T>(Transform parent, string name, int row, params (string field, int height)[] texts) where T : Component
  {
    GameObject gameObject = Build.Object(name, parent, 0, row, -3);
    T panel = gameObject.AddComponent<T>();
    Build.Set(panel, "m_background", Build.Blank("Background", gameObject.transform));
    // Each area moves the cursor down by its height plus one, and its bottom row is top + 1. With
    // heights 3, 1 and 2, the bottom rows are -3, -5 and -8, which leaves one blank row between
    // consecutive areas.
    int top = 0;
    foreach ((string field, int height) in texts)
    {
      top -= height + 1;
      Build.Set(panel, field, Build.Text(field, gameObject.transform, Prefabs.k_listingWidth, height, 0, top + 1));
    }
    return panel;
  }

  private static T MapPanel<T>(Transform parent, string name, params (string field, int height)[] texts) where T : Component
  {
    // Every map panel uses row -6. Its map picture is placed at column 32, row -6 from the panel,
    // at z -0.2 so it draws in front of the panel's text.
    T panel = Panel<T>(parent, name, -6, texts);
    // The map view's picture stands right of its key, below its title and hint, before them.
    GameObject map = Build.Blank("Map", panel.transform);
    map.transform.localPosition = ScreenText.At(32, -6, -0.2f);
    map.GetComponent<MeshRenderer>().sharedMaterial = new Material { name = "Map" };
    Build.Set(panel, "m_mapRenderer", map.GetComponent<MeshRenderer>());
    // Only a map panel with no text areas, here the minimap, gets a mouse receiver over its
    // background.
    if (texts.Length == 0)
    {
      Build.Set(panel, "m_backgroundMouseReceiver", Build.Receiver("Receiver", panel.transform));
    }
    return panel;
  }
}
