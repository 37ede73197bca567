using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System;

/// <summary>
///  Attached to Listing prefab; handles displaying text and mouse input for an option Listing.
/// </summary>
[AddComponentMenu("UI/Option Listing")]
public class OptionListing : Listing
{
  [SerializeField] protected string       m_prefixHeading   = string.Empty;
  [SerializeField] protected bool         m_showDescription = true;
  [SerializeField] protected bool         m_showSetting     = true;
  [SerializeField] protected int          m_prefixSize;

  protected string                        m_prefix        = string.Empty;
  protected Option                        m_option;
  protected Tooltip                       m_tooltip;

  /// <summary>
  ///  Finds the tooltip used for mouse over events.
  /// </summary>
  protected override void _Awake()
  {
    m_tooltip = FindObjectOfType(typeof(Tooltip)) as Tooltip;
  }

  /// <summary>
  ///  Attach a new option to the listing and resize the mouse receiver.
  /// </summary>
  public void Assign( Option newOption, string prefix = "" )
  {
    if (m_option == newOption && m_prefix == prefix)
      return;

    m_option = newOption;
    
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

  protected int AddDescription( int startX )
  {
    if ( m_enabled )
      m_textArea.SetTextColor( TextArea.k_defaultTextColor );
    else
      m_textArea.SetTextColor( TextArea.k_disabledTextColor );

    // The description column is fixed at 32 cells, cut or padded, plus one space, giving 33. This
    // matches the header "Description" padded to 33.
    string description = GrammarUtility.Capitalize( m_option.listingDescription );

    if (description.Length > 32)
      description = description.Substring(0, 32);
    else
      description = description.PadRight( 32 );

    m_textArea.MoveCursor( new IVector2( startX, 0 ) );
    m_textArea.Write( description + ' ' );

    return startX + 33;
  }

  /// <summary>
  ///  Adds a setting to the listing display.
  /// </summary>
  protected int AddSetting( int startX )
  {
    List<string> allSettingStrings = m_option.allSettingStrings;
    m_textArea.MoveCursor( new IVector2( startX, 0 ) );
    int index = 0;
    foreach( string setting in allSettingStrings )
    {
      // Each setting gets an 11-cell slot. A name longer than 9 characters, once bracketed, runs
      // into the next slot.
      m_textArea.MoveCursor( new IVector2( startX + index * 11, 0 ) );
      // A disabled listing shows every setting in grey, with no brackets around the current one.
      if ( m_option.currentSettingString == setting && m_enabled )
      {
        m_textArea.SetTextColor( new Color32(255, 255, 0, 255) );
        m_textArea.Write( "[" );
        m_textArea.SetTextColor( TextArea.k_defaultTextColor );
        // Underscores in setting names are shown as spaces.
        m_textArea.Write( setting.Replace( '_', ' ' ) );
        m_textArea.SetTextColor( new Color32( 255, 255, 0, 255 ) );
        m_textArea.Write( "]" );
      }
      else
      {
        m_textArea.SetTextColor( TextArea.k_disabledTextColor );
        m_textArea.Write( " " + setting.Replace( '_', ' ' ) + " " );
      }
      
      ++index;
    }

    // Always steps 33 cells, whatever the number of settings, to match the header's Setting
    // column.
    return startX + 33;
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

    return startX + 1 + m_prefixSize;
  }

  /// <summary>
  ///  Removes the option and blanks the listing's TextArea.
  /// </summary>
  public override void Clear()
  {
    m_option = null;
    m_textArea.Clear();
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

    if ( m_prefixSize > 0 )
      returnString += m_prefixHeading.PadRight( m_prefixSize ) + ' ';

    if ( m_showDescription )
      returnString += "Description                      ";

    if ( m_showSetting )
      returnString += "Setting                          ";

    return returnString;
  }

  /// <summary>
  ///  Hides the listing's TextArea, disables the MouseReceiver, and does anything else that the listing should not do when hidden.
  /// </summary>
  public override void Hide()
  {
    m_textArea.Hide();
    m_mouseReceiver.Disable();
  }

  /// <summary>
  ///  Responds to mouse over events with the option tooltip.
  /// </summary>
  protected override void _OnMouseOver(MouseReceiver receiver)
  {
    m_tooltip.UpdateWithOption( m_option );
  }

  /// <summary>
  /// Readjusts the display in light of changes to the column structure.
  /// </summary>
  public void ReconfigureDisplay( int prefixSize, string prefixHeading, bool showDescription )
  {
    m_showDescription = showDescription;
    m_prefixSize = prefixSize;
    m_prefixHeading = prefixHeading;
    if ( m_prefix.Length > m_prefixSize ) m_prefix = m_prefix.Substring( 0, m_prefixSize );

    ResizeMouseReceiver();
    UpdateDisplay();
  }

  /// <summary>
  ///  Shows the listing's TextArea and enables the MouseReceiver.
  /// </summary>
  public override void Show()
  {
    m_textArea.Show();
    m_mouseReceiver.Enable();
  }

  /// <summary>
  ///  Sets the columns to their respective text, formatted appropriately.
  /// </summary>
  public override void UpdateDisplay()
  {
    int  textAreaX = 0;

    if ( m_prefixSize > 0 )
      textAreaX = AddPrefix( textAreaX );

    if ( m_showDescription )
      textAreaX = AddDescription( textAreaX );

    if ( m_showSetting )
      textAreaX = AddSetting( textAreaX );
  }
}
