/// <summary>
/// Reports a blocked attack on a living target: it logs the block, shows block text over the target
/// and, unless suppressed, lets the level react to it.
/// </summary>
public class BlockResult : Result
{
    protected Entity m_source;

    protected Entity m_target;

    protected bool m_suppressReactions;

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

    public BlockResult(Entity source, Entity target, bool suppressReactions)
    {
        m_source = source;
        m_target = target;
        m_suppressReactions = suppressReactions;
    }

    public override bool Process()
    {
        if (m_target.IsAlive())
        {
            MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_target, m_source, "block", "!", string.Empty, "attack"), MessageColor.Miss);
            // The effect is pushed through InterruptResult rather than shown directly, so it
            // passes through ActivateVfxResult's AddVfx check.
            Vfx vfx = CommonVfxSet.Get(CommonVfxId.BlockText);
            vfx.position = m_target.position;
            Demon.InterruptResult(new ActivateVfxResult(vfx));
            // m_suppressReactions lets a caller report the block without triggering SelfBlock
            // reactions from the level.
            if (!m_suppressReactions)
            {
                Demon.activeLevel.ReactTo(ReactionType.SelfBlock, m_source, m_target);
            }
        }
        return true;
    }
}
