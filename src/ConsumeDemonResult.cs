/// <summary>
/// Consumes a stabled demon to restore its summoner. It interrupts with maximum-health, refresh and
/// heal results sized by the eaten demon's attributes, then drops that demon's maximum health to
/// one and logs the act.
/// </summary>
public class ConsumeDemonResult : Result
{
    protected Summoner m_source;

    protected Character m_consumedCharacter;

    /// <summary>
    /// -1 is only the field default; the constructor sets the slot index used to read
    /// m_source.stable.
    /// </summary>
    protected int m_slotNumber = -1;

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

    public ConsumeDemonResult(Summoner source, int slotNumber)
    {
        m_source = source;
        m_slotNumber = slotNumber;
    }

    public override bool Process()
    {
        m_consumedCharacter = m_source.stable[m_slotNumber];
        // A demon without attributes or a damageable is left as it is, and nothing is restored.
        if (m_consumedCharacter.attributes == null || m_consumedCharacter.damageable == null)
        {
            return true;
        }
        // Each amount is read when its result is constructed, so all three are fixed before
        // SetMaximumHealthToOne runs.
        Demon.InterruptResult(new IncreaseMaximumHealthResult(m_source, m_source, m_consumedCharacter.attributes.consumeMaxHPRestored));
        Demon.InterruptResult(new RefreshResult(m_source, m_source, m_consumedCharacter.attributes.consumeSPRestored));
        Demon.InterruptResult(new HealResult(m_source, m_source, m_consumedCharacter.attributes.consumeHPRestored));
        m_consumedCharacter.damageable.SetMaximumHealthToOne();
        // Caution is the default colour; it becomes Good only when the consuming summoner is on
        // the player's faction.
        MessageColor color = MessageColor.Caution;
        if (m_source.faction == Faction.Player)
        {
            color = MessageColor.Good;
        }
        Demon.InterruptResult(new MessageResult(GrammarUtility.CreateActionMessage(m_source, m_consumedCharacter, "consume", "!", string.Empty, "vigor"), color));
        return true;
    }
}
