/// <summary>
/// Changes one primary stat of a target by a signed amount and refreshes the target's damageable
/// state. It then logs the change in a colour judged from the player's side.
/// </summary>
public class AdjustStatResult : Result
{
    protected Entity m_source;

    protected Entity m_target;

    protected PrimaryStat m_stat;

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

    public AdjustStatResult(Entity source, Entity target, PrimaryStat stat, int amount)
    {
        m_source = source;
        m_target = target;
        m_stat = stat;
        m_amount = amount;
    }

    public override bool Process()
    {
        // Targets without attributes, or an amount of 0, are skipped entirely and produce no
        // message.
        if (m_target.attributes != null && m_amount != 0)
        {
            m_target.attributes.AdjustPrimaryStat(m_stat, m_amount);
            // UpdateFromAttributes runs after the stat change so that the damageable component
            // reflects the new stat value.
            if (m_target.damageable != null)
            {
                m_target.damageable.UpdateFromAttributes();
            }
            // Colour rule: a rise on a non-hostile target is VeryGood and on a hostile one is
            // Warning; a fall reverses this, so weakening an enemy reads as VeryGood.
            if (m_amount > 0)
            {
                // The reaction is taken from the target toward Demon.player, so neutral targets
                // are treated the same as allies.
                if (m_target.GetReaction(Demon.player) != Reaction.Hostile)
                {
                    MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_target, null, "increase", " by " + m_amount + "!", m_stat.ToString()), MessageColor.VeryGood);
                }
                else
                {
                    MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_target, null, "increase", " by " + m_amount + "!", m_stat.ToString()), MessageColor.Warning);
                }
            }
            else if (m_target.GetReaction(Demon.player) != Reaction.Hostile)
            {
                MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_target, null, "decrease", " by " + m_amount + "!", m_stat.ToString()), MessageColor.Warning);
            }
            else
            {
                MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_target, null, "decrease", " by " + m_amount + "!", m_stat.ToString()), MessageColor.VeryGood);
            }
        }
        return true;
    }
}
