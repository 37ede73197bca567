using System;
using UnityEngine;

/// <summary>
/// A Listing that provides information about and selects the Character that corresponds to this listing.
/// </summary>
[AddComponentMenu("UI/CodexDaemonium Listing")]
public class CodexDaemoniumListing : Listing {
    //INSPECTOR VARIABLES
    [SerializeField]  protected string m_prefixHeading = string.Empty;      //Heading for prefix.
    /// <summary>
    /// Width of the key column; prefixes longer than this are cut when drawn.
    /// </summary>
    [SerializeField]  protected int    m_prefixSize = 0;                     //Size of the name prefix in the listing-returns.
    [SerializeField]  protected bool   m_showLevel = true;                   //Should Lv be displayed.
    [SerializeField]  protected bool   m_showCharacterIcon = true;           //Should the character icon be displayed.
    [SerializeField]  protected bool   m_showName = true;                    //Should the name be displayed.
    [SerializeField]  protected bool   m_showCallCost = false;               //Should the call cost be displayed.
    
    //NON-SERIALIZED VARIABLES
    protected Character m_character;            //The character this listing is for.
    protected Icon      m_characterIcon;        //The Icon being displayed to the user as part of this listing.
    protected Tooltip   m_tooltip;              //The current tooltip.
    protected string    m_prefix = string.Empty;//The prefix for this listing's character.
    
    /// <summary>
    /// The character this CharacterListing is for.
    /// </summary>
    public Character character {
        get { return m_character;}
    }
    
    /// <summary>
    /// On object awakening.
    /// </summary>
    protected override void _Awake() {
        //Get the child icon.
        Icon[] icons = GetComponentsInChildren<Icon>();
        // Takes the first Icon among the children, so the prefab needs at least one Icon child.
        m_characterIcon = icons[0];
        
        //Get the tooltip object.
        m_tooltip = FindObjectOfType(typeof(Tooltip)) as Tooltip;
    }
    
    /// <summary>
    /// Assign the given character to this listing.
    /// </summary>
    /// <param name="character">The character to assign to this listing. null is acceptable.</param>
    /// <param name="prefix">The numerical prefix for this listing.</param>
    public void Assign(Character character, string prefix = "") {
        // Reassigning the same non-null character and prefix is skipped to avoid redrawing; a null
        // character always passes through and is cleared again.
        if (m_character == character && character != null && m_prefix == prefix) {
            return;
        }
        m_character = character;
        m_textArea.Clear();
        
        //Process and assign the given prefix for this listing.
        if (prefix.Length > m_prefixSize) {
            // Note Substring(m_prefixSize) keeps the tail past the column width, while AddPrefix
            // keeps the head; AddPrefix still cuts the result to the column when drawn.
            m_prefix = prefix.Substring(m_prefixSize);
        }else{
            m_prefix = prefix;
        }

        //Clear and hide the icon and disable this listing if we've been given a null character.
        if (character == null) {
            m_characterIcon.Clear();
            m_characterIcon.Hide();
            // Disable only redraws when the listing was enabled, so a null entry is redrawn as
            // disabled at most once here.
            Disable();
        }
        ResizeMouseReceiver();
    }
    
    /// <summary>
    /// Add the characters icon to this listing starting at the given x coordinate.
    /// </summary>
    /// <param name="startX">The starting x coordinate.</param>
    /// <param name="character">The character to grab information from.</param>
    /// <returns>The new x coordinate.</returns>
    protected int AddCharacterIcon(int startX, Character character) {
        //Return after moving past the correct number of coordinates if we've been given a null character.
        if (character == null) {
            // Null characters still advance by the icon's 4 columns so later columns stay aligned
            // across rows.
            return startX + 4;
        }
        
        //Adjust the text color.
        if (m_enabled) {
            m_textArea.SetTextColor(TextArea.k_defaultTextColor);
        }else{
            m_textArea.SetTextColor(TextArea.k_disabledTextColor);
        }

        //Reserve some space for the Icon to occupy.
        m_textArea.MoveCursor(new IVector2(startX, 0));
        // Three spaces reserve columns for the icon; the returned width of 4 adds one gap column.
        m_textArea.Write("   ");

        //Setup the character icon.
        Vector3 iconPosition = m_textArea.GetPositionOf(new IVector2(startX+1, 0));
        // Averaging the x of columns startX+1 and startX+2 centres the icon between them, then y
        // is nudged up by a quarter unit.
        iconPosition.x += m_textArea.GetPositionOf(new IVector2(startX+2, 0)).x;
        iconPosition.x /= 2.0f;
        iconPosition.y += 0.25f;
        m_characterIcon.transform.position = iconPosition;
        m_characterIcon.CopyAppearance(character.gameObject, false, true);
        m_characterIcon.Show();
        
        //Return the updated coordinates.
        return startX + 4;
    }
    
    /// <summary>
    /// Add the character's level to the listing in the format 'Lv xx ' starting at the given x coordinate.
    /// </summary>
    /// <param name="startX">The starting x coordinate.</param>
    /// <param name="character">The character to grab information from.</param>
    /// <returns>The new x coordinate.</returns>
    protected int AddLevel(int startX, Character character) {
        //Return after moving past the correct number of coordinates if we've been given a null character.
        if (character == null) {
            // Three columns: a two-wide right-padded level and a trailing space, e.g. level 7
            // writes " 7 ".
            return startX + 3;
        }
        
        Attributes attributes = character.GetComponent<Attributes>();
        if (attributes != null) {
            string characterLevel = attributes.displayLevel.ToString();
            
            //Adjust the text color.
            if (m_enabled) {
                m_textArea.SetTextColor(TextArea.k_defaultTextColor);
            }else{
                m_textArea.SetTextColor(TextArea.k_disabledTextColor);
            }

            //Write out the level of the character.
            m_textArea.MoveCursor(new IVector2(startX, 0));
            // Levels of three or more digits are not padded and overflow into the next column.
            m_textArea.Write(characterLevel.PadLeft(2) + ' ');
        }

        //Return the updated screen coordinates.
        return startX + 3;
    }
    
    /// <summary>
    /// Add the display name of the given character starting at the given x coordinate.
    /// </summary>
    /// <param name="startX">The starting x coordinate.</param>
    /// <param name="character">The character to grab the name from.</param>
    /// <returns>The new x coordinate.</returns>
    protected int AddName(int startX, Character character) {
        //Adjust the text color.
        if (m_enabled && character != null) {
            m_textArea.SetTextColor(TextArea.k_defaultTextColor);
        }else{
            m_textArea.SetTextColor(TextArea.k_disabledTextColor);
        }
        
        //Prepare the string to be drawn to the listing.
        string characterName = string.Empty;
        if(character != null) {
            characterName = GrammarUtility.Capitalize(character.messageName);
        }else{
            // The dash placeholder marks an unrecorded codex entry and is always drawn in the
            // disabled colour.
            characterName = " - - - - - -";
        }
        
        // The name is forced to exactly 37 characters so the following columns line up; with the
        // trailing space it takes 38.
        if (characterName.Length > 37) {
            characterName = characterName.Substring(0, 37);
        }else{
            characterName = characterName.PadRight(37);
        }

        //Write out the name of the character to the screen.
        m_textArea.MoveCursor(new IVector2(startX, 0));
        m_textArea.Write(characterName + ' ');
        return startX + 38;
    }
    
    /// <summary>
    /// Add the call cost of the given character starting at the given x coordinate.
    /// </summary>
    /// <param name="startX">The starting x coordinate.</param>
    /// <param name="character">The character to grab cost from.</param>
    /// <returns>The new x coordinate.</returns>
    protected int AddCallCost(int startX, Character character) {
        //Return with the correct number of screen real estate used if we've been given an null character.
        if (character == null) {
            // Null characters still take the full 15-column cost width so rows stay aligned.
            return startX + 15;
        }
        
        //Prepare the string to be drawn to the listing.
        int cost = 0;
        if(character.attributes != null) {
            cost = character.attributes.callCost;
        }
        
        //Adjust the text color.
        if (m_enabled) {
            if(cost > 0) {
                if(cost > Demon.player.currency) {
                    // Red marks a call the player cannot currently afford; a zero cost is shown
                    // greyed instead.
                    m_textArea.SetTextColor(new Color32(255, 0, 0, 255));
                }else{
                    m_textArea.SetTextColor(TextArea.k_defaultTextColor);
                }
            }else{
                m_textArea.SetTextColor(TextArea.k_disabledTextColor);
            }
        }else{
            m_textArea.SetTextColor(TextArea.k_disabledTextColor);
        }

        //Write out the call cost to the screen.
        m_textArea.MoveCursor(new IVector2(startX, 0));
        m_textArea.Write(cost.ToString() + " C");
        return startX + 15;
    }
    
    /// <summary>
    /// Writes out the prefix to this line.
    /// </summary>
    /// <param name="startX">The starting x coordinate.</param>
    /// <param name="prefix">The prefix to print out.</param>
    /// <returns>The new x coordinate.</returns>
    protected int AddPrefix(int startX, string prefix = "") {
        //Adjust the text color.
        if (m_enabled) {
            m_textArea.SetTextColor(TextArea.k_defaultTextColor);
        }else{
            m_textArea.SetTextColor(TextArea.k_disabledTextColor);
        }
        
        m_textArea.MoveCursor(new IVector2(startX, 0));

        //Prepare the string to be drawn to the listing.
        if (prefix.Length > m_prefixSize) {
            m_textArea.Write(prefix.Substring(0, m_prefixSize) + ' ');
        }else{
            m_textArea.Write(prefix.PadRight(m_prefixSize) + ' ');
        }
        // Takes the prefix width plus one space, e.g. a size of 3 advances by 4.
        return startX + 1 + m_prefixSize;
    }
    
    /// <summary>
    /// Clear the listing.
    /// </summary>
    public override void Clear() {
        //Clear the character.
        m_character = null;
        
        //Clear the icon.
        m_characterIcon.Clear();
        
        //Clear the text area
        m_textArea.Clear();
    }
    
    /// <summary>
    /// Disable the listing.
    /// </summary>
    public override void Disable() {
        if (m_enabled) {
            m_enabled = false;
            UpdateDisplay();
        }
    }
    
    /// <summary>
    /// Enable the listing.
    /// </summary>
    public override void Enable() {
        // A listing with no character can never be enabled, so a codex placeholder stays greyed
        // even after Enable.
        if (!m_enabled && m_character != null) {
            m_enabled = true;
            UpdateDisplay();
        }
    }
    
    /// <summary>
    /// Generate the header for this listing to use.
    /// </summary>
    /// <returns>The header for this listing to use.</returns>
    public override string GenerateHeader() {
        string header = string.Empty;
        
        //Write out the prefix heading.
        if (m_prefixSize > 0) {
            // Header widths mirror the column widths written by UpdateDisplay, so the two must
            // change together.
            header += m_prefixHeading.PadRight(m_prefixSize) + ' ';
        }
        
        //Write out the name and level.
        if (m_showCharacterIcon) { header += "    "; }
        if (m_showLevel) { header += "Lv "; }
        // "Name" padded to 38 characters matches AddName's 37 plus one space.
        if (m_showName) { header += "Name                                  "; }
        // "Call Cost" padded to 15 matches AddCallCost's reserved width.
        if (m_showCallCost) { header += "Call Cost      "; }
        
        return header;
    }
    
    /// <summary>
    /// Hide the listing.
    /// </summary>
    public override void Hide() {
        //Hide both the text area and icon.
        m_characterIcon.Hide();
        m_textArea.Hide();
        
        //Disable the mouse receiver.
        m_mouseReceiver.Disable();
    }
    
    /// <summary>
    /// Handle the mouse click occurring on this ability listing.
    /// </summary>
    /// <param name="receiver">The MouseReceiver that received the click.</param>
    /// <param name="clickEvent">The click that occurred.</param>
    public void OnAbilityMouseClick(MouseReceiver receiver, Event clickEvent) {
        //Passthrough to standard OnMouseClick function.
        OnMouseClick(receiver, clickEvent);
    }
    
    /// <summary>
    /// Handles the specified mouse click occurring on this listing.
    /// </summary>
    /// <param name="receiver">The MouseReceiver that received the click.</param>
    /// <param name="clickEvent">The occurring user input.</param>
    protected override void _OnMouseClick(MouseReceiver receiver, Event clickEvent) {
        // Right-click (button 1) opens a character sheet, but only if none is open, no more-prompt
        // is pending, and no other requester has claimed the click.
        if (m_character != null) {
            //Display the character via CharacterSheet, but only if one doesn't already exist.
            if(clickEvent.button == 1 && UnityEngine.Object.FindObjectOfType(typeof(CharacterSheet)) == null && MessageLog.HasActiveMorePrompt() == false) {
                //Only display the CharacterSheet if no higher priority request prefers the RightClick
                if(InputManager.TopClickRequester() != null) {
                    return;
                }
                
                //Instantiate the character sheet that stays open until the player tells it to close.
                InformativeCharacterSheet informativeCharacterSheet = ((GameObject)Instantiate(Resources.Load("Prefabs/UI/Components/InformativeCharacterSheet"))).GetComponent<InformativeCharacterSheet>();
                
                //Initialize the informative character sheet.
                informativeCharacterSheet.Initialize(m_character, null);
            }
        }
    }
    
    /// <summary>
    /// Reconfigure the display properties of this listing.
    /// </summary>
    /// <param name="prefixSize">Size of the name prefix.</param>
    /// <param name="prefixHeading">Heading for prefix.</param>
    /// <param name="showLevel">Should Level be drawn or not.</param>
    /// <param name="showCharacterIcon">Should the Character Icon be drawn or not.</param>
    /// <param name="showName">Should the Name be drawn or not.</param>
    /// <param name="showCallCost">Should the call cost be drawn or not.</param>
    public void ReconfigureDisplay(int prefixSize, string prefixHeading, bool showLevel, bool showCharacterIcon, bool showName, bool showCallCost) {
        //Configure the listing.
        m_prefixSize = prefixSize;
        m_prefixHeading = prefixHeading;
        m_showLevel = showLevel;
        m_showCharacterIcon = showCharacterIcon;
        m_showName = showName;
        m_showCallCost = showCallCost;
        
        //Adjust to prefix size if neccesary.
        if(m_prefix.Length > m_prefixSize) {
            // Keeps the tail past the new size, as Assign does; AddPrefix still cuts it to the
            // column when drawn.
            m_prefix = m_prefix.Substring(m_prefixSize);
        }
        
        //Resize to complete the process and refresh display.
        ResizeMouseReceiver();
        // The redraw follows the resize so the new column set is drawn onto the resized area.
        UpdateDisplay();
    }
    
    /// <summary>
    /// Regester this listing with the parent select request.
    /// </summary>
    /// <param name="request">The SelectRequest to regester with.</param>
    public override void RegisterWithSelectRequest(SelectRequest request) {
        m_selectRequest = request;
    }
    
    /// <summary>
    /// Show the listing.
    /// </summary>
    public override void Show() {
        //Only show the icons if there is a character registered.
        if (m_character != null) {
            m_characterIcon.Show();
        }
        m_textArea.Show();
        m_mouseReceiver.Enable();
    }

    /// <summary>
    /// Update the display of this listing.
    /// </summary>
    public override void UpdateDisplay() {
        //Update the display.
        int startX = 0;
        
        // Column order here sets each field's x position; GenerateHeader must list its headings in
        // the same order.
        if (m_prefixSize > 0) {
            startX = AddPrefix(startX, m_prefix);
        }
        
        if (m_showCharacterIcon) {
            startX = AddCharacterIcon(startX, m_character);
        }else{
            // The icon is a separate object, so it is hidden explicitly when its column is off
            // rather than left from an earlier draw.
            m_characterIcon.Hide();
        }
        if (m_showLevel) {
            startX = AddLevel(startX, m_character);
        }
        if (m_showName) {
            startX = AddName(startX, m_character);
        }
        if (m_showCallCost) {
            startX = AddCallCost(startX, m_character);
        }
    }
}
