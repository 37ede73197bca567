/*
 * Swaps two entities' positions on the active level and logs the swap only in noteworthy
 * situations.
 */
using UnityEngine;

public class SwapResult : Result
{
	private Entity m_firstTarget;
	private Entity m_secondTarget;

	public SwapResult(Entity source, Entity firstTarget, Entity secondTarget)
	{
		m_firstTarget = firstTarget;
		m_secondTarget = secondTarget;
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
        if (Demon.activeLevel.SwapEntityPositions(m_firstTarget, m_secondTarget) == true && Demon.player.playerController != null)
        {
            // The message appears during party combat, while a capture target is set, or when the
            // player is one of the pair and not repeating an action.
            if (Demon.player.playerController.IsPartyInCombat() == true || Demon.player.captureTarget != null || ((m_firstTarget is Player || m_secondTarget is Player) && Demon.player.playerController.repeating == false))
            {
                MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_firstTarget, m_secondTarget, "swap places with", "."), MessageColor.Normal);
            }
        }


        return true;
	}
    
}
