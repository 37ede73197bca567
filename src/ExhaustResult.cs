/*
 * Drains stamina from a target that is alive, has an ability set and has stamina above zero, after
 * logging a player-worded or onlooker-worded message. Any other target is left untouched, and
 * Process returns true either way.
 */
using UnityEngine;

public class ExhaustResult : Result
{
    protected Entity m_source;
    protected Entity m_target;
    protected int m_amount;

    public ExhaustResult(Entity source, Entity target, int amount)
    {
        m_source = source;
        m_target = target;
        m_amount = amount;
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
        if (m_target.IsAlive() && m_target.abilitySet != null && m_target.abilitySet.stamina > 0)
        {
            if (m_target is Player)
            {
                MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_target, null, "feel more tired", ".", string.Empty, string.Empty), MessageColor.Normal, false);
            }
            else
            {
                MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_target, null, "look more tired", ".", string.Empty, string.Empty), MessageColor.Normal, false);
            }

            // The message is written before RemoveStamina runs. A target already at zero stamina
            // is skipped entirely and gets no message.
            m_target.abilitySet.RemoveStamina(m_amount);
        }

        return true;
    }
}
