/// <summary>
/// Triggers the target's interaction, but only if the active level still contains it.
/// </summary>
public class InteractResult : Result
{
    protected Entity m_source = null;
    protected Interactable m_target = null;

    public InteractResult(Entity source, Interactable target)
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
        // A target no longer in the active level is skipped silently, and the result still
        // completes.
        if (Demon.activeLevel.Contains(m_target) == true)
        {
            m_target.OnInteract();
        }
        return true;
    }
}
