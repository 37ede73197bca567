/*
 * Draws one selectable row holding a response string into a text area: an optional prefix column
 * followed by the capitalized response in a 44-cell column. Assign stores the string and prefix,
 * and UpdateDisplay writes the columns left to right, each Add method returning the next start
 * column. ReconfigureDisplay changes the layout and redraws straight away. Unlike the relic and
 * portal listings, there is no icon and no tooltip.
 */
using UnityEngine;

[AddComponentMenu("UI/Response Listing")]
public class ResponseListing : Listing
{
    [SerializeField]
    protected int m_prefixSize;
    [SerializeField]
    protected bool m_showDescription = true;
    [SerializeField]
    protected string m_prefixHeading = string.Empty;
    
    protected string m_responseString;
    protected string m_prefix = string.Empty;

    public void Assign(string responseString, string prefix = "")
    {
        // A repeated string and prefix return early. A prefix longer than m_prefixSize is stored
        // shortened, so it never equals the stored one and gets past this check.
        if (m_responseString == responseString
            && m_prefix == prefix)
            return;
        m_responseString = responseString;
        if (prefix.Length > m_prefixSize)
            m_prefix = prefix.Substring(0, m_prefixSize);
        else
            m_prefix = prefix;
        ResizeMouseReceiver();
    }
    
    protected int AddDescription(int startX)
    {
        if (m_enabled)
            m_textArea.SetTextColor(TextArea.k_defaultTextColor);
        else
            m_textArea.SetTextColor(TextArea.k_disabledTextColor);

        string s = GrammarUtility.Capitalize(m_responseString);
        // The response is cut or padded to 44 cells plus a space, so the column ends 45 cells
        // after startX.
        if (s.Length > 44)
            s = s.Substring(0, 44);
        else
            s = s.PadRight(44);

        m_textArea.MoveCursor(new IVector2(startX, 0));
        m_textArea.Write(s + ' ');
        return startX + 45;
    }
    
    protected int AddPrefix(int startX)
    {
        if (m_enabled)
            m_textArea.SetTextColor(TextArea.k_defaultTextColor);
        else
            m_textArea.SetTextColor(TextArea.k_disabledTextColor);

        m_textArea.MoveCursor(new IVector2(startX, 0));
        // With m_prefixSize 2, a prefix "b)" is written as "b) " and the next column starts at
        // startX + 3.
        if (m_prefix.Length > m_prefixSize)
            m_textArea.Write(m_prefix.Substring(0, m_prefixSize) + ' ');
        else
            m_textArea.Write(m_prefix.PadRight(m_prefixSize) + ' ');
        return startX + 1 + m_prefixSize;
    }

    public override void Clear()
    {
        m_responseString = string.Empty;
        m_textArea.Clear();
    }

    public override void Disable()
    {
        // Only the flag changes; the text color follows on the next UpdateDisplay.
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

        if (m_showDescription)
            header += "Description                                  ";

        return header;
    }

    public override void Hide()
    {
        m_textArea.Hide();
        m_mouseReceiver.Disable();
    }

    /// <summary>
    /// The prefix settings and showDescription are stored; the row is resized and drawn again at once.
    /// </summary>
    public void ReconfigureDisplay(int prefixSize, string prefixHeading,
                                   bool showDescription)
    {
        m_showDescription = showDescription;
        m_prefixSize = prefixSize;
        m_prefixHeading = prefixHeading;
        // A smaller size cuts the stored prefix to fit; with a larger one it is kept, and
        // AddPrefix pads it when drawing.
        if (m_prefix.Length > m_prefixSize)
            m_prefix = m_prefix.Substring(0, m_prefixSize);
        ResizeMouseReceiver();
        UpdateDisplay();
    }

    public override void Show()
    {
        m_textArea.Show();
        m_mouseReceiver.Enable();
    }

    public override void UpdateDisplay()
    {
        int pos = 0;
        if (m_prefixSize > 0)
            pos = AddPrefix(pos);
        if (m_showDescription)
            pos = AddDescription(pos);
    }
}
