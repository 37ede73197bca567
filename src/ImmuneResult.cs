/// <summary>
/// Logs that the target ignored an attack, coloured as good news for the player's faction and as a
/// warning for any other. It then hands an immune text effect at the target's position to
/// Demon.InterruptResult. No entity state is changed, and it finishes in one call.
/// </summary>
public class ImmuneResult : Result
{
    protected Entity m_source = null;
    protected Entity m_target = null;

    public ImmuneResult(Entity source, Entity target)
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
        if (m_target.faction == Faction.Player)
        {
            MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_target, null, "ignore the attack", "!"), MessageColor.VeryGood, false);
        }
        else
        {
            MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_target, null, "ignore the attack", "!"), MessageColor.Warning, false);
        }
        Vfx vfx = CommonVfxSet.Get(CommonVfxId.ImmuneText);
        vfx.position = m_target.position;
        Demon.InterruptResult(new ActivateMultipleVfxResult(new Vfx[] { vfx }));
        return true;
    }
}
