/// <summary>
/// Logs one line of text with a colour. forceNextFrame reports the same flag that is passed to the
/// log as the more-prompt switch.
/// </summary>
public class MessageResult : Result
{
    protected string m_text = string.Empty;
    protected MessageColor m_color = MessageColor.Normal;
    protected bool m_forceMorePrompt = false;

    public MessageResult(string text, MessageColor color, bool forceMorePrompt = false)
    {
        m_text = text;
        m_color = color;
        m_forceMorePrompt = forceMorePrompt;
    }

    public override bool forceNextFrame
    {
        get { return m_forceMorePrompt; }
    }

    public override bool heavy
    {
        get { return false; }
    }

    public override bool requiresPlayerInput
    {
        get { return false; }
    }

    public override bool Process()
    {
        MessageLog.AddMessage(m_text, m_color, m_forceMorePrompt);
        return true;
    }
}
