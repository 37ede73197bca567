/// <summary>
/// Adds cooldown of a chosen type to a living target's ability set. When that cooldown type already
/// has usages counted, it first announces the change in the log. The verb depends on the cooldown
/// type and on whether the target is a Player, and the message colour depends on the target's
/// faction.
/// </summary>
public class AddCooldownResult : Result
{
    protected Entity m_source;

    protected Entity m_target;

    protected int m_amount;

    /// <summary>
    /// Breath is only the field default; the constructor always overwrites it with the passed type.
    /// </summary>
    protected CooldownType m_cooldownType = CooldownType.Breath;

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

    public AddCooldownResult(Entity source, Entity target, int amount, CooldownType cooldownType)
    {
        m_source = source;
        m_target = target;
        m_amount = amount;
        m_cooldownType = cooldownType;
    }

    public override bool Process()
    {
        if (m_target.IsAlive() && m_target.abilitySet != null)
        {
            // The message depends on the usage count read before AddCooldown, so a target whose
            // count is 0 receives the cooldown silently.
            if (m_target.abilitySet.GetCooldownUsageCount(m_cooldownType) > 0)
            {
                string verb = string.Empty;
                // Any cooldown type other than the three handled here leaves the verb as an empty
                // string.
                switch (m_cooldownType)
                {
                    case CooldownType.Breath:
                        verb = "gasp for air";
                        break;
                    case CooldownType.Luck:
                        if (m_target is Player)
                        {
                            verb = "feel uneasy";
                        }
                        else
                        {
                            verb = "look uneasy";
                        }
                        break;
                    case CooldownType.Presence:
                        if (m_target is Player)
                        {
                            verb = "feel nervous";
                        }
                        else
                        {
                            verb = "look nervous";
                        }
                        break;
                }
                // The player's own side sees the setback in Caution colour; a target of any other
                // faction is reported as Good news.
                if (m_target.faction == Faction.Player)
                {
                    MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_target, null, verb, "!"), MessageColor.Caution);
                }
                else
                {
                    MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_target, null, verb, "!"), MessageColor.Good);
                }
            }
            // This runs whether or not a message was logged, as long as the target is alive and
            // has an ability set.
            m_target.abilitySet.AddCooldown(m_cooldownType, m_amount);
        }
        return true;
    }
}
