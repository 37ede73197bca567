/// <summary>
/// Raises a living target's maximum health modifier by a positive amount, logging a vigour message
/// and playing the recovery effect. It finishes in one call.
/// </summary>
public class IncreaseMaximumHealthResult : Result
{
    protected Entity m_source = null;
    protected Entity m_target = null;
    protected int m_amount = 0;

    public IncreaseMaximumHealthResult(Entity source, Entity target, int amount)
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
        if ((m_target.IsAlive() == true) && (m_target.damageable != null))
        {
            // A non-positive amount, or a modifier already at its maximum, ends the result with no
            // message, no effect and no change.
            if ((m_amount <= 0) || (m_target.damageable.maximumHealthModifierAtMaximum == true))
            {
                return true;
            }
            if (m_target is Player)
            {
                MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_target, null, "feel more vigorous", "."), MessageColor.Normal, false);
            }
            else
            {
                MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_target, null, "look more vigorous", "."), MessageColor.Normal, false);
            }
            // The source is passed along with the amount, so the modifier is recorded against
            // whoever granted it.
            m_target.damageable.AdjustMaximumHealthModifier(m_source, m_amount, true, false);
            CommonVfxSet.PlayAtPosition(CommonVfxId.HealthRecovery, m_target.position);
        }
        return true;
    }
}
