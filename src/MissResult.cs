/// <summary>
/// Logs a miss and shows a miss text effect at a living target. Unless suppressed, it also lets the
/// active level react to the miss, with the source and target passed in. A dead target ends the
/// result with no output.
/// </summary>
public class MissResult : Result
{
    protected Entity m_source = null;
    protected Entity m_target = null;
    protected bool m_suppressReactions = false;

    public MissResult(Entity source, Entity target, bool suppressReactions)
    {
        m_source = source;
        m_target = target;
        m_suppressReactions = suppressReactions;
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
        if (m_target.IsAlive() == false)
        {
            return true;
        }
        MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_source, m_target, "miss", "."), MessageColor.Miss, false);
        Vfx vfx = CommonVfxSet.Get(CommonVfxId.MissText);
        vfx.position = m_target.position;
        Demon.InterruptResult(new ActivateMultipleVfxResult(new Vfx[] { vfx }));
        // The SelfMissed reaction fires only after the message and effect have been handed off.
        if (m_suppressReactions == false)
        {
            Demon.activeLevel.ReactTo(ReactionType.SelfMissed, m_source, m_target);
        }
        return true;
    }
}
