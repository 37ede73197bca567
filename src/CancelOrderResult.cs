/// <summary>
/// Clears the kill order of an AI-controlled target. If the target is charmed, it refuses with a
/// defiant message instead and the order stays in place.
/// </summary>
public class CancelOrderResult : Result
{
    protected Entity m_source;

    protected Entity m_target;

    protected Entity m_cancelOrderTarget;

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

    public CancelOrderResult(Entity source, Entity target)
    {
        m_source = source;
        m_target = target;
    }

    public override bool Process()
    {
        // Targets without an AI controller receive no change and no message.
        if (m_target.aiController != null)
        {
            if (m_target.enchantable != null && m_target.enchantable.HasEnchantment(EnchantmentType.Charm))
            {
                // Unique targets are named directly in the message; for other targets, the message
                // is built around the source, with the target's messageName passed in.
                if (m_target.unique)
                {
                    MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_target, null, "glare defiantly", "!"), MessageColor.Warning);
                }
                else
                {
                    MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_source, null, "glare defiantly", "!", m_target.messageName), MessageColor.Warning);
                }
                return true;
            }
            // Setting killOrderTarget to null is the whole cancellation; nothing else on the
            // controller changes.
            m_target.aiController.killOrderTarget = null;
            MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_source, null, "accept your order", "!", m_target.messageName), MessageColor.Normal);
        }
        return true;
    }
}
