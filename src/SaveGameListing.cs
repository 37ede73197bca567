/*
 * Draws one selectable row for a saved game into a text area: an optional prefix, then either a
 * "Start New Game" line for a summary that is not valid, or fixed-width columns for the character
 * icon, player level, name, location and cycle. Assign stores the summary and prefix and clears
 * the previous drawing. UpdateDisplay writes the enabled columns left to right, each Add method
 * returning the next start column, and GenerateHeader builds headings from the same flags in the
 * same order. Enable and Disable here also switch the mouse receiver, and Show turns it on only
 * for enabled rows.
 */
using UnityEngine;

[AddComponentMenu("UI/Save Game Listing")]
public class SaveGameListing : Listing
{
    [SerializeField]
    protected int m_prefixSize;
    [SerializeField]
    protected bool m_showPlayerIcon;
    [SerializeField]
    protected bool m_showPlayerLevel;
    [SerializeField]
    protected bool m_showPlayerName;
    [SerializeField]
    protected bool m_showLocation;
    [SerializeField]
    protected bool m_showCycle;
    [SerializeField]
    protected Icon m_characterIcon;
    [SerializeField]
    protected string m_prefixHeading = string.Empty;
    
    protected SaveGameSummary m_saveGameSummary;
    protected string m_prefix = string.Empty;
    
    public void Assign(SaveGameSummary saveGameSummary, string prefix = "")
    {
        if (m_saveGameSummary == saveGameSummary
            && m_prefix == prefix)
            return;
        m_saveGameSummary = saveGameSummary;
        // The icon and text of the previous summary are cleared here, since columns such as the
        // cycle write nothing for some summaries and so would not overwrite them.
        m_characterIcon.Clear();
        m_characterIcon.Hide();
        m_textArea.Clear();
        if (prefix.Length > m_prefixSize)
            m_prefix = prefix.Substring(0, m_prefixSize);
        else
            m_prefix = prefix;
        ResizeMouseReceiver();
    }
    
    protected int AddPlayerIcon(int startX)
    {
        // An empty relic name draws nothing but still advances four cells, so the columns after it
        // stay aligned.
        if (m_saveGameSummary.relicName == string.Empty)
            return startX + 4;
        if (m_enabled)
            m_textArea.SetTextColor(TextArea.k_defaultTextColor);
        else
            m_textArea.SetTextColor(TextArea.k_disabledTextColor);
        m_textArea.MoveCursor(new IVector2(startX, 0));
        m_textArea.Write("   ");
        Vector3 position = m_textArea.GetPositionOf(new IVector2(startX + 1, 0));
        position.x += m_textArea.GetPositionOf(new IVector2(startX + 2, 0)).x;
        position.x /= 2.0f;
        position.y += 0.25f;
        m_characterIcon.transform.position = position;
        // The relic is looked up by the stored name; if none is found, the basic pass ability's
        // look is used instead.
        Relic relic = CharacterCreation.GetRelicByName(m_saveGameSummary.relicName);
        if (relic != null)
            m_characterIcon.CopyAppearance(relic.playerObject.gameObject);
        else
            m_characterIcon.CopyAppearance(CommonAbilitySet.Get(CommonAbilityId.BasicPass).gameObject);
        m_characterIcon.Show();
        return startX + 4;
    }
    
    protected int AddCycle(int startX)
    {
        m_textArea.MoveCursor(new IVector2(startX, 0));
        // The cycle is shown only above 1: a cycle of 3 is written as "Cycle:3" within the 8
        // reserved cells, and a cycle of 1 leaves the column blank.
        if (m_saveGameSummary.winnerCycle > 1)
        {
            if (m_enabled)
                m_textArea.SetTextColor(TextArea.k_defaultTextColor);
            else
                m_textArea.SetTextColor(TextArea.k_disabledTextColor);
            m_textArea.Write("Cycle:" + m_saveGameSummary.winnerCycle.ToString());
        }
        return startX + 8;
    }
    
    protected int AddLocation(int startX)
    {
        m_textArea.MoveCursor(new IVector2(startX, 0));
        if (m_enabled)
            m_textArea.SetTextColor(TextArea.k_defaultTextColor);
        else
            m_textArea.SetTextColor(TextArea.k_disabledTextColor);
        string activeLevel = m_saveGameSummary.activeLevelDisplayName;
        // Location is cut or padded to 20 cells and written without a trailing space; returning
        // startX + 21 leaves the gap cell.
        if (activeLevel.Length > 20)
            activeLevel = activeLevel.Substring(0, 20);
        else
            activeLevel = activeLevel.PadRight(20);
        m_textArea.Write(activeLevel);
        return startX + 21;
    }
    
    protected int AddPlayerName(int startX)
    {
        m_textArea.MoveCursor(new IVector2(startX, 0));
        if (m_enabled)
            m_textArea.SetTextColor(TextArea.k_defaultTextColor);
        else
            m_textArea.SetTextColor(TextArea.k_disabledTextColor);
        string playerName = m_saveGameSummary.playerName;
        // Names take 12 cells, and returning startX + 13 leaves the gap cell.
        if (playerName.Length > 12)
            playerName = playerName.Substring(0, 12);
        else
            playerName = playerName.PadRight(12);
        m_textArea.Write(playerName);
        return startX + 13;
    }
    
    protected int AddPlayerLevel(int startX)
    {
        m_textArea.MoveCursor(new IVector2(startX, 0));
        if (m_enabled)
            m_textArea.SetTextColor(TextArea.k_defaultTextColor);
        else
            m_textArea.SetTextColor(TextArea.k_disabledTextColor);
        // The level is right-aligned in two cells and followed by a space, so level 7 is written
        // as " 7 ", matching the three-cell "Lv " heading.
        m_textArea.Write(m_saveGameSummary.playerLevel.ToString().PadLeft(2) + ' ');
        return startX + 3;
    }
    
    /// <summary>
    /// Here the prefix is passed in as an argument; UpdateDisplay hands it m_prefix.
    /// </summary>
    protected int AddPrefix(int startX, string prefix = "")
    {
        if (m_enabled)
            m_textArea.SetTextColor(TextArea.k_defaultTextColor);
        else
            m_textArea.SetTextColor(TextArea.k_disabledTextColor);
        m_textArea.MoveCursor(new IVector2(startX, 0));
        if (prefix.Length > m_prefixSize)
            m_textArea.Write(prefix.Substring(0, m_prefixSize) + ' ');
        else
            m_textArea.Write(prefix.PadRight(m_prefixSize) + ' ');
        return startX + 1 + m_prefixSize;
    }

    public override void Clear()
    {
        m_saveGameSummary = null;
        m_textArea.Clear();
    }

    public override void Disable()
    {
        // Disabling also stops mouse input on the row, while the text color changes on the next
        // UpdateDisplay.
        m_mouseReceiver.Disable();
        m_enabled = false;
    }

    public override void Enable()
    {
        m_mouseReceiver.Enable();
        m_enabled = true;
    }
    
    public override string GenerateHeader()
    {
        string header = string.Empty;
        if (m_prefixSize > 0)
            header += m_prefixHeading.PadRight(m_prefixSize) + ' ';
        if (m_showPlayerIcon)
            header += "    ";
        if (m_showPlayerLevel)
            header += "Lv ";
        if (m_showPlayerName)
            header += "Name         ";
        if (m_showLocation)
            header += "Location             ";
        // The cycle column gets a blank heading eight cells wide, the width AddCycle reserves.
        if (m_showCycle)
            header += "        ";
        return header;
    }

    public override void Hide()
    {
        m_textArea.Hide();
        m_characterIcon.Hide();
        m_mouseReceiver.Disable();
    }

    public override void Show()
    {
        m_textArea.Show();
        // As in AddPlayerIcon, the icon is shown only when a relic name is stored, and the mouse
        // receiver only for enabled rows.
        if (m_saveGameSummary.relicName != string.Empty)
            m_characterIcon.Show();
        if (m_enabled)
            m_mouseReceiver.Enable();
    }
    
    public override void UpdateDisplay()
    {
        int pos = 0;
        if (m_prefixSize > 0)
            pos = AddPrefix(pos, m_prefix);
        // A null summary falls through to the column branch; only a non-null summary that is not
        // valid gets the placeholder line, written after the prefix.
        if (m_saveGameSummary != null
            && !m_saveGameSummary.isValid)
        {
            m_textArea.MoveCursor(new IVector2(pos, 0));
            if (m_enabled)
                m_textArea.SetTextColor(TextArea.k_defaultTextColor);
            else
                m_textArea.SetTextColor(TextArea.k_disabledTextColor);
            m_textArea.Write("  - - - Start New Game - - -");
        }
        else
        {
            if (m_showPlayerIcon)
                pos = AddPlayerIcon(pos);
            if (m_showPlayerLevel)
                pos = AddPlayerLevel(pos);
            if (m_showPlayerName)
                pos = AddPlayerName(pos);
            if (m_showLocation)
                pos = AddLocation(pos);
            if (m_showCycle)
                pos = AddCycle(pos);
        }
    }
}
