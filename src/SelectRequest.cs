using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This class is used to create a prompt and solicit a response from
/// the user.  
/// 
/// It produces a list of listings, allows selection of one of them, and
/// generates a listingSelected value to indicate which one (or -1 for 
/// cancel) has been chosen.
/// 
/// The Listings must have already been initialized, 
/// so the only responsibility of a SelectRequest is the display and
/// selection of the options within the listings.
/// </summary>
public class SelectRequest : MonoBehaviour, IMainInputReceiver
{

    /// <summary>
    /// States that the SelectRequest can be in.
    /// </summary>
    protected enum SelectRequestState {None,Initial,Complete};
    
    /// <summary>
    /// This is what the Enter key will do.  If a key is supposed to
    /// cancel, it is generally better for it to do this rather than
    /// having one key do one thing and another key do the other thing.
    /// </summary>
    public enum EnterKeyFunction {Nothing,Cancel,RandomValid}
    /// <summary>
    /// How long the "highlighted" flag on a listing should be active
    /// for mouseover.
    /// </summary>
    protected const float k_mouseOverHighlightDuration = 0.05f;
    
    /// <summary>
    /// Height of a listing that has both icon and text.
    /// </summary>
    protected const float k_iconAndTextListingHeight = 1.0f;
    
    /// <summary>
    /// Height of a listing that has only text.
    /// </summary>
    protected const float k_textOnlyListingHeight = 0.5f;
    
    /// <summary>
    /// A background object to display when the SelectRequest is active.
    /// </summary>
    [SerializeField]
    protected GameObject m_background;
    
    /// <summary>
    /// The header textarea for this SelectRequest.
    /// </summary>
    [SerializeField]
    protected TextArea m_header;
    
    /// <summary>
    /// The footer textarea for this SelectRequest.
    /// </summary>
    [SerializeField]
    protected TextArea m_footer;
    
    /// <summary>
    /// The maximum number of rows to mix and match from the pool of
    /// listing objects. The idea is to have one SelectRequest prefab
    /// with a maximum number of listings that are created on load, and
    /// display a potentially smaller number of them when the SelectRequest
    /// is actually created in use.
    /// </summary>
    [SerializeField]
    protected int m_maximumRowDisplay = 14;
    
    
    /// <summary>
    /// What does the Enter key do with the SelectRequest?
    /// </summary>
    protected EnterKeyFunction m_enterKeyFunction;

    /// <summary>
    /// Listings that this SelectRequest is displaying.
    /// </summary>
    protected List<Listing> m_listings;
    
    /// <summary>
    /// Whether or not this object has been primed for retention and
    /// reuse instead of being destroyed at the end of a SelectRequest.
    /// </summary>
    protected bool m_primedForReuse = false;
    
    /// <summary>
    /// A top bumper listing to display when the listings are too
    /// big for the display.
    /// </summary>
    protected TextListing m_topBumperListing; 
    
    /// <summary>
    /// A bottom bumper listing to display when the listings are too
    /// big for the display.
    /// </summary>
    protected TextListing m_bottomBumperListing;
    
    /// <summary>
    /// What state is the SelectRequest in? Principally used to switch
    /// between the display mode for the request itself and listing 
    /// selection.
    /// </summary>
    protected SelectRequestState m_selectRequestState;
    
    /// <summary>
    /// Listing index of the top row we are displaying when the listings
    /// are more than we can show on one screen.
    /// </summary>
    protected int m_currentTopRow = 0;
    
    /// <summary>
    /// Position within the range of 52 globally indexed entries
    /// that are addressable by the keyboard.
    /// </summary>
    protected int m_keyboardInputAnchor = 0;
    
    /// <summary>
    /// Which mouse-over highlight target are we currently 
    /// highlighting? (This is so we can turn it off when we change
    /// targets).
    /// </summary>
    protected Listing m_mouseOverHighlightTarget;
    
    /// <summary>
    /// How long until we quit currently highlighting the mouseover target.
    /// </summary>
    protected float m_mouseOverHighlightTimer;

    /// <summary>
    /// The index of the listing the player selected.  Initialized to an
    /// invalid value.
    /// </summary>
    protected int m_listingSelected = -1;

    
    
    /// <summary>
    /// Important to query this object to see if it is active
    /// instead of using the gameObject.active status, since
    /// the object needs to hang around if it is primed for reuse.
    /// </summary>
    public bool inUse
    {
        get
        {
            if (m_selectRequestState == SelectRequestState.Initial)
                return true;
            else
                return false;
        }
    }


    /// <summary>
    /// Has this SelectRequest successfully resulted in the
    /// selection of one of its options?
    /// </summary>
    public bool complete
    {
        get
        {
            if (m_selectRequestState == SelectRequestState.Complete)
                return true;
            else
                return false;
        }
    }

    /// <summary>
    /// What is the height of each listing in the selectRequest?
    /// </summary>
    public virtual float listingHeight
    {
        get
        {
            return k_iconAndTextListingHeight;
        }
    }
    

    /// <summary>
    /// If the selectRequest is in the complete state, gets the selected
    /// listing index value.
    /// </summary>
    public int listingSelected
    {
        get
        {
            if(m_selectRequestState != SelectRequestState.Complete)
            {
                Debug.LogWarning("SelectRequestState.listingSelected: The SelectRequestViewer is not in the Complete state yet.");
                return -1;
            }
            return m_listingSelected;
        }
    }

    
    
    /// <summary>
    /// What is the maximum current row?
    /// </summary>
    protected int maximumCurrentRow
    {
        get
        {
            // The bumpers take two rows, so the last valid top row is Count minus the reduced
            // display. With 20 listings and 14 rows, 12 show, so the top row can go up to 8.
            if (overfilled)
                return m_listings.Count - maximumRowDisplay;
            else
                return 0;
        }
    }

    
    /// <summary>
    /// How many rows, actually, can we display, taking the bumpers
    /// into account if necessary?
    /// </summary>
    protected int maximumRowDisplay
    {
        get
        {
            if (overfilled)
                return m_maximumRowDisplay - 2;
            else
                return m_maximumRowDisplay;
        }
    }

    
    /// <summary>
    /// Is this too big for the maximum number of rows that can be displayed?
    /// </summary>
    protected bool overfilled
    {
        get
        {
            // The test is strictly greater than, so a list that exactly fills the rows gets no
            // bumpers. Other members assume the bumper listings exist whenever this is true.
            return (m_maximumRowDisplay < m_listings.Count);
        }
    }


    
    /// <summary>
    /// What happens when the Enter key is pressed?
    /// </summary>
    /// <param name="newFunction">The new behaviour of the Enter key.</param>
    public void SetEnterKeyFunction(EnterKeyFunction newFunction)
    {
        m_enterKeyFunction = newFunction;
    }


    /// <summary>
    /// Gets the correct character for the passed global record index.  
    /// The use case here converts from the InputManager range of 0-51 
    /// upper and lower case letters to the 'a'-'z' and 'A'-'Z' characters
    /// used in the listing.
    /// </summary>
    /// <param name="index">The global record index that we want converted.</param>
    /// <returns>The character that will show up before the listing that
    /// will be selected by the player in the range 'a'-'z' and 'A'-'Z'.</returns>
    protected char IndexToChar(int index)
    {
        // The modulo lets global indices past 51 reuse letters. Index 53 gives 'b' and index 78
        // gives 'A'. A negative index gives a negative offset and falls through to '#'.
        int offset = index % 52;
            
        if (offset >= 0 && offset <= 25)
        {
            return (char)('a' + offset );
        }
        else if(offset >= 26 && offset <= 51)
        {
            return (char)('A' + (offset - 26));
        }

        return '#';
    }


    /// <summary>
    /// Takes an input event key code in the range of 'a' - 'z' and produces
    /// an index within the proper range.
    /// </summary>
    /// <param name="inputEvent">The input event in question.</param>
    /// <returns>The listing record index that corresponds to this input 
    /// event in range of 0-51, or -1 if this is not a valid value.</returns>
   protected int InputToIndex(Event inputEvent)
    {
        
        int result = -1;

        // Only unshifted a–z key codes count, so Shift+letter gives the upper-case half (26–51) of
        // the same window. Letters past the listing count are ignored, e.g. 3 listings accept only
        // a, b and c, plus their shifted forms.
        if ((int)(inputEvent.keyCode) >= 'a' 
              && (int)(inputEvent.keyCode) < ('a' + m_listings.Count) 
              && (int)(inputEvent.keyCode) <= 'z')
        {
            if (inputEvent.shift == false)
                result = (int)(inputEvent.keyCode) - 'a';
            else
                result = 26 + (int)(inputEvent.keyCode) - 'a';

            // The raw 0–51 value is lifted by 52 until it reaches the anchor. With an anchor of
            // 60, 'a' (0) becomes 104 and 'i' (8) becomes 60, so keys address the 52-entry window
            // that starts at the anchor.
            while (result < m_keyboardInputAnchor)
                result += 52;
        }
        
        return result;
    }
    


    /// <summary>
    /// If the select request is primed for reuse, resets the display
    /// state so that it makes user input decisions.
    /// </summary>
    public void Reinitialize()
    {
        if(!m_primedForReuse)
        {
            Debug.LogError("SelectRequest.Reinitialize(): This request was not primed for reuse, but Reinitialize was called.");
            return;
        }
        
        RepositionListings();
        SetSelectRequestState(SelectRequestState.Initial);
    }
    

    /// <summary>
    /// Initializes the request.
    /// 
    /// Caller has already obtained a block of listings, now we need to
    /// position and render them, and get input to determine the player's
    /// request.
    /// </summary>
    /// <param name="listings">The listings obtained from the caller.</param>
    /// <param name="headerText">Optionally displayed text above the listings.</param>
    /// <param name="footerText">Optionally displayed text below the listings.</param>
    public void _Initialize(List<Listing> listings, string headerText, string footerText)
    {
        // If we were primed for reuse means we were initialized
        // before and recycled, OR, someone requested a SelectRequest
        // when one was already active.  I take a relatively dim view of both
        // approaches, so will release this one and continue with the
        // initialization fresh.
        if(m_primedForReuse)
        {
            Debug.LogError("SelectRequest._Initialize(): This request was primed for reuse, but Initialize was called.");
            Release();
        }

        m_listings = listings;
        
        m_primedForReuse = false;
        m_currentTopRow = 0;
        m_keyboardInputAnchor = 0;
        // Each new request starts with Enter doing nothing. Callers must call SetEnterKeyFunction
        // after _Initialize, not before.
        m_enterKeyFunction = EnterKeyFunction.Nothing;
        
        if(m_header != null)
        {
            m_header.transform.parent = this.transform;
            m_header.transform.localPosition = new Vector3(0,k_iconAndTextListingHeight,0);
            
            m_header.Clear();
            m_header.SetTextColor(TextArea.k_highlightTextColor);
            m_header.Write(headerText);
        }
        else if(headerText != string.Empty)
        {
            Debug.LogWarning("SelectRequest._Initialize: No header object found, but headerText was passed.");
        }
      

        
        if(m_footer != null)
        {
            m_footer.Clear();
            m_footer.Write(footerText);
        }
        else if(footerText != string.Empty)
        {
            Debug.LogWarning("SelectRequest._Initialize: No footer object found, but footerText was passed.");
        }
       
       // The bumpers are only requested when needed. Once created, they are kept across later
       // requests on this object.
       if(overfilled)
       {
           if(m_topBumperListing == null || m_bottomBumperListing == null)
           {
                m_topBumperListing = ListingManager.RequestTextListings(1)[0];
                m_bottomBumperListing = ListingManager.RequestTextListings(1)[0];
           }
       }

        foreach(Listing listing in m_listings)
        {
            listing.RegisterWithSelectRequest(this);
            listing.SetMouseReceiverHeight(this.listingHeight);
        }
       
        // Positions must be set before the state change, because entering Initial calls
        // UpdateDisplay on the visible rows.
        this.RepositionListings();

        SetSelectRequestState(SelectRequestState.Initial);
    }


    /// <summary>
    /// Given an adjustment in the row view (+1, -1, for example),
    /// moves the window to a new location, within the constraints of that
    /// window.  Note that the window cannot move outside of the list of
    /// listings - the window edges are pegged to the extremes of the list.
    /// </summary>
    /// <param name="adjustment">The number of rows to be added to the top
    /// row to create a new row (positive numbers are down on the list,
    /// negative numbers are up on the list).</param>
    protected void AdjustRowView(int adjustment)
    {
        // This is used to determine if we need to clear the mouseover
        // highlighted target when we adjust the rows.
        int currentTopRow = m_currentTopRow;
        
        // The test uses the configured row count, not the bumper-reduced one, so short lists stay
        // pinned at the top.
        if(m_listings.Count <= m_maximumRowDisplay)
        {
            m_currentTopRow = 0;
            return;
        }
        else
            m_currentTopRow += adjustment;
            
        if(m_currentTopRow < 0)
            m_currentTopRow = 0;
        
        if(m_currentTopRow > maximumCurrentRow)
            m_currentTopRow = maximumCurrentRow;

        // If the mouseOverHighlightTarget has gone off the display,
        // we need to turn its highlight off.
        if((m_mouseOverHighlightTarget != null) && (currentTopRow != m_currentTopRow))
           m_mouseOverHighlightTarget.MouseOverHighlight(false);
        
        RepositionListings();
    }

    /// <summary>
    /// Priming for reuse means that we want to put this SelectRequest back
    /// on hold to use another time.
    /// </summary>
    public void PrimeForReuse()
    {
        m_primedForReuse = true;
    }



    /// <summary>
    /// The main entry point for the SelectRequest's processing once
    /// it has been created.
    /// </summary>
    /// <returns>True on completion, false otherwise.</returns>
    public bool ProcessFrame()
    {
        switch(m_selectRequestState)
        {
            case SelectRequestState.None:
               // This should not be happening.
               return false;
               
            case SelectRequestState.Initial:
                // Process_Initial may switch the state to Complete. That change is reported as a
                // true return on this same frame.
                Process_Initial();
                
                // May be unnecessary to make this check.
                if(m_selectRequestState == SelectRequestState.Complete)
                    return true;
                else
                    return false;
               
            case SelectRequestState.Complete:
                Process_Complete();
                return false;
        }

        return false;
    }

    /// <summary>
    /// Gets input and decides whether to process it or not.
    /// </summary>
    protected bool Process_Initial()
    {
        Event inputEvent = InputManager.GetNextInputEvent(this);
        
        // If any previous window adjustment has changed the display,
        // this prods the display into making that change.
        UpdateDisplay();
        
        // This seems to be necessary...
        if(m_listingSelected >= 0)
        {
            SetSelectRequestState(SelectRequestState.Complete);
            InputManager.Flush();
            return true;
        }
        

        // Walks the input list until we get to the end or we find 
        // a valid input that we can handle.
        while(inputEvent != null)
        {
            int index = InputToIndex(inputEvent);
            if(index >= 0 && index < m_listings.Count)
            {
                // If we are looking at a list that is longer than the
                // global keyboard index of 52, we need to respond to
                // the keys that are pressed outside the anchor properly,
                // which means adjusting the view so that what the key
                // press asks for is visible before we can do anything with it.
                //
                // Of course, if the list is less than 52 entries (or even
                // just slightly longer), the anchor isn't changing so
                // the listings are always visible and selectable.
                if(m_listings.Count > 52)
                {
                    // Is this actually beyond the view?
                    if((index < m_currentTopRow) || (index >= m_currentTopRow + maximumRowDisplay))
                    {
                        // We'll move the window by half its size to
                        // try to put our chosen listing at least vaguely
                        // in the center.
                        int centerOffset = index - (maximumRowDisplay/2);
                        
                        AdjustRowView(centerOffset - m_currentTopRow);
                        
                        m_listings[index].Flash();
                        return false;
                    }
                }
                if (m_listings[index].IsEnabled())
                {
                    m_listingSelected = index;
                    SetSelectRequestState(SelectRequestState.Complete);
                    return true;
                }
            }
            else if (inputEvent.keyCode == KeyCode.Return)
            {
                if (m_enterKeyFunction == EnterKeyFunction.RandomValid)
                {
                    List<int> enabledList = new List<int>();
                    foreach (Listing listing in m_listings)
                    {
                        if (listing.IsEnabled())
                        {
                            enabledList.Add(m_listings.IndexOf(listing));
                        }
                    }

                    // If no listing is enabled, Enter does nothing. Unlike Cancel, this branch does
                    // not return, so the loop keeps reading events after completion.
                    if (enabledList.Count > 0)
                    {
                        m_listingSelected = enabledList[Random.Range(0, enabledList.Count)];
                        SetSelectRequestState(SelectRequestState.Complete);
                    }
                }

                if(m_enterKeyFunction == EnterKeyFunction.Cancel)
                {
                    m_listingSelected = -1;
                    SetSelectRequestState(SelectRequestState.Complete);
                    return true;
                }
            }
            else if(inputEvent.keyCode == KeyCode.Escape)
            {
                m_listingSelected = -1;
                SetSelectRequestState(SelectRequestState.Complete);
                return true;
            }
            else if (inputEvent.keyCode == KeyCode.UpArrow || 
                inputEvent.keyCode == KeyCode.Keypad8 ||
                (inputEvent.type == EventType.ScrollWheel && inputEvent.delta.y < 0))
            {
                AdjustRowView(-1);
            }
            else if (inputEvent.keyCode == KeyCode.PageUp || 
                inputEvent.keyCode == KeyCode.Keypad9)
            {
                // A page is a window minus one row of overlap. That is m_maximumRowDisplay - 3
                // when the bumpers take two rows.
                if(overfilled)
                    AdjustRowView(-1 * (m_maximumRowDisplay - 3));
                else
                    AdjustRowView(-1 * (m_maximumRowDisplay - 1));
            }
            else if (inputEvent.keyCode == KeyCode.DownArrow || 
                inputEvent.keyCode == KeyCode.Keypad2 ||
                (inputEvent.type == EventType.ScrollWheel && inputEvent.delta.y > 0))
            {
                AdjustRowView(1);
            }
            else if (inputEvent.keyCode == KeyCode.PageDown || 
                inputEvent.keyCode == KeyCode.Keypad3)
            {
                 if(overfilled)
                    AdjustRowView(m_maximumRowDisplay - 3);
                else
                    AdjustRowView(m_maximumRowDisplay - 1);
            }
            else if (inputEvent.keyCode == KeyCode.F1 || (inputEvent.keyCode == KeyCode.Slash && inputEvent.shift))
            {
                // This opens the help viewer and stops processing events for this frame. The
                // remaining events stay queued.
                GameObject helpDocument = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/UI/Components/DocumentViewer"));
                DocumentViewer viewer = helpDocument.GetComponent<DocumentViewer>();
                viewer.Initialize("TableOfContents");
                return false;
            }
            
            inputEvent = InputManager.GetNextInputEvent(this);
        }

        // True here only means the queue was drained. The state is still Initial.
        return true;
    }
     
    /// <summary>
    /// Processing for the Complete state.  This is not expected to be
    /// reached; it only logs that it was called.
    /// </summary>
    /// <returns>False always.</returns>
    protected bool Process_Complete()
    {
        Debug.Log("SelectRequest.Process_Complete: This should not actually be called.");
        return false;
    }
    
    
    /// <summary>
    /// Called when a listing is clicked on.
    /// </summary>
    /// <param name="listing">The listing that is being clicked on.</param>
    public void ProcessMouseClick(Listing listing)
    {
        if(m_selectRequestState != SelectRequestState.Initial)
            return;
        
        int index = m_listings.IndexOf(listing);
        
        // The click is recorded but the state is not changed here. Process_Initial completes it on
        // the next frame.
        if(index != -1 && m_listings[index].IsEnabled())
        {
            m_listingSelected = index;
            return;
        }
    }
     
    /// <summary>
    /// Called when the mouse moves over the selectRequest's listings.
    /// </summary>
    /// <param name="listing">The listing receiving the mouseover.</param>
    public void ProcessMouseOver(Listing listing)
    {
        if(m_selectRequestState != SelectRequestState.Initial)
            return;
        
        // Dim the existing mouseover highlight target, if there is one.
        if((m_mouseOverHighlightTarget != null) && (m_mouseOverHighlightTarget != listing))
            m_mouseOverHighlightTarget.MouseOverHighlight(false);
        
        // Adjust the highlight target pointer and brighten it, 
        // setting its timer to the current defined value.
        m_mouseOverHighlightTarget = listing;
        m_mouseOverHighlightTarget.MouseOverHighlight(true); 
        // UpdateDisplay counts this down each frame. The highlight lasts only while mouse-over
        // events keep arriving.
        m_mouseOverHighlightTimer = k_mouseOverHighlightDuration;
    }
    
    /// <summary>
    /// Releases the selectRequest to its pool. Or destroys it, if it
    /// wasn't prepped for reuse.
    /// </summary>
    public void Release()
    {
        // Release destroys every listing currently held and clears reuse. Afterwards m_listings
        // still refers to the destroyed objects until _Initialize replaces it.
        if(m_primedForReuse)
        {
            foreach(Listing listing in m_listings)
            {
                // Destroy the associated game object immediately.
                GameObject.DestroyImmediate(listing.gameObject);
            }
            Resources.UnloadUnusedAssets();
            m_primedForReuse = false;
        }
        else
        {
            Debug.LogError("SelectRequest.Release(): Release called on a request that was never primed for reuse.");
        }
    }
    
    
    /// <summary>
    /// Repositions listings based on the list chunk we're showing.
    /// </summary>
    protected void RepositionListings()
    {
        // We need to keep a list of what we're actually positioning
        // so that we can mark the rest of them to Hide.
        LinkedList<Listing> listedThings = new LinkedList<Listing>();
        
        int row = 0;
        
        if(overfilled)
        {
            m_topBumperListing.transform.parent = this.transform;
            m_topBumperListing.transform.localPosition = 
                         new Vector3(0,-1 * listingHeight * row,0);
                         
            if(m_currentTopRow == 0)
            {
                // At the top the bumper is inert, disabled-coloured text. Otherwise it shows how
                // many rows are hidden above.
                m_topBumperListing.Assign("- top -",TextArea.k_disabledTextColor,false);
            }
            else
            {
                m_topBumperListing.Assign(
                    '\u001E' + " " + m_currentTopRow + " more (press " + 
                    '\u0018' + " or PgUp) " + '\u001E',
                    TextArea.k_highlightTextColor,true);
            }
                    
            m_topBumperListing.Show();
            listedThings.AddLast(m_topBumperListing);
            row++;
        }
        
        int startsAtRow = m_currentTopRow;
        int endsAtRow = m_currentTopRow + maximumRowDisplay - 1;
        
        // A little weird to set the upper limit of a for loop, but...
        if(endsAtRow >= m_listings.Count)
            endsAtRow = m_listings.Count - 1;
         

        for(int i = startsAtRow; i <= endsAtRow; i++)
        {
            if(i >= m_listings.Count)
                break;
            
            Listing listing = m_listings[i];
            listing.transform.parent = this.transform;
            listing.transform.localPosition = 
                         new Vector3(0,-1 * listingHeight * row,0);
            listing.Show();
            listedThings.AddLast(listing);
            
            row++;
         }

        // Update the keyboard input anchor, if necessary.
        if(startsAtRow < m_keyboardInputAnchor)
            m_keyboardInputAnchor = startsAtRow;

        if(endsAtRow >= m_keyboardInputAnchor + 52)
            m_keyboardInputAnchor = endsAtRow - 51;

        if(overfilled)
        {
            m_bottomBumperListing.transform.parent = this.transform;
            m_bottomBumperListing.transform.localPosition = 
                         new Vector3(0,-1 * listingHeight * row,0);
            if(m_currentTopRow == maximumCurrentRow)
            {
                m_bottomBumperListing.Assign("- bottom -",TextArea.k_disabledTextColor,false);
            }
            else
            {
                m_bottomBumperListing.Assign(
                    '\u001F' + " " + (maximumCurrentRow - m_currentTopRow) + " more (press " + 
                    '\u0019' + " or PgDown) " + '\u001F',
                    TextArea.k_highlightTextColor,true);
            }
            m_bottomBumperListing.Show();
            listedThings.AddLast(m_bottomBumperListing);
            row++;
        }
        
        foreach(Listing listing in m_listings)
        {
            // Bumpers are not in m_listings, so this loop never hides them.
            if(!listedThings.Contains(listing))
                listing.Hide();
        }
        
        // The footer sits just below the last row used, including the bottom bumper.
        if(m_footer != null)
        {
            m_footer.transform.parent = this.transform;
            m_footer.transform.localPosition = 
                         new Vector3(0,-1 * listingHeight * row,0);
        }
    }
    
    
    /// <summary>
    /// Sets the current state of the SelectRequest, doing any housekeeping
    /// involved to accommodate that state.
    /// </summary>
    /// <param name="newState">The new state to take on.</param>
    protected void SetSelectRequestState(SelectRequestState newState)
    {
        m_selectRequestState = newState;
        
        switch(m_selectRequestState)
        {
            // Get Initial state - what we are at when the input 
            // request/response cycle is still ongoing.
            case SelectRequestState.Initial:
                if(m_header != null)
                    m_header.Show();
                if(m_footer != null)
                    m_footer.Show();
                UpdateDisplay();
                if(m_background != null)
                {
                    m_background.GetComponent<Renderer>().enabled = true;
                    foreach(Transform childTransform in m_background.transform)
                    {
                        if(childTransform.GetComponent<Renderer>() != null)
                            childTransform.GetComponent<Renderer>().enabled = true;
                    }
                }
                // The selection is reset on entering Initial, so a stale click from a reused
                // request cannot complete it at once.
                m_listingSelected = -1;
                InputManager.RegisterInputReceiver(this);
                break;
                
            // Get Complete state - after we have made a selection, either
            // to cancel or to execute a list element.  Hide everything
            // and possibly destroy the game object if we were not primed
            // for reuse.
            case SelectRequestState.Complete:
                InputManager.UnregisterInputReceiver(this);
                
                if(m_mouseOverHighlightTarget != null)
                {
                    m_mouseOverHighlightTimer = 0.0f;
                    m_mouseOverHighlightTarget.MouseOverHighlight(false);
                    m_mouseOverHighlightTarget = null;
                }
                
                foreach(Listing listing in m_listings)
                {           
                    // Without reuse, the listings are destroyed outright. With reuse, they are
                    // only hidden, so Reinitialize can show them again.
                    if(m_primedForReuse == false)
                        GameObject.DestroyImmediate(listing.gameObject);
                    else
                        listing.Hide();
                }

                if(m_topBumperListing != null)
                    m_topBumperListing.Hide();
                if(m_bottomBumperListing != null)
                    m_bottomBumperListing.Hide();

                if(m_header != null)
                    m_header.Hide();
                if(m_footer != null)
                    m_footer.Hide();

                if(m_background != null)
                {
                    m_background.GetComponent<Renderer>().enabled = false;
                    foreach(Transform childTransform in m_background.transform)
                    {
                        if(childTransform.GetComponent<Renderer>() != null)
                            childTransform.GetComponent<Renderer>().enabled = false;
                    }
                }
                            
                if(!m_primedForReuse)
                    Resources.UnloadUnusedAssets();

                break;
        }
    }
    
    /// <summary>
    /// Updates the display, makes sure the mouseHighlight fades,
    /// updates the UI components.
    /// </summary>
    public void UpdateDisplay()
    {
        if(overfilled)
        {
            m_topBumperListing.UpdateDisplay();
            m_bottomBumperListing.UpdateDisplay();
        }
        
        // Only the window of visible rows is refreshed. Rows outside it keep whatever they last
        // displayed.
        for(int j = 0; j < maximumRowDisplay; j++)
        {
            if(((m_currentTopRow + j) < m_listings.Count))
                m_listings[m_currentTopRow + j].UpdateDisplay();
        }
        
        if(m_background != null)
        {
            m_background.GetComponent<Renderer>().enabled = true;
            foreach(Transform childTransform in m_background.transform)
            {
                if(childTransform.GetComponent<Renderer>() != null)
                    childTransform.GetComponent<Renderer>().enabled = true;
            }
        }
        
        if(m_mouseOverHighlightTarget != null)
        {
            // The highlight fades once no new mouse-over has arrived within
            // k_mouseOverHighlightDuration.
            m_mouseOverHighlightTimer -= Time.deltaTime;
            if(m_mouseOverHighlightTimer <= 0.0f)
            {
                m_mouseOverHighlightTarget.MouseOverHighlight(false);
                m_mouseOverHighlightTarget = null;
            }
        }
    }
}
