using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A status display for a CardViewer that shows the top few
/// enchantments in the Entity's enchantment list.  This might be
/// made applicable to any Entity, but I'm focusing on CardViewers
/// for now.
/// </summary>
public class StatusDisplay : MonoBehaviour
{
    /// <summary>
    /// Alternate mouse click handling.
    /// </summary>
    public delegate void MouseClickHandler(MouseReceiver receiver, Event clickEvent);
    
    /// <summary>
    /// Alternate mouse over handling.
    /// </summary>
    public delegate void MouseOverHandler(MouseReceiver receiver);
    
    /// <summary>
    /// Alternate mouse click handling that overrides the default
    /// behavior (of showing the tooltip over the enchantment).
    /// It also isn't shown if you don't even have an enchantment
    /// there.  Make sure the delegate is hooked up to all of them!
    /// </summary>
    protected MouseClickHandler m_alternateMouseClick;

    /// <summary>
    /// Alternate mouse over handling that overrides the default
    /// behavior (of showing the tooltip over the enchantment).
    /// It also isn't shown if you don't even have an enchantment
    /// there.  Make sure the delegate is hooked up with all of the
    /// icons.
    /// </summary>
    protected MouseOverHandler m_alternateMouseOver;

    /// <summary>
    /// Which entity are we displaying enchantments for?
    /// </summary>
    protected Entity m_entity;

    /// <summary>
    /// A tool for explaining what the icons mean.
    /// </summary>    
    protected Tooltip m_tooltip;
    
    /// <summary>
    /// Icons to display.  When none are available these will be set
    /// blank.
    /// </summary>
    [SerializeField]
    protected List<Icon> m_icons = new List<Icon>(0);
    
   
    /// <summary>
    /// This is a record of which enchantments are currently being displayed,
    /// information that is needed by our receiver methods.
    /// </summary>
    protected List<EnchantmentData> m_displayedEnchantments = new List<EnchantmentData>();
   
    /// <summary>
    /// We need to keep track of how many we should actually show on each
    /// display.
    /// </summary>
    private int m_displayLimit = 8;
    
    /// <summary>
    /// Is this current visible?  That way, Update doesn't call Hide
    /// every frame when we have no target.
    /// </summary>
    protected bool m_isVisible = true;
    
    /// <summary>
    /// Our mouse receivers.
    /// </summary>
    protected List<MouseReceiver> m_mouseRecievers = new List<MouseReceiver>(10);



    /// <summary>
    /// Initialization.  Hide by default.
    /// </summary>
    protected void Awake()
    {
        // The tooltip is found once at Awake. OnMouseOver uses it without a null check.
        m_tooltip = (Object.FindObjectOfType(typeof(Tooltip)) as Tooltip);
        
        // Line the icons up in a row, at our desired spacing.
        int iconCounter = 0;
        foreach(Icon icon in m_icons)
        {
            // Icons sit one unit apart along x, in list order. That same index links each icon to
            // its receiver and to its displayed enchantment.
            icon.transform.localPosition = new Vector3(1 * iconCounter,0,0);
            iconCounter++;
        }
        
        foreach(Icon icon in m_icons)
        {
            MouseReceiver receiver = MouseReceiver.AddMouseReceiverTo(icon.gameObject);
            receiver.RegisterOnMouseClick(new MouseReceiver.MouseClick(OnMouseClick));
            receiver.RegisterOnMouseOver(new MouseReceiver.MouseOver(OnMouseOver));
            // Each receiver is nudged up 0.125 units relative to its icon.
            receiver.transform.localPosition += new Vector3(0,0.125f,0);
            m_mouseRecievers.Add(receiver);
        }        

        // Hide sets m_isVisible false, so the first Show does the work. UpdateDisplay shows
        // nothing while hidden.
        Hide();
    }
    
    
    /// <summary>
    /// Updates the StatusDisplay to represent the new thing it's
    /// following.
    /// </summary>
    /// <param name="entity">The entity being assigned, or null if this is
    /// being taken off of an entity.</param>
    public void Assign(Entity entity)
    {
        m_entity = entity;
        
        if(entity == null)
        {
            UpdateDisplay();
            Hide();
        }
    }

    /// <summary>
    /// Sets a limit for # of icons to display.
    /// </summary>
    /// <param name="newLimit">How many icons should be displayed?</param>
    public void SetDisplayLimit(int newLimit)
    {
        m_displayLimit = newLimit;
        
        // The limit is clamped to 1..icon count, so UpdateDisplay never indexes past m_icons. An
        // empty icon list still ends up with a limit of 1.
        if(m_displayLimit > m_icons.Count)
        {
            m_displayLimit = m_icons.Count;
            Debug.LogWarning("StatusDisplay.SetDisplayLimit(): Display limit of " + newLimit + " would exceed the available icon count of " + m_icons.Count + ".");
        }
        
        if(m_displayLimit < 1)
            m_displayLimit = 1;
        
        UpdateDisplay();
    }
    
    
    /// <summary>
    /// Hides the display.
    /// </summary>
    public void Hide()
    {
        foreach(Icon icon in m_icons)
        {
            icon.Hide();
        }
        
        foreach(MouseReceiver receiver in m_mouseRecievers)
        {
            receiver.Disable();
        }
        
        m_isVisible = false;
    }
    
    /// <summary>
    /// Shows the display.
    /// </summary>
    public void Show()
    {
        // Show only acts on a hidden display. Refreshing content while it is visible is left to
        // UpdateDisplay.
        if(m_isVisible)
            return;
        
        foreach(Icon icon in m_icons)
        {
            icon.Show();
        }
        
        foreach(MouseReceiver receiver in m_mouseRecievers)
        {
            receiver.Enable();
        }
        
        // The display counts as visible before UpdateDisplay runs, so it shows the enchantments.
        m_isVisible = true;
        
        UpdateDisplay();
    }
    
    /// <summary>
    /// Handles mouseover events.
    /// </summary>
    /// <param name="receiver">The receiver that is being moused over.</param>
    public void OnMouseOver(MouseReceiver receiver)
    {
        int whichIcon = m_mouseRecievers.IndexOf(receiver);
        
        // This should not occur...
        if(whichIcon == -1)
            return;
   
        // The receiver index doubles as an index into m_displayedEnchantments. This relies on
        // receivers beyond the displayed count being disabled.
        m_tooltip.UpdateWithEnchantmentType(
            m_displayedEnchantments[whichIcon].type, 
            m_icons[whichIcon], 
            m_displayedEnchantments[whichIcon].duration
        );
        
        // Process the extra behavior.
        if (m_alternateMouseOver != null)
            m_alternateMouseOver(receiver);
    }
    /// <summary> 
    /// Handles mouse click events.
    /// </summary>
    /// <param name="receiver">The receiver that is being moused over.</param>
    /// <param name="clickEvent">The click event associated with the mouseover.</param>
   public void OnMouseClick(MouseReceiver receiver, Event clickEvent)
   {
        if(m_alternateMouseClick != null)
        {
            m_alternateMouseClick(receiver, clickEvent);
        }
   }

    /// <summary>
    /// Sets the alternate mouse click and mouse over handlers.
    /// </summary>
    /// <param name="clickHandler">The alternate mouse click handler.</param>
    /// <param name="mouseOverHandler">The alternate mouse over handler.</param>
    public void SetMouseDelegates(MouseClickHandler clickHandler, MouseOverHandler mouseOverHandler)
    {
        m_alternateMouseClick = clickHandler;
        m_alternateMouseOver = mouseOverHandler;
    }
   
    /// <summary>
    /// Updates the status display, adjusting which icons are shown,
    /// which mouse receivers are enabled, etc. The same as refreshing.
    /// </summary>
    public void UpdateDisplay()
    {
        m_displayedEnchantments = new List<EnchantmentData>(8);
        
        // When there is no entity, no enchantable, or the display is hidden, the list stays empty
        // and every icon is blanked.
        if(m_entity != null && m_entity.enchantable != null && m_isVisible)
        {
            EnchantmentType startsAt = m_entity.enchantable.GetStatusDisplayEnchantment(m_displayLimit);
            m_displayedEnchantments = m_entity.enchantable.GetEnchantmentsStartingWith(startsAt,m_displayLimit);
        }

        int counter = 0;
        foreach(EnchantmentData displayedEnchantment in m_displayedEnchantments)
        {
            // The enchantment type's integer value indexes Enchantable.k_statusDisplayAtlasCoords.
            // The returned list must not be longer than m_icons.
            m_icons[counter].SetAtlasTile(Enchantable.k_statusDisplayAtlasCoords[(int)displayedEnchantment.type]);
            m_icons[counter].SetTint(new Color32(255,255,255,255));
            m_icons[counter].Show();
            m_mouseRecievers[counter].Enable();
            counter++;
        }
        
        // The leftover icons are tinted fully transparent, hidden, and have their receivers
        // disabled.
        for(; counter < m_icons.Count; counter++)
        {
            m_icons[counter].SetTint(new Color32(0,0,0,0));
            m_icons[counter].Hide();
            m_mouseRecievers[counter].Disable();
        }
    }

}
