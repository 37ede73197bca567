/*
 * Draws one selectable row for a relic into a text area as fixed-width columns: an optional
 * prefix, the relic's icon, its name and its listing description. Assign stores the relic and
 * prefix, and UpdateDisplay writes the enabled columns left to right, each Add method returning
 * the next start column. GenerateHeader builds headings from the same flags in the same order.
 * ReconfigureDisplay changes the layout at run time and redraws at once, and hovering the row
 * sends the relic to the scene's tooltip.
 */
using UnityEngine;

[AddComponentMenu("UI/Relic Listing")]
public class RelicListing : Listing
{
    [SerializeField]
    protected int m_prefixSize;
    [SerializeField]
    protected Icon m_relicIcon;
    
    [SerializeField]
    protected bool m_showName = true;
    [SerializeField]
    protected bool m_showRelicIcon = true;
    [SerializeField]
    protected bool m_showDescription = true;
    [SerializeField]
    protected string m_prefixHeading = string.Empty;

    protected Relic m_relic;
    protected string m_prefix = string.Empty;
    protected Tooltip m_tooltip;

    protected override void _Awake()
    {
        m_tooltip = FindObjectOfType(typeof(Tooltip)) as Tooltip;
    }

    public void Assign(Relic newRelic, string prefix = "")
    {
        // Passing the same relic and prefix again returns early. The check compares against the
        // stored prefix, which is already shortened, so a prefix longer than m_prefixSize never
        // matches and the assignment runs again.
        if (m_relic == newRelic
            && m_prefix == prefix)
            return;
        m_relic = newRelic;
        if (prefix.Length > m_prefixSize)
            m_prefix = prefix.Substring(0, m_prefixSize);
        else
            m_prefix = prefix;
        ResizeMouseReceiver();
    }
    
    protected int AddRelicIcon(int startX)
    {
        m_textArea.SetTextColor(TextArea.k_defaultTextColor);
        m_textArea.MoveCursor(new IVector2(startX, 0));
        m_textArea.Write("   ");
        Vector3 position = m_textArea.GetPositionOf(new IVector2(startX + 1, 0));
        position.x += m_textArea.GetPositionOf(new IVector2(startX + 2, 0)).x;
        position.x /= 2.0f;
        position.y += 0.25f;
        m_relicIcon.transform.position = position;
        // With no relic assigned, the icon copies the look of the basic pass ability instead.
        if (m_relic != null)
            m_relicIcon.CopyAppearance(m_relic.playerObject.gameObject);
        else
            m_relicIcon.CopyAppearance(CommonAbilitySet.Get(CommonAbilityId.BasicPass).gameObject);
        m_relicIcon.Show();
        return startX + 4;
    }
    
    protected int AddName(int startX)
    {
        if (m_enabled)
            m_textArea.SetTextColor(TextArea.k_defaultTextColor);
        else
            m_textArea.SetTextColor(TextArea.k_disabledTextColor);

        // The name takes 20 cells plus a space, so the next column starts 21 cells further on;
        // names over 20 characters are cut.
        string s = GrammarUtility.Capitalize(m_relic.name);
        if (s.Length > 20)
            s = s.Substring(0, 20);
        else
            s = s.PadRight(20);

        m_textArea.MoveCursor(new IVector2(startX, 0));
        m_textArea.Write(s + ' ');
        return startX + 21;
    }
    
    protected int AddDescription(int startX)
    {
        if (m_enabled)
            m_textArea.SetTextColor(TextArea.k_defaultTextColor);
        else
            m_textArea.SetTextColor(TextArea.k_disabledTextColor);

        string s = GrammarUtility.Capitalize(m_relic.listingDescription);
        // Descriptions take 40 cells plus a space; a 55-character description loses its last 15
        // characters.
        if (s.Length > 40)
            s = s.Substring(0, 40);
        else
            s = s.PadRight(40);

        m_textArea.MoveCursor(new IVector2(startX, 0));
        m_textArea.Write(s + ' ');
        return startX + 41;
    }
    
    protected int AddPrefix(int startX)
    {
        if (m_enabled)
            m_textArea.SetTextColor(TextArea.k_defaultTextColor);
        else
            m_textArea.SetTextColor(TextArea.k_disabledTextColor);

        m_textArea.MoveCursor(new IVector2(startX, 0));
        // Cut or padded to m_prefixSize cells and followed by a space, so the next column begins
        // at startX + m_prefixSize + 1.
        if (m_prefix.Length > m_prefixSize)
            m_textArea.Write(m_prefix.Substring(0, m_prefixSize) + ' ');
        else
            m_textArea.Write(m_prefix.PadRight(m_prefixSize) + ' ');
        return startX + 1 + m_prefixSize;
    }

    public override void Clear()
    {
        m_relic = null;
        m_relicIcon.Clear();
        m_textArea.Clear();
    }

    /// <summary>
    /// Only the flag changes; colors follow on the next UpdateDisplay, and the mouse receiver is
    /// left as it is.
    /// </summary>
    public override void Disable()
    {
        m_enabled = false;
    }

    public override void Enable()
    {
        m_enabled = true;
    }

    public override string GenerateHeader()
    {
        string header = string.Empty;
        if (m_prefixSize > 0)
            header += m_prefixHeading.PadRight(m_prefixSize) + ' ';

        if (m_showRelicIcon)
            header += "    ";
        if (m_showName)
            header += "Name                 ";
        if (m_showDescription)
            header += "Description                          ";

        return header;
    }

    public override void Hide()
    {
        m_relicIcon.Hide();
        m_textArea.Hide();
        m_mouseReceiver.Disable();
    }

    protected override void _OnMouseOver(MouseReceiver receiver)
    {
        m_tooltip.UpdateWithRelic(m_relic);
    }

    /// <summary>
    /// The prefix settings and the three visibility flags are stored; the row is then resized and redrawn straight
    /// away.
    /// </summary>
    public void ReconfigureDisplay(int prefixSize, string prefixHeading,
                                   bool showName, bool showRelicIcon,
                                   bool showDescription)
    {
        m_prefixSize = prefixSize;
        m_prefixHeading = prefixHeading;
        m_showName = showName;
        m_showRelicIcon = showRelicIcon;
        m_showDescription = showDescription;
        // Only a smaller size changes the stored prefix; with a larger one it is kept as is, and
        // AddPrefix pads it when drawing.
        if (m_prefix.Length > m_prefixSize)
            m_prefix = m_prefix.Substring(0, m_prefixSize);
        ResizeMouseReceiver();
        UpdateDisplay();
    }

    public override void Show()
    {
        m_relicIcon.Show();
        m_textArea.Show();
        m_mouseReceiver.Enable();
    }
    
    public override void UpdateDisplay()
    {
        int pos = 0;
        if (m_prefixSize > 0)
            pos = AddPrefix(pos);
        // A hidden icon column also hides the icon object, which is positioned apart from the
        // text.
        if (m_showRelicIcon)
            pos = AddRelicIcon(pos);
        else
            m_relicIcon.Hide();
        if (m_showName)
            pos = AddName(pos);
        if (m_showDescription)
            pos = AddDescription(pos);
    }
}
