/*
 * Builds the interface templates that the game loads by path: text letters, mouse receivers,
 * request components, viewers, character sheets, map widgets and entity markers, each stored with
 * Build.Template under its path. It also loads the manual's text files as resources. Listing,
 * Sheet, StatusDisplay and Viewer build composite objects: each creates a GameObject, adds
 * children through the Build helpers, adds the component, and then sets the component's fields by
 * name with Build.Set. Those name strings must match the components' field names.
 */
using UnityEngine;

/// <summary>
/// The interface templates that the game loads by path or that the listing manager holds, each in
/// its plainest working form: the text areas, mouse receivers and renderers that its code reads.
/// </summary>
public static class Prefabs
{
  /// <summary>The width of a listing's text, in letters.</summary>
  public const int k_listingWidth = 76;

  public static void Register()
  {
    // ScreenText reads a TextSprite as a shown letter only when its parent holds a TextArea, so
    // this bare letter template is not read until a text area owns it.
    Build.Template("Prefabs/UI/Text/Letter", Build.Sprite<TextSprite>(Build.Object("Letter")));
    Build.Template("Prefabs/UI/Text/TextAreaBackground", Build.Sprite<TintedSprite>(Build.Object("TextAreaBackground")));
    // A null parent leaves the receiver at the scene's root; the other Build.Receiver calls pass a
    // transform in that place.
    Build.Template("Prefabs/UI/Listings/MouseReceiver", Build.Receiver("MouseReceiver", null));
    Build.Template("Prefabs/UI/BackgroundBorder", Build.Blank("BackgroundBorder"));
    Build.Template("Prefabs/UI/MouseBlocker", Build.Receiver("MouseBlocker", null));
    Build.Template("Prefabs/UI/ClickToCloseCatcher", Build.Receiver("ClickToCloseCatcher", null));

    Build.Template("Prefabs/UI/Components/ConfirmationRequest", Build.Object("ConfirmationRequest").AddComponent<ConfirmationRequest>());
    Build.Template("Prefabs/UI/Components/WaitRequest", Build.Object("WaitRequest").AddComponent<WaitRequest>());
    Build.Template("Prefabs/UI/Components/StringRequest", Build.Object("StringRequest").AddComponent<StringRequest>());
    Build.Template("Prefabs/UI/Components/MultiChoiceRequest", Build.Object("MultiChoiceRequest").AddComponent<MultiChoiceRequest>());
    Build.Template("Prefabs/UI/Components/DocumentViewer", Viewer<DocumentViewer>("DocumentViewer"));
    Build.Template("Prefabs/UI/Components/InformativeCharacterSheet", Sheet<InformativeCharacterSheet>("InformativeCharacterSheet"));
    Build.Template("Prefabs/UI/Components/ConfirmationCharacterSheet", Sheet<ConfirmationCharacterSheet>("ConfirmationCharacterSheet"));
    Build.Template("Prefabs/UI/Components/LevelUpCharacterSheet", Sheet<LevelUpCharacterSheet>("LevelUpCharacterSheet"));
    Build.Template("Prefabs/UI/Components/ModifyPreviewCharacterSheet", Sheet<ModifyPreviewCharacterSheet>("ModifyPreviewCharacterSheet"));
    Build.Template("Prefabs/UI/Components/SoulArmorPreviewCharacterSheet", Sheet<SoulArmorPreviewCharacterSheet>("SoulArmorPreviewCharacterSheet"));
    // The manual: its table of contents and the documents that it links, beside the host's code.
    foreach (string document in System.IO.Directory.GetFiles(System.IO.Path.Combine(System.AppContext.BaseDirectory, "Documentation"), "*.txt"))
    {
      // For example, a file named Rules.txt registers as "Documentation/Rules", and its TextAsset
      // carries the name "Rules". Directory.GetFiles throws if the Documentation folder does not
      // exist.
      string name = System.IO.Path.GetFileNameWithoutExtension(document);
      Resources.Register("Documentation/" + name, new TextAsset(System.IO.File.ReadAllText(document)) { name = name });
    }

    // The cursor draws as '+'. ScreenText leaves it out over a cell that holds a shown entity, so
    // the entity stays readable.
    Build.Template("Prefabs/UI/Widgets/TargetCursor", Build.Sprite<TintedSprite>(Build.Object("TargetCursor"), '+').gameObject.AddComponent<TargetCursor>());
    Widget<InvalidTargetIndicator>("InvalidTargetIndicator", 'x');
    // Both area indicators use the same component and letter; only their paths differ.
    Widget<AffectedAreaIndicator>("AffectedTargetIndicator", '*');
    Widget<AffectedAreaIndicator>("AffectedAreaIndicator", '*');
    Widget<FiringLineIndicator>("FiringLineIndicator", '-');
    Widget<LandingPointIndicator>("LandingPointIndicator", 'o');
    // The four out-of-sight indicators share the '!' letter and the OutOfSightIndicator component;
    // only their paths tell them apart.
    foreach (string widget in new[] { "OutOfSightLinkTargetIndicator", "OutOfSightAllyIndicator", "OutOfSightNeutralIndicator", "OutOfSightEnemyIndicator" })
    {
      Build.Template("Prefabs/UI/Widgets/" + widget, Build.Sprite<TintedSprite>(Build.Object(widget), '!').gameObject.AddComponent<OutOfSightIndicator>());
    }
    foreach (string widget in new[] { "MouseOverAbilityIndicator", "HeyUseMeAbilityIndicator", "InUseAbilityIndicator" })
    {
      // These ability indicators get no sprite and no component here.
      Build.Template("Prefabs/UI/Widgets/" + widget, Build.Blank(widget));
    }
    Build.Template("Prefabs/UI/Entity/HealthBar", Build.Sprite<SimpleSprite>(Build.Object("HealthBar")));
    Build.Template("Prefabs/UI/Entity/FactionIndicator", Build.Sprite<TintedSprite>(Build.Object("FactionIndicator")).gameObject.AddComponent<FactionIndicator>());
    Build.Template("Prefabs/UI/Entity/RankIndicator", Build.Sprite<SimpleSprite>(Build.Object("RankIndicator")).gameObject.AddComponent<RankIndicator>());
    Build.Template("Prefabs/UI/Entity/StatusDisplay", Build.Sprite<SimpleSprite>(Build.Object("StatusDisplay")));
    SimpleSprite captureSprite = Build.Sprite<SimpleSprite>(Build.Object("CaptureTargetIndicator"));
    // Build.Add adds the indicator and sets its m_simpleSprite field to the sprite on the same
    // object.
    Build.Template("Prefabs/UI/Entity/CaptureTargetIndicator", Build.Add<CaptureTargetIndicator>(captureSprite.gameObject, "m_simpleSprite", captureSprite));
  }

  /// <summary>
  /// A listing template: the listing, its text area one line high and its icon (the first of
  /// each in its children, which the listing finds), and the icon, status display and small text
  /// areas that its fields name.
  /// </summary>
  public static T Listing<T>(string name, params string[] fields) where T : Listing
  {
    GameObject gameObject = Build.Object(name);
    // The listing text is k_listingWidth letters wide and one line high.
    Build.Text("Text", gameObject.transform, k_listingWidth, 1);
    Icon icon = Build.Icon("Icon", gameObject.transform);
    T listing = gameObject.AddComponent<T>();
    foreach (string field in fields)
    {
      // A field name ending in "TextArea" gets its own text area two letters wide.
      // "m_statusDisplay" gets a new status display. Any other name gets the single icon built
      // above, so several such fields share that one icon. For example, fields ("m_aTextArea",
      // "m_b") give a 2×1 text area and the shared icon.
      Build.Set(listing, field, field.EndsWith("TextArea") ? Build.Text(field, gameObject.transform, 2, 1)
        : field == "m_statusDisplay" ? StatusDisplay(gameObject.transform) : (object)icon);
    }
    return listing;
  }

  /// <summary>
  /// A character sheet, which the game places at the camera, in the middle of the screen: its
  /// text fills the screen, 33 rows from its title down to its instructions.
  /// </summary>
  public static T Sheet<T>(string name) where T : CharacterSheet
  {
    // The depth of -2 places the sheet nearer the camera than ScreenText.k_windowLayer (-0.5).
    // ScreenText compares letter depth with that layer to decide whether a window covers the map.
    GameObject gameObject = Build.Object(name, null, 0, 0, -2);
    T sheet = gameObject.AddComponent<T>();
    // The text area is 78 letters by 33 rows; the viewer's is one row shorter.
    Build.Set(sheet, "m_textArea", Build.Text("Text", gameObject.transform, 78, 33), "m_characterIcon", Build.Icon("CharacterIcon", gameObject.transform),
      "m_statusDisplay", StatusDisplay(gameObject.transform), "m_backgroundMouseReceiver", Build.Receiver("Background", gameObject.transform));
    foreach (string stat in new[] { "strength", "magic", "vitality", "agility", "cunning" })
    {
      // This sets paired fields for each stat; for "magic" those are m_magicIcon and
      // m_magicReceiver.
      Build.Set(sheet, "m_" + stat + "Icon", Build.Icon(stat, gameObject.transform), "m_" + stat + "Receiver", Build.Receiver(stat, gameObject.transform));
    }
    return sheet;
  }

  public static StatusDisplay StatusDisplay(Transform parent)
  {
    GameObject gameObject = Build.Object("StatusDisplay", parent);
    StatusDisplay display = gameObject.AddComponent<StatusDisplay>();
    System.Collections.Generic.List<Icon> icons = new System.Collections.Generic.List<Icon>();
    // Eight icons, Status0 to Status7, are built. ScreenText draws each enabled one whose tile is
    // a printable character.
    for (int i = 0; i < 8; i++)
    {
      icons.Add(Build.Icon("Status" + i, gameObject.transform));
    }
    Build.Set(display, "m_icons", icons);
    return display;
  }

  private static void Widget<T>(string name, char letter) where T : MapWidget
  {
    // The widget's map letter comes from the tinted sprite, and the added component makes it a
    // MapWidget, which ScreenText draws over the map grid.
    Build.Template("Prefabs/UI/Widgets/" + name, Build.Sprite<TintedSprite>(Build.Object(name), letter).gameObject.AddComponent<T>());
  }

  private static T Viewer<T>(string name) where T : Component
  {
    GameObject gameObject = Build.Object(name, null, 0, 0, -2);
    T viewer = gameObject.AddComponent<T>();
    // The viewer gets only a text area and a background receiver, unlike a sheet's icons and stat
    // receivers.
    Build.Set(viewer, "m_textArea", Build.Text("Text", gameObject.transform, 78, 32), "m_backgroundMouseReceiver", Build.Receiver("Background", gameObject.transform));
    return viewer;
  }
}
