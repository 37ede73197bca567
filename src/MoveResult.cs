/// <summary>
/// Moves the target to the destination through the active level. When the warp effect is requested,
/// it plays a warp cloud at the destination, and refreshes party sight first if the target is the
/// player.
/// </summary>
public class MoveResult : Result
{
    protected Entity m_target = null;
    protected IVector2 m_destination = new IVector2(-1, -1);
    protected bool m_playWarpEffect = false;

    public MoveResult(Entity source, Entity target, IVector2 destination, bool playWarpEffect)
    {
        m_target = target;
        m_destination = destination;
        m_playWarpEffect = playWarpEffect;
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
        Demon.activeLevel.MoveEntity(m_target, m_destination);
        if (m_playWarpEffect == true)
        {
            // Sight is updated only for warped moves, and only when the moved entity is a Player.
            if (m_target is Player)
            {
                Demon.player.UpdatePlayerPartySight();
            }
            Vfx vfx = CommonVfxSet.Get(CommonVfxId.WarpInCloud);
            vfx.position = m_destination;
            Demon.InterruptResult(new ActivateVfxResult(vfx));
        }
        return true;
    }
}
