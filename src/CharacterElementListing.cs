using UnityEngine;

[AddComponentMenu("UI/Character Element Listing")]
public class CharacterElementListing : Listing 
{
    [SerializeField]
    protected string m_prefixHeading = string.Empty; // The heading text for the prefix column value.
    [SerializeField]
    protected int m_prefixSize = 0; // The length of the prefix to print prior to the name column.
    [SerializeField]
    protected bool m_showName = true;
    [SerializeField]
    protected bool m_showFirstAbility = true; // Demon's first gained ability (if any)
    [SerializeField]
    protected bool m_showSecondAbility = true; // Demon's second gained ability (if any)
    protected string m_prefix = string.Empty;
    protected AbilityListing m_firstAbilityListing = null; // The listing for the first ability, whatever that is
    protected AbilityListing m_secondAbilityListing = null; // The listing for the second ability, whatever that is
    protected CharacterElement m_element = null; // This listing's element in question.  May be null.
    protected Tooltip m_tooltip = null; // The game's tooltip.
    protected override void _Awake ()
    {
        m_tooltip = FindObjectOfType (typeof(Tooltip)) as Tooltip;
    }

    // Assigns a character element as the displayed value
    public void Assign (CharacterElement element, string prefix = "")
    {
        m_element = element;
        if (prefix.Length > m_prefixSize)
            m_prefix = prefix.Substring (m_prefixSize);
        else
            m_prefix = prefix;
        ResizeMouseReceiver ();
    }
    
    // Adds the element name column to the listing.
    protected int AddName (int startX)
    {
        // Requires an assigned element; a null one fails here.
        string name = GrammarUtility.Capitalize (m_element.displayName);
        if (name.Length > 12)
            name = name.Substring (0, 12);
        else
            name = name.PadRight (12);
        if (m_enabled)
            m_textArea.SetTextColor (TextArea.k_defaultTextColor);
        else
            m_textArea.SetTextColor (TextArea.k_disabledTextColor);
        m_textArea.MoveCursor (new IVector2 (startX, 0));
        m_textArea.Write (name + ' ');
        // Name is 12 cells plus a space, but the column advances 17, leaving 4 blank cells.
        return startX + 12 + 5;
    }

    // Adds the prefix column to the listing.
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

    // the first ability column (if there is one)
    protected int AddFirstAbility (int startX)
    {
        // The child ability listing is fetched and wired only once; later calls reassign the
        // current element's first ability and redraw it.
        if (m_firstAbilityListing == null) {
            m_firstAbilityListing = ListingManager.RequestAbilityListings (1)[0];
            m_firstAbilityListing.transform.parent = this.transform;
            m_firstAbilityListing.transform.position = m_textArea.GetPositionOf (new IVector2 (startX, 0));
            // Pulled slightly nearer the camera on z so it draws in front of this row's text.
            m_firstAbilityListing.transform.position = new Vector3( m_firstAbilityListing.transform.position.x, m_firstAbilityListing.transform.position.y, m_firstAbilityListing.transform.position.z - 0.1f );
            m_firstAbilityListing.ReconfigureDisplay(0, string.Empty, true, true, false, false);
            m_firstAbilityListing.SetMouseDelegates (OnAbilityMouseClick, OnFirstAbilityMouseOver);
            if ( m_enabled == true )
                m_firstAbilityListing.Enable();
            else
                m_firstAbilityListing.Disable();
            m_firstAbilityListing.Show();
            // Grouping makes a click on the ability count as a click on this row.
            MouseReceiver.GroupTogether( m_mouseReceiver, m_firstAbilityListing.mouseReceiver ); //Assure clicking on the ability is equivalent to clicking on this listing
        }
        if (m_element != null)
            m_firstAbilityListing.Assign (null, m_element.firstAbility, string.Empty );
        m_firstAbilityListing.UpdateDisplay();
        
        // Ability columns advance 22 cells, matching the 22-character header entry.
        return startX + 17 + 5;
    }
    
    // the second ability column (if there is one)
    protected int AddSecondAbility (int startX)
    {
        if ( m_secondAbilityListing == null ) {
            m_secondAbilityListing = ListingManager.RequestAbilityListings (1)[0];
            m_secondAbilityListing.transform.parent = this.transform;
            m_secondAbilityListing.transform.position = m_textArea.GetPositionOf (new IVector2 (startX, 0));
            m_secondAbilityListing.transform.position = new Vector3( m_secondAbilityListing.transform.position.x, m_secondAbilityListing.transform.position.y, m_secondAbilityListing.transform.position.z - 0.1f );
            m_secondAbilityListing.ReconfigureDisplay(0, string.Empty, true, true, false, false);
            m_secondAbilityListing.SetMouseDelegates (OnAbilityMouseClick, OnSecondAbilityMouseOver);
            if ( m_enabled == true )
                m_secondAbilityListing.Enable();
            else
                m_secondAbilityListing.Disable();
            m_secondAbilityListing.Show();
            MouseReceiver.GroupTogether( m_mouseReceiver, m_secondAbilityListing.mouseReceiver ); //Assure clicking on the ability is equivalent to clicking on this listing
        }
        if (m_element != null)
            m_secondAbilityListing.Assign (null, m_element.secondAbility, string.Empty );
        m_secondAbilityListing.UpdateDisplay();
        return startX + 17 + 5;
    }

    // Clears this listing's cache.
    public override void Clear ()
    {
        // Child ability listings are kept, not released, and still hold the old element's
        // abilities.
        m_element = null;
        m_textArea.Clear ();
    }
    
    // Disables this listing.
    public override void Disable ()
    {
        // The guard keeps repeated calls from redrawing; children and mouse receiver follow this
        // row's state.
        if (m_enabled == true) {
            if ( m_firstAbilityListing != null )
                m_firstAbilityListing.Disable();
            if ( m_secondAbilityListing != null )
                m_secondAbilityListing.Disable();
            m_mouseReceiver.Disable ();
            m_enabled = false;
            UpdateDisplay ();
        }
    }
    
    // Enables this listing.
    public override void Enable ()
    {
        if (m_enabled == false) {
            if ( m_firstAbilityListing != null )
                m_firstAbilityListing.Enable();
            if ( m_secondAbilityListing != null )
                m_secondAbilityListing.Enable();
            m_mouseReceiver.Enable ();
            m_enabled = true;
            UpdateDisplay ();
        }
    }
    #region Listing Implementation
    // Generates a full listing header.
    public override string GenerateHeader ()
    {
        string text = string.Empty;
        if (m_prefixSize > 0)
            text += m_prefixHeading.PadRight (m_prefixSize) + ' ';
        if (m_showName == true)
            text += "Name             ";
        if ( m_showFirstAbility == true ) {
            text += "Gained Ability        ";
        }
        if ( m_showSecondAbility == true ) {
            text += "Gained Ability        ";
        }
        return text;
    }
    #endregion
    
    // Hides all of its components.
    public override void Hide ()
    {
        if (m_firstAbilityListing != null)
            m_firstAbilityListing.Hide ();
        if (m_secondAbilityListing != null)
            m_secondAbilityListing.Hide ();
        m_textArea.Hide ();
    }

    // Passes an ability listing's mouse click on to this listing.
    public void OnAbilityMouseClick (MouseReceiver receiver, Event clickEvent)
    {
        OnMouseClick (receiver, clickEvent);
    }

    // Passes First Ability mouse event to this request's parent select request & tooltip
    public void OnFirstAbilityMouseOver (MouseReceiver receiver)
    {
        // Tooltip shows the ability, then the parent menu is told this row is hovered.
        m_tooltip.UpdateWithAbility (null, m_firstAbilityListing.ability);
        if (m_selectRequest != null)
            m_selectRequest.ProcessMouseOver (this);
    }
    
    // Passes Second Ability mouse event to this request's parent select request & tooltip
    public void OnSecondAbilityMouseOver (MouseReceiver receiver)
    {
        m_tooltip.UpdateWithAbility (null, m_secondAbilityListing.ability);
        if (m_selectRequest != null)
            m_selectRequest.ProcessMouseOver (this);
    }
    
    // Changes what data and configuration this listing displays
    public void ReconfigureDisplay (int prefixSize, string prefixHeading, bool showName, bool showFirstAbility, bool showSecondAbility)
    {
        m_prefixSize = prefixSize;
        m_prefixHeading = prefixHeading;
        m_showName = showName;
        m_showFirstAbility = showFirstAbility;
        m_showSecondAbility = showSecondAbility;
        // Unlike Assign, an equal-length prefix is left untouched here.
        if (m_prefix.Length > m_prefixSize)
            m_prefix = m_prefix.Substring (m_prefixSize);
        ResizeMouseReceiver ();
        UpdateDisplay ();
    }
    
    // Shows all of its components.
    public override void Show ()
    {
        if (m_firstAbilityListing != null)
            m_firstAbilityListing.Show ();
        if (m_secondAbilityListing != null)
            m_secondAbilityListing.Show ();
        m_textArea.Show ();
    }
    
    // Updates displayed data for this listing.
    public override void UpdateDisplay ()
    {
        int startX = 0;
        if (m_prefixSize > 0)
            startX = AddPrefix (startX);
        if (m_showName == true)
            startX = AddName (startX);
        if (m_showFirstAbility == true)
            startX = AddFirstAbility (startX);
        if ( m_showSecondAbility == true )
            startX = AddSecondAbility ( startX );
    }
}
