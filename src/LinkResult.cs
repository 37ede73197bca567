/// <summary>
/// Announces a summoner's link attempt, then starts the target's capture if its captureable reports
/// no problem, and otherwise logs a rejection.
/// </summary>
public class LinkResult : Result
{
    protected Summoner m_source = null;
    protected Character m_target = null;

    public LinkResult(Summoner source, Character target)
    {
        m_source = source;
        m_target = target;
    }

    public override bool forceNextFrame
    {
        get { return false; }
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
        // This message is logged even when the target is null or cannot be captured.
        MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_source, m_target, "attempt to link with", "..."), MessageColor.Highlight, false);
        if (m_target != null && m_target.captureable != null)
        {
            if (m_target.captureable.valid == CaptureValidityResult.NoProblem)
            {
                m_target.captureable.Begin();
            }
            else
            {
                // The true flag here, unlike the other messages, is the same flag MessageResult
                // passes as its more-prompt switch.
                MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_target, null, "reject the link", "!"), MessageColor.Warning, true);
            }
        }
        return true;
    }
}
