/// <summary>
/// Credits a Summoner with currency and logs the gain as the relic absorbing it.
/// </summary>
public class AddCurrencyResult : Result
{
    protected Summoner m_target;

    protected int m_amount;

    public override bool forceNextFrame
    {
        get
        {
            return false;
        }
    }

    public override bool heavy
    {
        get
        {
            return false;
        }
    }

    public override bool requiresPlayerInput
    {
        get
        {
            return false;
        }
    }

    public AddCurrencyResult(Summoner target, int amount)
    {
        m_target = target;
        m_amount = amount;
    }

    public override bool Process()
    {
        // A null target or a negative amount makes this a no-op that still reports completion; an
        // amount of zero is allowed and logs a gain of 0.
        if (m_target != null && m_amount >= 0)
        {
            m_target.currency += m_amount;
            // For an amount of 25 the message suffix reads " 25 C.".
            MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_target, null, "absorb", " " + m_amount + " C.", "relic"), MessageColor.Normal);
        }
        return true;
    }
}
