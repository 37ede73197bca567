/*
 * Draws one selectable row for a portal into a text area as fixed-width columns: an optional
 * prefix, a portal icon, the destination name and the walking distance from the player. Assign
 * stores the portal and prefix, and UpdateDisplay then writes the enabled columns left to right.
 * Each Add method starts at the column it is given and returns the column where the next one
 * starts. GenerateHeader builds heading text from the same flags in the same order. m_enabled only
 * picks the text color, and hovering the row sends the portal to the scene's tooltip.
 */
using UnityEngine;

[AddComponentMenu("UI/Portal Listing")]
public class PortalListing : Listing
{
    [SerializeField] protected string m_prefixHeading = string.Empty;
    /// <summary>
    /// Width in character cells of the prefix column, not counting the space after it; zero leaves
    /// the prefix column out of both the row and the header.
    /// </summary>
    [SerializeField] protected int m_prefixSize;
    
    [SerializeField] protected bool m_showDestination = true;
    [SerializeField] protected bool m_showDistance = true;
    [SerializeField] protected bool m_showPortalIcon = true;

    protected string m_prefix = string.Empty;
    protected Portal m_portal;
    protected Icon m_portalIcon;
    protected Tooltip m_tooltip;

    public void Assign(Portal portal, string prefix = "")
    {
        m_portal = portal;
        // When the prefix is longer than m_prefixSize, only its leading m_prefixSize characters
        // are kept.
        if (prefix.Length > m_prefixSize)
            m_prefix = prefix.Substring(0, m_prefixSize);
        else
            m_prefix = prefix;
        // The row is not redrawn here; UpdateDisplay has to be called to show the new portal.
        ResizeMouseReceiver();
    }

    protected override void _Awake()
    {
        // The icon is found among this object's children, while the tooltip is the first one found
        // anywhere in the scene.
        m_portalIcon = GetComponentInChildren<Icon>();
        m_tooltip = FindObjectOfType(typeof(Tooltip)) as Tooltip;
    }

    protected int AddDestination(int startX)
    {
        if (m_enabled)
            m_textArea.SetTextColor(TextArea.k_defaultTextColor);
        else
            m_textArea.SetTextColor(TextArea.k_disabledTextColor);
        string display = GrammarUtility.Capitalize(m_portal.destinationDisplayName);
        // The name is cut or padded to exactly 16 cells and followed by a space, so the column is
        // 17 wide: a capitalized "Crypt" becomes "Crypt" plus twelve spaces.
        if (display.Length > 16)
            display = display.Substring(0, 16);
        else
            display = display.PadRight(16);
        m_textArea.MoveCursor(new IVector2(startX, 0));
        m_textArea.Write(display + ' ');
        return startX + 17;
    }
    
    protected int AddDistance(int startX)
    {
        if (m_enabled)
            m_textArea.SetTextColor(TextArea.k_defaultTextColor);
        else
            m_textArea.SetTextColor(TextArea.k_disabledTextColor);
        // Distance is measured by walking from the player's position to the portal's position and
        // written unpadded, with 8 cells reserved for it.
        int distance = GridUtility.GetWalkDistanceTo(Demon.player.position, m_portal.position);
        m_textArea.MoveCursor(new IVector2(startX, 0));
        m_textArea.Write(distance.ToString());
        return startX + 8;
    }
    
    protected int AddPortalIcon(int startX)
    {
        m_textArea.SetTextColor(TextArea.k_defaultTextColor);
        m_textArea.MoveCursor(new IVector2(startX, 0));
        // Three blank cells reserve room for the icon, which is centred between cells startX+1 and
        // startX+2 and raised by a quarter unit; with startX 3 it sits between cells 4 and 5 and
        // the next column starts at 7.
        m_textArea.Write("   ");
        Vector3 position = m_textArea.GetPositionOf(new IVector2(startX + 1, 0));
        position.x += m_textArea.GetPositionOf(new IVector2(startX + 2, 0)).x;
        position.x /= 2.0f;
        position.y += 0.25f;
        m_portalIcon.transform.position = position;
        m_portalIcon.CopyAppearance(m_portal.gameObject);
        m_portalIcon.Show();
        return startX + 4;
    }
    
    protected int AddPrefix(int startX)
    {
        if (m_enabled)
            m_textArea.SetTextColor(TextArea.k_defaultTextColor);
        else
            m_textArea.SetTextColor(TextArea.k_disabledTextColor);
        m_textArea.MoveCursor(new IVector2(startX, 0));
        // With m_prefixSize 2, the prefix "a)" is written as "a) " and the next column starts at
        // startX + 3.
        if (m_prefix.Length > m_prefixSize)
            m_textArea.Write(m_prefix.Substring(0, m_prefixSize) + ' ');
        else
            m_textArea.Write(m_prefix.PadRight(m_prefixSize) + ' ');
        return startX + 1 + m_prefixSize;
    }

    public override void Clear()
    {
        m_portal = null;
        m_portalIcon.Clear();
        m_textArea.Clear();
    }

    /// <summary>
    /// Only the flag changes; the new text color shows after the next UpdateDisplay.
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
        if (m_showPortalIcon)
            header += "    ";
        if (m_showDestination)
            header += "Destination      ";
        if (m_showDistance)
            header += "Distance ";
        return header;
    }

    public override void Hide()
    {
        m_portalIcon.Hide();
        m_textArea.Hide();
        m_mouseReceiver.Disable();
    }

    protected override void _OnMouseOver(MouseReceiver receiver)
    {
        m_tooltip.UpdateWithPortal(m_portal);
    }

    public override void Show()
    {
        m_portalIcon.Show();
        m_textArea.Show();
        m_mouseReceiver.Enable();
    }
    
    public override void UpdateDisplay()
    {
        int pos = 0;
        if (m_prefixSize > 0)
            pos = AddPrefix(pos);
        // Turning the icon column off hides the icon object, so one placed by an earlier draw does
        // not stay on screen.
        if (m_showPortalIcon)
            pos = AddPortalIcon(pos);
        else
            m_portalIcon.Hide();
        if (m_showDestination)
            pos = AddDestination(pos);
        if (m_showDistance)
            pos = AddDistance(pos);
    }
}
