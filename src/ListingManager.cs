using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
///  Holds the listing prefabs and instantiates listings as-needed for various purposes
///  through static functions.
/// </summary>
[AddComponentMenu("UI/Listing Manager")]
public class ListingManager : MonoBehaviour
{
  //--------------------------------------------------------------------------------
  //--------------------------------------------------------------------------------
  //  PUBLIC INTERFACE

  /// <summary>
  ///  Returns a list with count newly instantiated and initialized Listings.
  /// </summary>
  public static List<AbilityListing> RequestAbilityListings(int count)
  {
    //  The list that will hold the active Listings
    List<AbilityListing> listList = new List<AbilityListing>(count);

    // For each listing requested, instantiate it, add it to the list
    for (int i = 0; i < count; ++i)
    {
      // Ability listings are the only type given an Initialize call here. The other types get
      // none.
      AbilityListing newListing = Instantiate<AbilityListing>(m_instance.m_abilityListing);
      // The per-type methods differ only in the template field they copy. Any new listing type
      // needs its own method and template field.
      newListing.Initialize();
      listList.Add(newListing);
    }

    // Return the final list
    return listList;
  }

  /// <summary>
  ///  Returns a list with count newly instantiated Listings.
  /// </summary>
  public static List<BrandListing> RequestBrandListings(int count)
  {
    //  The list that will hold the active Listings
    List<BrandListing> listList = new List<BrandListing>(count);

    // For each listing requested, instantiate it, add it to the list
    for (int i = 0; i < count; ++i)
    {
      BrandListing newListing = Instantiate<BrandListing>(m_instance.m_brandListing);
      listList.Add(newListing);
    }

    // Return the final list
    return listList;
  }

  /// <summary>
  ///  Returns a list with count newly instantiated Listings.
  /// </summary>
  public static List<CharacterElementListing> RequestCharacterElementListings(int count)
  {
    //  The list that will hold the active Listings
    List<CharacterElementListing> listList = new List<CharacterElementListing>(count);

    // For each listing requested, instantiate it, add it to the list
    for (int i = 0; i < count; ++i)
    {
      CharacterElementListing newListing = Instantiate<CharacterElementListing>(m_instance.m_characterElementListing);
      listList.Add(newListing);
    }

    // Return the final list
    return listList;
  }

  /// <summary>
  ///  Returns a list with count newly instantiated Listings.
  /// </summary>
  public static List<CharacterListing> RequestCharacterListings(int count)
  {
    //  The list that will hold the active Listings
    List<CharacterListing> listList = new List<CharacterListing>(count);

    // For each listing requested, instantiate it, add it to the list
    for (int i = 0; i < count; ++i)
    {
      CharacterListing newListing = Instantiate<CharacterListing>(m_instance.m_characterListing);
      listList.Add(newListing);
    }

    // Return the final list
    return listList;
  }

  /// <summary>
  ///  Returns a list with count newly instantiated Listings.
  /// </summary>
  public static List<CodexDaemoniumListing> RequestCodexDaemoniumListings(int count)
  {
    //  The list that will hold the active Listings
    List<CodexDaemoniumListing> listList = new List<CodexDaemoniumListing>(count);

    // For each listing requested, instantiate it, add it to the list
    for (int i = 0; i < count; ++i)
    {
      CodexDaemoniumListing newListing = Instantiate<CodexDaemoniumListing>(m_instance.m_codexDaemoniumListing);
      listList.Add(newListing);
    }

    // Return the final list
    return listList;
  }

  /// <summary>
  ///  Returns a list with count newly instantiated Listings.
  /// </summary>
  public static List<ElementReportListing> RequestElementReportListings(int count)
  {
    //  The list that will hold the active Listings
    List<ElementReportListing> listList = new List<ElementReportListing>(count);

    // For each listing requested, instantiate it, add it to the list
    for (int i = 0; i < count; ++i)
    {
      ElementReportListing newListing = Instantiate<ElementReportListing>(m_instance.m_elementReportListing);
      listList.Add(newListing);
    }

    // Return the final list
    return listList;
  }

  /// <summary>
  ///  Returns a list with count newly instantiated Listings.
  /// </summary>
  public static List<GhostStatsListing> RequestGhostStatsListings(int count)
  {
    //  The list that will hold the active Listings
    List<GhostStatsListing> listList = new List<GhostStatsListing>(count);

    // For each listing requested, instantiate it, add it to the list
    for (int i = 0; i < count; ++i)
    {
      GhostStatsListing newListing = Instantiate<GhostStatsListing>(m_instance.m_ghostStatsListing);
      listList.Add(newListing);
    }

    // Return the final list
    return listList;
  }

  /// <summary>
  ///  Returns a list with count newly instantiated Listings.
  /// </summary>
  public static List<HighScoreListing> RequestHighScoreListings(int count)
  {
    //  The list that will hold the active Listings
    List<HighScoreListing> listList = new List<HighScoreListing>(count);

    // For each listing requested, instantiate it, add it to the list
    for (int i = 0; i < count; ++i)
    {
      HighScoreListing newListing = Instantiate<HighScoreListing>(m_instance.m_highScoreListing);
      listList.Add(newListing);
    }

    // Return the final list
    return listList;
  }

  /// <summary>
  ///  Returns a list with count newly instantiated Listings.
  /// </summary>
  public static List<ItemStackListing> RequestItemStackListings(int count)
  {
    //  The list that will hold the active Listings
    List<ItemStackListing> listList = new List<ItemStackListing>(count);

    // For each listing requested, instantiate it, add it to the list
    for (int i = 0; i < count; ++i)
    {
      ItemStackListing newListing = Instantiate<ItemStackListing>(m_instance.m_itemStackListing);
      listList.Add(newListing);
    }

    // Return the final list
    return listList;
  }

  /// <summary>
  ///  Returns a list with count newly instantiated Listings.
  /// </summary>
  public static List<ModifierListing> RequestModifierListings(int count)
  {
    //  The list that will hold the active Listings
    List<ModifierListing> listList = new List<ModifierListing>(count);

    // For each listing requested, instantiate it, add it to the list
    for (int i = 0; i < count; ++i)
    {
      ModifierListing newListing = Instantiate<ModifierListing>(m_instance.m_modifierListing);
      listList.Add(newListing);
    }

    // Return the final list
    return listList;
  }

  /// <summary>
  ///  Returns a list with count newly instantiated Listings.
  /// </summary>
  public static List<OptionListing> RequestOptionListings(int count)
  {
    //  The list that will hold the active Listings
    List<OptionListing> listList = new List<OptionListing>(count);

    // For each listing requested, instantiate it, add it to the list
    for (int i = 0; i < count; ++i)
    {
      OptionListing newListing = Instantiate<OptionListing>(m_instance.m_optionListing);
      listList.Add(newListing);
    }

    // Return the final list
    return listList;
  }

  /// <summary>
  ///  Returns a list with count newly instantiated Listings.
  /// </summary>
  public static List<PortalListing> RequestPortalListings(int count)
  {
    //  The list that will hold the active Listings
    List<PortalListing> listList = new List<PortalListing>(count);

    // For each listing requested, instantiate it, add it to the list
    for (int i = 0; i < count; ++i)
    {
      PortalListing newListing = Instantiate<PortalListing>(m_instance.m_portalListing);
      listList.Add(newListing);
    }

    // Return the final list
    return listList;
  }

  /// <summary>
  ///  Returns a list with count newly instantiated DestinationListings.
  /// </summary>
  public static List<DestinationListing> RequestDestinationListings(int count)
  {
    //  The list that will hold the active DestinationListings
    List<DestinationListing> listList = new List<DestinationListing>(count);

    // For each listing requested, instantiate it, add it to the list
    for (int i = 0; i < count; ++i)
    {
      DestinationListing newListing = Instantiate<DestinationListing>(m_instance.m_destinationListing);
      listList.Add(newListing);
    }

    // Return the final list
    return listList;
  }

  /// <summary>
  ///  Returns a list with count newly instantiated Listings.
  /// </summary>
  public static List<RelicListing> RequestRelicListings(int count)
  {
    //  The list that will hold the active Listings
    List<RelicListing> listList = new List<RelicListing>(count);

    // For each listing requested, instantiate it, add it to the list
    for (int i = 0; i < count; ++i)
    {
      RelicListing newListing = Instantiate<RelicListing>(m_instance.m_relicListing);
      listList.Add(newListing);
    }

    // Return the final list
    return listList;
  }

  /// <summary>
  ///  Returns a list with count newly instantiated ResponseListings.
  /// </summary>
  public static List<ResponseListing> RequestResponseListings(int count)
  {
    //  The list that will hold the active ResponseListings
    List<ResponseListing> listList = new List<ResponseListing>(count);

    // For each listing requested, instantiate it, add it to the list
    for (int i = 0; i < count; ++i)
    {
      ResponseListing newListing = Instantiate<ResponseListing>(m_instance.m_responseListing);
      listList.Add(newListing);
    }

    // Return the final list
    return listList;
  }

  /// <summary>
  ///  Returns a list with count newly instantiated Listings.
  /// </summary>
  public static List<SaveGameListing> RequestSaveGameListings(int count)
  {
    //  The list that will hold the active Listings
    List<SaveGameListing> listList = new List<SaveGameListing>(count);

    // For each listing requested, instantiate it, add it to the list
    for (int i = 0; i < count; ++i)
    {
      SaveGameListing newListing = Instantiate<SaveGameListing>(m_instance.m_saveGameListing);
      listList.Add(newListing);
    }

    // Return the final list
    return listList;
  }

  /// <summary>
  ///  Returns a list with count newly instantiated Listings.
  /// </summary>
  public static List<TextListing> RequestTextListings(int count)
  {
    //  The list that will hold the active Listings
    List<TextListing> listList = new List<TextListing>(count);

    // For each listing requested, instantiate it, add it to the list
    for (int i = 0; i < count; ++i)
    {
      TextListing newListing = Instantiate<TextListing>(m_instance.m_textListing);
      listList.Add(newListing);
    }

    // Return the final list
    return listList;
  }

  /// <summary>
  ///  Returns a list with count newly instantiated Listings.
  /// </summary>
  public static List<UpgradeListing> RequestUpgradeListings(int count)
  {
    //  The list that will hold the active Listings
    List<UpgradeListing> listList = new List<UpgradeListing>(count);

    // For each listing requested, instantiate it, add it to the list
    for (int i = 0; i < count; ++i)
    {
      UpgradeListing newListing = Instantiate<UpgradeListing>(m_instance.m_upgradeListing);
      listList.Add(newListing);
    }

    // Return the final list
    return listList;
  }

  /// <summary>
  /// The index is the enum's integer value. Slot 0 holds null, and a value above 5 throws
  /// IndexOutOfRangeException.
  /// </summary>
  public static Icon GetBaseStatIcon(PrimaryStat baseStat)
  {
    return m_baseStatIcons[(int)baseStat];
  }

  //--------------------------------------------------------------------------------
  //--------------------------------------------------------------------------------
  //  PROTECTED SECTION

  //  To allow the class to be \self-enabling\, allowing access from statics
  protected static ListingManager m_instance = null;

  /// <summary>
  /// Templates are assigned in the inspector. An unset field makes Instantiate fail for that
  /// listing type.
  /// </summary>
  [SerializeField]  protected AbilityListing         m_abilityListing;
  [SerializeField]  protected BrandListing           m_brandListing;
  [SerializeField]  protected CharacterElementListing  m_characterElementListing;
  [SerializeField]  protected CharacterListing       m_characterListing;
  [SerializeField]  protected CodexDaemoniumListing  m_codexDaemoniumListing;
  [SerializeField]  protected ElementReportListing   m_elementReportListing;
  [SerializeField]  protected GhostStatsListing      m_ghostStatsListing;
  [SerializeField]  protected HighScoreListing       m_highScoreListing;
  [SerializeField]  protected ItemStackListing       m_itemStackListing;
  [SerializeField]  protected ModifierListing        m_modifierListing;
  [SerializeField]  protected OptionListing          m_optionListing;
  [SerializeField]  protected PortalListing          m_portalListing;
  [SerializeField]  protected DestinationListing         m_destinationListing;
  [SerializeField]  protected RelicListing           m_relicListing;
  [SerializeField]  protected ResponseListing        m_responseListing;
  [SerializeField]  protected SaveGameListing        m_saveGameListing;
  [SerializeField]  protected TextListing            m_textListing;
  [SerializeField]  protected UpgradeListing         m_upgradeListing;

  [SerializeField] protected Icon m_strengthIcon;
  [SerializeField] protected Icon m_magicIcon;
  [SerializeField] protected Icon m_vitalityIcon;
  [SerializeField] protected Icon m_agilityIcon;
  [SerializeField] protected Icon m_cunningIcon;
  /// <summary>
  /// The table is static and sized to six, so the latest ListingManager to wake supplies the icons
  /// for all callers.
  /// </summary>
  protected static Icon[] m_baseStatIcons = new Icon[6];

  /// <summary>
  ///  Registers this object as the static instance and fills the base stat icon table.
  /// </summary>
  protected void Awake()
  {
    // The last ListingManager to wake replaces any earlier instance.
    m_instance = this;

    // Slot 0 is left empty on purpose, so stat values map straight to indices 1 through 5.
    m_baseStatIcons[0] = null;
    m_baseStatIcons[1] = m_strengthIcon;
    m_baseStatIcons[2] = m_magicIcon;
    m_baseStatIcons[3] = m_vitalityIcon;
    m_baseStatIcons[4] = m_agilityIcon;
    m_baseStatIcons[5] = m_cunningIcon;
  }
}
