/*
 * Strips the brand from a character and logs which brand was removed and from whom. If the
 * character is in the player's party, the party display is refreshed.
 */
using UnityEngine;

public class RemoveBrandResult : Result
{
	protected Entity m_source;
	protected Character m_target;

	public RemoveBrandResult(Entity source, Character target)
	{
		m_source = source;
		m_target = target;
	}

	public override bool forceNextFrame
	{
		get
		{
			return true;
		}
	}

	public override bool heavy
	{
		get
		{
			return true;
		}
	}

	public override bool requiresPlayerInput
	{
		get
		{
			return false;
		}
	}

	public override bool Process()
	{
		// The brand name is read before RemoveBrand runs, and the target must carry a brand for
		// this to work.
		MessageLog.AddMessage("You remove " + m_target.brandable.brand.messageName + " from " + GrammarUtility.ResolveTargetName(m_source, m_target, string.Empty, string.Empty) + ".", MessageColor.Normal);

		m_target.brandable.RemoveBrand();

		if (Demon.player.entireParty.Contains(m_target))
			Demon.RefreshPartyDisplay();
		return true;
	}
}
