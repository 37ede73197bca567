/// <summary>
/// Activates a summoner's slot at a target position and logs the summon. The summoned character's
/// energy is drained to zero, and the message wording depends on whether the summoner is still
/// alive.
/// </summary>
public class SummonResult : Result
{
	protected Summoner m_source;
    protected int m_slotNumber = -1;
    protected IVector2 m_targetPosition = new IVector2(0,0);

	public SummonResult(Summoner source, IVector2 targetPosition, int slotNumber)
    {
        m_source = source;
        m_targetPosition = targetPosition;
        m_slotNumber = slotNumber;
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
        Character summonedCharacter = m_source.Activate(m_slotNumber, m_targetPosition);

        if (summonedCharacter.actor != null)
        {
            // Adjusting by the negative of the current energy leaves exactly zero; for example, 40
            // energy is adjusted by -40.
            summonedCharacter.actor.AdjustEnergy(-1 * summonedCharacter.actor.energy);
        }

        if (m_source.IsAlive() == true)
        {
            MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_source, summonedCharacter, "summon", "!"), MessageColor.Highlight);
        }
        else
        {
            MessageLog.AddMessage(GrammarUtility.CreateActionMessage(summonedCharacter, null, "are abruptly set free", "!"), MessageColor.Caution);
        }
		return true;
	}
}
