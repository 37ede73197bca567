/// <summary>
/// Runs the summoner's initial deployment once and finishes in the same call.
/// </summary>
public class InitialDeploymentResult : Result
{
    protected Summoner m_summoner = null;

    public InitialDeploymentResult(Summoner summoner)
    {
        m_summoner = summoner;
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
        m_summoner.InitialDeployment();
        return true;
    }
}
