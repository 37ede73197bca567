using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
///  Attached to Listing prefab; handles displaying text and mouse input for a modifier Listing.
/// </summary>
[AddComponentMenu( "UI/Modifier Listing" )]
public class ModifierListing : Listing
{ 
  /// <summary>
  /// Column title placed over the prefix column. It is padded or cut to m_prefixSize.
  /// </summary>
  [SerializeField]       protected string                m_prefixHeading   = string.Empty;
  public delegate void AlternateMouseClickHandler(MouseReceiver receiver, Event clickEvent);
  public delegate void AlternateMouseOverHandler(MouseReceiver receiver);
  [SerializeField]       protected bool                  m_showModifierIcon  = true;
  [SerializeField]       protected bool                  m_showName = true;
  [SerializeField]       protected int                   m_prefixSize;
  [SerializeField]       protected Icon                  m_modifierIcon;

  protected AbilitySelectRequest m_abilitySelectRequest;
  protected AlternateMouseClickHandler m_alternateMouseClick;
  protected AlternateMouseOverHandler m_alternateMouseOver;
  protected string m_prefix = string.Empty;
  protected CharacterModifier m_modifier;
  protected Tooltip m_tooltip;

  public CharacterModifier modifier
  {
    get
    {
      return m_modifier;
    }
  }

  /// <summary>
  ///  Finds the tooltip used for mouse over events.
  /// </summary>
  protected override void _Awake()
  {
    m_tooltip = FindObjectOfType( typeof( Tooltip ) ) as Tooltip;
  }

  /// <summary>
  ///  Attach a new modifier to the listing and resize the mouse receiver.
  /// </summary>
  public void Assign( CharacterModifier newModifier, string prefix = "" )
  {
    // Returning early on an identical assignment keeps the text and the mouse receiver as they
    // are.
    if (m_modifier == newModifier && m_prefix == prefix)
      return;

    m_modifier = newModifier;
    // Clears stale text from the previous modifier. The text is not redrawn until UpdateDisplay is
    // called.
    m_textArea.Clear();
    
    // An over-long prefix keeps only its first m_prefixSize characters. AddPrefix later
    // cuts it to that width.
    if (prefix.Length > m_prefixSize)
    {
      m_prefix = prefix.Substring(0, m_prefixSize);
    }
    else
    {
      m_prefix = prefix;
    }

    ResizeMouseReceiver();
    return;
  }

  /// <summary>
  ///  Adds a modifier icon to the listing's display.
  /// </summary>
  protected int AddModifierIcon( int startX )
  {
    m_textArea.SetTextColor( TextArea.k_defaultTextColor );
    m_textArea.MoveCursor( new IVector2( startX, 0 ) );
    // Reserves three blank cells for the icon. The cursor then moves four, leaving one cell as a
    // gap.
    m_textArea.Write( "   " );
    // The icon is centred between cells startX+1 and startX+2, so it sits in the middle of the
    // three blanks.
    Vector3 newPosition = m_textArea.GetPositionOf( new IVector2( startX + 1, 0 ) );
    newPosition.x += m_textArea.GetPositionOf( new IVector2( startX + 2, 0 ) ).x;
    newPosition.x /= 2.0f;
    // Same upward offset of 0.25 as the mouse receiver, so the icon lines up with the text row.
    newPosition.y += 0.25f;
    m_modifierIcon.transform.position = newPosition;

    if ( modifier != null )
    {
      m_modifierIcon.CopyAppearance( modifier.gameObject, false, false );
    }
    else
    {
      // With no modifier, the icon takes the basic pass ability's look as a placeholder.
      m_modifierIcon.CopyAppearance( CommonAbilitySet.Get( CommonAbilityId.BasicPass ).gameObject, false, false );
    }

    m_modifierIcon.Show();
    return startX + 4;
  }

  /// <summary>
  ///  Adds a name to the listing's display.
  /// </summary>
  protected int AddName( int startX )
  {
    m_textArea.MoveCursor( new IVector2( startX, 0 ) );
    if ( modifier != null )
    {
      m_textArea.SetTextColor(modifier.tooltipTitleColor);
      m_textArea.Write(modifier.name);
    }
    else
    {
      m_textArea.SetTextColor( TextArea.k_disabledTextColor );
      m_textArea.Write( "None" );
    }

    // The name column is 17 cells, matching the header "Modifier Given   ".
    return startX + 17;
  }

  /// <summary>
  ///  Adds a prefix such as "1)" or "[OK]" to the listing's display.
  /// </summary>
  protected int AddPrefix( int startX )
  {
    if ( m_enabled )
      m_textArea.SetTextColor( TextArea.k_defaultTextColor );
    else
      m_textArea.SetTextColor( TextArea.k_disabledTextColor );

    m_textArea.MoveCursor( new IVector2( startX, 0 ) );
    if ( m_prefix.Length > m_prefixSize )
      m_textArea.Write( m_prefix.Substring( 0, m_prefixSize ) + ' ' );
    else
      m_textArea.Write( m_prefix.PadRight( m_prefixSize ) + ' ' );

    // The prefix takes m_prefixSize cells plus one space. This matches GenerateHeader.
    return startX + 1 + m_prefixSize;
  }

  /// <summary>
  ///  Removes the modifier, blanks the listing's TextArea and clears the icon.
  /// </summary>
  public override void Clear()
  {
    m_modifier = null;
    m_textArea.Clear();
    m_modifierIcon.Clear();
  }

  /// <summary>
  ///  Setter function for m_enabled.
  /// </summary>
  public override void Disable()
  {
    m_enabled = false;
  }

  /// <summary>
  ///  Setter function for m_enabled.
  /// </summary>
  public override void Enable()
  {
    m_enabled = true;
  }

  /// <summary>
  ///  Returns a header string denoting which column holds which information.
  ///  This listing is uniform in its contents, so the string has no parameters.
  /// </summary>
  public override string GenerateHeader()
  {
    string returnString = string.Empty;

    // Each column's width here must match the cursor steps in UpdateDisplay, because
    // ResizeMouseReceiver sizes from this string.
    if ( m_prefixSize > 0 )
      returnString += m_prefixHeading.PadRight( m_prefixSize ) + ' ';

    if ( m_showModifierIcon )
      returnString += "    ";

    if ( m_showName )
      returnString += "Modifier Given   ";

    return returnString;
  }

  /// <summary>
  ///  Hides the listing's TextArea, disables the MouseReceiver, and does anything else that the listing should not do when hidden.
  /// </summary>
  public override void Hide()
  {
    m_textArea.Hide();
    m_mouseReceiver.Disable();
    m_modifierIcon.Hide();
  }

  /// <summary>
  ///  Responds to mouse over events with the alternate handler if set; by default the modifier tooltip.
  /// </summary>
  protected override void _OnMouseOver(MouseReceiver receiver)
  {
    // A non-null alternate handler fully replaces the tooltip.
    if ( m_alternateMouseOver == null )
      m_tooltip.UpdateWithModifier( modifier );
    else
      m_alternateMouseOver.Invoke( receiver );
  }

  /// <summary>
  ///  Opens the modifier's ability list on a right click, unless an alternate click handler is set.
  /// </summary>
  protected override void _OnMouseClick( MouseReceiver receiver, Event clickEvent )
  {
    if ( m_alternateMouseClick == null )
    {
      // Pop-up to display abilities gained by this modifier
      if ( modifier != null && clickEvent.button == 1)
      {
        // Right clicks only, and only with a modifier present. If no AbilitySelectRequest exists
        // in the scene, the next line throws.
        m_abilitySelectRequest = FindObjectOfType( typeof( AbilitySelectRequest ) ) as AbilitySelectRequest;
        // A popup that is already open is left alone rather than reinitialised.
        if ( m_abilitySelectRequest.inUse ) return;

        List<Ability> abilityList = new List<Ability>( modifier.abilityList );
        // Sorted on a copy, so the modifier's own ability list keeps its order.
        abilityList = abilityList.OrderBy( ability => ability.name ).ToList();

        m_abilitySelectRequest.Initialize( abilityList, "Press Enter or Escape to exit.", AbilitySelectRequestType.View );
        m_abilitySelectRequest.SetEnterKeyFunction( SelectRequest.EnterKeyFunction.Cancel );
      }      
    }
    else
    {
      m_alternateMouseClick.Invoke( receiver, clickEvent );
    }
  }

  /// <summary>
  ///  Readjusts the display in light of changes to the column structure.
  /// </summary>
  public void ReconfigureDisplay( int prefixSize, string prefixHeading, bool showName = true )
  {
    m_showName = showName;

    m_prefixSize = prefixSize;
    m_prefixHeading = prefixHeading;
    // Over-long prefixes are trimmed in the same way as in Assign.
    if ( m_prefix.Length > m_prefixSize ) m_prefix = m_prefix.Substring( 0, m_prefixSize );

    // The receiver is resized first because header width depends on the new column settings.
    ResizeMouseReceiver();
    UpdateDisplay();
  }

  public void SetParentRequest( SelectRequest parent )
  {
    // The first parent wins. Later calls only log and do not replace it.
    if ( m_selectRequest == null )
      m_selectRequest = parent;
    else
      Debug.Log( "ModifierListing: Attempted to assign a select request parent unnecessarily!" );
  }

  /// <summary>
  /// Sets mouse delegates
  /// </summary>
  public void SetMouseDelegates(AlternateMouseClickHandler clickHandler, AlternateMouseOverHandler mouseOverHandler)
  {
    m_alternateMouseClick = clickHandler;
    m_alternateMouseOver = mouseOverHandler;
  }

  /// <summary>
  ///  Shows the listing's TextArea and icon, enables the MouseReceiver.
  /// </summary>
  public override void Show()
  {
    m_textArea.Show();
    m_mouseReceiver.Enable();
    m_modifierIcon.Show();
  }

  /// <summary>
  ///  Sets the columns to their respective text, formatted appropriately.
  /// </summary>
  public override void UpdateDisplay()
  {
    int textAreaX = 0;

    if (m_prefixSize > 0) 
      textAreaX = AddPrefix(textAreaX);

    if (m_showModifierIcon) 
      textAreaX = AddModifierIcon(textAreaX);

    if (m_showName) 
      textAreaX = AddName(textAreaX);

    // Drives the popup opened by a right click. When ProcessFrame returns true the popup is
    // finished and the reference is dropped.
    if ( m_abilitySelectRequest != null )
    {
      m_abilitySelectRequest.UpdateDisplay();
      if ( m_abilitySelectRequest.ProcessFrame() )
        m_abilitySelectRequest = null;
    }
  }
}
