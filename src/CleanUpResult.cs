/// <summary>
/// Holds processing while the message log shows a More prompt: Process returns false until the
/// prompt is cleared, then returns true, and forceNextFrame is set.
/// </summary>
public class CleanUpResult : Result
{
    public override bool forceNextFrame
    {
        get
        {
            return true;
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

    public CleanUpResult()
    {
    }

    public override bool Process()
    {
        if (MessageLog.HasActiveMorePrompt())
        {
            return false;
        }
        return true;
    }
}
