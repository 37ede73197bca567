/// <summary>
/// Grants a relic upgrade when the source is the Player; for any other source, Process does nothing
/// but report completion.
/// </summary>
public class AddUpgradeResult : Result
{
    protected Entity m_source;

    protected Entity m_target;

    protected Upgrade m_upgrade;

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

    public AddUpgradeResult(Entity source, Entity target, Upgrade upgrade)
    {
        m_source = source;
        m_target = target;
        m_upgrade = upgrade;
    }

    public override bool Process()
    {
        // The message names the upgrade first, and then the upgrade is added to Demon.player.
        if (m_source is Player)
        {
            MessageLog.AddMessage("Your relic acquires the " + m_upgrade.name + " upgrade!", MessageColor.VeryGood);
            Demon.player.AddUpgrade(m_upgrade);
        }
        return true;
    }
}
