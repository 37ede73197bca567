/// <summary>
/// Gives a target's AI a kill order, unless the target is charmed. A charmed target refuses, and
/// its aiController is left unchanged.
/// </summary>
public class KillOrderResult : Result
{
    protected Entity m_source = null;
    protected Entity m_target = null;
    protected Entity m_killOrderTarget = null;

    public KillOrderResult(Entity source, Entity target, Entity killOrderTarget)
    {
        m_source = source;
        m_target = target;
        m_killOrderTarget = killOrderTarget;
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
        // Nothing happens, not even a message, if the target has no AI controller or no kill
        // target was given.
        if ((m_target.aiController != null) && (m_killOrderTarget != null))
        {
            if ((m_target.enchantable != null) && (m_target.enchantable.HasEnchantment(EnchantmentType.Charm) == true))
            {
                // Unique targets are named as the subject. Others are phrased through the source,
                // with the target's messageName passed as the extra argument.
                if (m_target.unique == true)
                {
                    MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_target, null, "glare defiantly", "!"), MessageColor.Warning, false);
                }
                else
                {
                    MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_source, null, "glare defiantly", "!", m_target.messageName), MessageColor.Warning, false);
                }
                return true;
            }
            m_target.aiController.killOrderTarget = m_killOrderTarget;
            if (m_target.unique == true)
            {
                MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_target, null, "accept your order", "!"), MessageColor.Normal, false);
            }
            else
            {
                MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_source, null, "accept your order", "!", m_target.messageName), MessageColor.Normal, false);
            }
        }
        return true;
    }
}
