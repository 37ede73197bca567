using UnityEngine;

[AddComponentMenu("UI/Brand Listing")]
public class BrandListing : Listing 
{
    /// <summary>
    /// Lets a menu take over clicks; when set, the base click handling is skipped entirely.
    /// </summary>
    public delegate void AlternateMouseClickHandler (MouseReceiver receiver, Event clickEvent);
    /// <summary>
    /// Lets a menu take over mouse over; when set, the brand tooltip is not updated.
    /// </summary>
    public delegate void AlternateMouseOverHandler (MouseReceiver receiver);

    [SerializeField]
    protected string m_prefixHeading = string.Empty; // The heading text for the prefix column value.
    [SerializeField]
    protected int m_prefixSize = 0; // The length of the prefix to print prior to the name column.
    [SerializeField]
    protected bool m_showItemIcon = true; // Shows the icon for its brand on this listing
    [SerializeField]
    protected bool m_showName = true; // Shows the name for its brand on this listing
    [SerializeField]
    protected bool m_showLevel = true; // Shows the level for its brand on this listing
    [SerializeField]
    protected bool m_showRefineCost = true;
    
    protected string m_prefix = string.Empty;
    protected Brand m_brand = null; // Brand under consideration, which may be null.
    protected Icon m_brandIcon = null;
    protected Tooltip m_tooltip = null; // The game's brand tooltip.
    protected bool m_brandUsableByCharacter = true;
    /// <summary>
    /// Used only to tint the name column; the usable flag is refreshed only when a brand is already
    /// assigned, so assign the brand before the character.
    /// </summary>
    protected Character m_consideredCharacter = null; // Who to show this brand at what color to, if anyone.
    protected AlternateMouseClickHandler m_alternateMouseClick = null; // Allow a delegate to trigger upon mouse clicks.
    protected AlternateMouseOverHandler m_alternateMouseOver = null; // Allow a delegate to trigger upon mouse over.
    
    protected override void _Awake ()
    {
        m_brandIcon = GetComponentInChildren<Icon> ();
        m_tooltip = FindObjectOfType (typeof(Tooltip)) as Tooltip;
    }

    // Assigns a brand as the displayed value
    public void Assign (Brand brand, string prefix = "")
    {
        // The prefix is kept as given when its length is at most m_prefixSize, otherwise it keeps
        // its first m_prefixSize characters; with size 3, "a)" stays "a)".
        m_brand = brand;
        if (prefix.Length > m_prefixSize)
            m_prefix = prefix.Substring (0, m_prefixSize);
        else
            m_prefix = prefix;
        // The brand is stored but nothing is drawn here; UpdateDisplay must run for the row to
        // change.
        ResizeMouseReceiver ();
    }
    
    public void AssignCharacter(Character character)
    {
        m_consideredCharacter = character;
        if(m_brand != null)
            m_brandUsableByCharacter = m_brand.UsableByEntity(m_consideredCharacter);
    }
    
    // Adds the brand icon to the listing
    protected int AddBrandIcon (int startX)
    {
        // Clear any prior icon present on the listing first
        m_textArea.SetTextColor (TextArea.k_defaultTextColor);
        // Three spaces overwrite whatever glyphs sat in the icon cells; the column still takes
        // four cells even with no brand.
        m_textArea.MoveCursor (new IVector2 (startX, 0));
        m_textArea.Write ("   ");
        
        // Now translate the position and copy the veritcal values of the empty space
        if (m_brand == null)
            return startX + 4;
        // The icon is centred between cells startX+1 and startX+2; e.g. x positions 1.0 and 2.0
        // give 1.5, then raised a quarter unit.
        Vector3 basePosition = m_textArea.GetPositionOf (new IVector2 (startX + 1, 0));
        basePosition.x += m_textArea.GetPositionOf (new IVector2 (startX + 2, 0)).x;
        basePosition.x /= 2f;
        basePosition.y += 0.25f;
        m_brandIcon.transform.position = basePosition;
        m_brandIcon.CopyAppearance (m_brand.gameObject, false, false);
        m_brandIcon.Show ();
        return startX + 4;
    }
    
    // Adds the name column to the listing.
    protected int AddName (int startX)
    {
        // Yellow marks a brand the considered character cannot use; the darker yellow is its
        // disabled form. With no character the default colours apply.
        if (m_enabled) {
            if (m_consideredCharacter != null) {
                if (m_brandUsableByCharacter)
                    m_textArea.SetTextColor (TextArea.k_defaultTextColor);
                else
                    m_textArea.SetTextColor (new Color32 (255, 255, 0, 255));
            }
            else
                m_textArea.SetTextColor (TextArea.k_defaultTextColor);
        } else {
            if (m_consideredCharacter != null) {
                if (m_brandUsableByCharacter)
                    m_textArea.SetTextColor (TextArea.k_disabledTextColor);
                else
                    m_textArea.SetTextColor (new Color32 (128, 128, 0, 255));
            }
            else
                m_textArea.SetTextColor (TextArea.k_disabledTextColor);
        }
        // A null brand still advances by the full 22 cells so later columns keep their place.
        if (m_brand == null) {
            m_textArea.MoveCursor (new IVector2 (startX, 0));
            m_textArea.Write (string.Empty);
            return startX + 22;
        }
        // Names over 20 characters are cut to 21, shorter ones padded to 21, plus one space:
        // always 22 cells.
        string name = GrammarUtility.Capitalize (m_brand.messageName);
        if (name.Length > 20)
            name = name.Substring (0, 21);
        else
            name = name.PadRight (21);
        m_textArea.MoveCursor (new IVector2 (startX, 0));
        m_textArea.Write (name + ' ');
        return startX + 22;
    }
    
    // Adds the level column to the listing.
    protected int AddLevel (int startX)
    {
        // Writes at the current cursor, right after the name column, and always reserves 7 cells
        // even with no brand.
        if (m_brand != null) {
            if (m_enabled)
                m_textArea.SetTextColor (TextArea.k_defaultTextColor);
            else
                m_textArea.SetTextColor (TextArea.k_disabledTextColor);
            m_textArea.Write (m_brand.displayLevel.ToString ());
        }
        return startX + 7;
    }
    
    protected int AddRefineCost ( int startX ) 
    {
        int refineCost = 0;
        if ( m_brand == null )
            return startX + 13; 
        // Zero is drawn greyed even on an enabled row, matching the refine menu, which disables
        // rows whose cost is zero.
        refineCost  = m_brand.GetRefineBrandCost( Demon.player );
        if ( m_enabled ) {
            if ( refineCost > 0 )
                m_textArea.SetTextColor( TextArea.k_defaultTextColor );
            else
                m_textArea.SetTextColor( TextArea.k_disabledTextColor );
        } else
            m_textArea.SetTextColor( TextArea.k_disabledTextColor );
        m_textArea.MoveCursor( new IVector2( startX, 0 ) );
        m_textArea.Write( refineCost.ToString() + " C" );
        
        return startX + 13;
    }
    
    /// <summary>
    /// Always takes m_prefixSize cells plus one space; longer prefixes are cut, shorter ones
    /// padded.
    /// </summary>
    protected int AddPrefix (int startX)
    {
        if (m_enabled)
            m_textArea.SetTextColor (TextArea.k_defaultTextColor);
        else
            m_textArea.SetTextColor (TextArea.k_disabledTextColor);
        m_textArea.MoveCursor (new IVector2 (startX, 0));
        if (m_prefix.Length > m_prefixSize)
            m_textArea.Write (m_prefix.Substring (0, m_prefixSize) + ' ');
        else
            m_textArea.Write (m_prefix.PadRight (m_prefixSize) + ' ');
        return startX + 1 + m_prefixSize;
    }
    
    // Clears this listing's cache.
    public override void Clear ()
    {
        // The show flags and prefix are kept, so a cleared row redraws with the same layout.
        m_brand = null;
        m_brandIcon.Clear ();
        m_textArea.Clear ();
    }
    
    // Disables this listing.
    public override void Disable ()
    {
        // Only the flag changes; the row keeps its colours and mouse receiver until UpdateDisplay
        // runs again.
        m_enabled = false;
    }
    
    // Enables this listing.
    public override void Enable ()
    {
        m_enabled = true;
    }
    
    // Generates a full listing header.
    #region Listing Implementation
    public override string GenerateHeader ()
    {
        // Header widths must match the column advances: 4 for the icon, 22 for the name, 7 for the
        // level, 12 here versus 13 for the cost.
        string text = string.Empty;
        if (m_prefixSize > 0)
            text += m_prefixHeading.PadRight (m_prefixSize) + ' ';
        if (m_showItemIcon == true)
            text += "    ";
        if (m_showName == true)
            text += "Name                  ";
        if (m_showLevel == true)
            text += "Level  ";
        if (m_showRefineCost == true)
            text += "Refine Cost ";
        return text;
    }
    #endregion
    
    // Hides all of its components.
    public override void Hide ()
    {
        // The mouse receiver is disabled with the visuals so a hidden row takes no input; Show
        // re-enables it.
        m_brandIcon.Hide ();
        m_textArea.Hide ();
        m_mouseReceiver.Disable ();
    }
    
    protected override void _OnMouseOver (MouseReceiver receiver)
    {
        if (m_alternateMouseOver == null)
            m_tooltip.UpdateWithItem (m_brand, m_consideredCharacter);
        else
            m_alternateMouseOver (receiver);
    }
    
    protected override void _OnMouseClick (MouseReceiver receiver, Event clickEvent)
    {
        if (m_alternateMouseClick == null)
            base._OnMouseClick (receiver, clickEvent);
        else
            m_alternateMouseClick (receiver, clickEvent);
    }
    
    public void ReconfigureDisplay (int prefixSize, string prefixHeading, bool showItemIcon, bool showName, bool showLevel, bool showRefineCost)
    {
        m_showName = showName;
        m_showItemIcon = showItemIcon;
        m_prefixSize = prefixSize;
        m_prefixHeading = prefixHeading;
        m_showLevel = showLevel;
        m_showRefineCost = showRefineCost;
        // Unlike Assign, an equal-length prefix is left untouched here.
        if (m_prefix.Length > m_prefixSize)
            m_prefix = m_prefix.Substring (0, m_prefixSize);
        ResizeMouseReceiver ();
        // Redraws at once, so a brand should already be assigned or the empty columns are drawn.
        UpdateDisplay ();
    }

    public void SetParentRequest(SelectRequest parent)
    {
        // Only the first parent sticks; later calls just log.
        if (m_selectRequest == null)
            m_selectRequest = parent;
        else
            Debug.Log ("ModifierListing: Attempted to assign a select request parent unnecessarily!");
    }

    // Sets a delegate to be called when this listing recieves a mouse click input.
    public void SetMouseDelegates (AlternateMouseClickHandler clickHandler, AlternateMouseOverHandler mouseOverHandler)
    {
        m_alternateMouseClick = clickHandler;
        m_alternateMouseOver = mouseOverHandler;
    }
    
    // Shows all of its components.
    public override void Show ()
    {
        m_brandIcon.Show ();
        m_textArea.Show ();
        m_mouseReceiver.Enable ();
    }
    
    // Updates displayed data for this listing.
    public override void UpdateDisplay ()
    {
        // Columns only advance startX when shown, so hidden columns take no space.
        int startX = 0;
        if (m_prefixSize > 0)
            startX = AddPrefix (startX);
        if (m_showItemIcon == true)
            startX = AddBrandIcon (startX);
        else
            m_brandIcon.Hide ();
        if (m_showName == true)
            startX = AddName (startX);
        if (m_showLevel == true)
            startX = AddLevel (startX);
        if ( m_showRefineCost == true )
            startX = AddRefineCost ( startX );
    }
}
