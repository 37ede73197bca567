/*
 * Announces that the target parried the source's attack. It logs a miss-colored message and
 * interrupts with a parry text effect at the target's position. Unless reactions are suppressed,
 * it also lets the active level react to a self-parry.
 */
using UnityEngine;

public class ParryResult : Result
{
	protected Entity m_source;
	protected Entity m_target;
	protected bool m_suppressReactions;

	public ParryResult(Entity source, Entity target, bool suppressReactions)
	{
		m_source = source;
		m_target = target;
		m_suppressReactions = suppressReactions;
	}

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

	public override bool Process()
	{
		// A dead target gets no message, no effect and no reaction.
		if (m_target.IsAlive() == false)
			return true;

		MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_target, m_source, "parry", "!", string.Empty, "attack"), MessageColor.Miss);

		Vfx vfx = CommonVfxSet.Get(CommonVfxId.ParryText);
		vfx.position = m_target.position;
		Demon.InterruptResult(new ActivateVfxResult(vfx));

		// Suppression skips only the level reaction; the message and the effect still appear.
		if (m_suppressReactions == false)
			Demon.activeLevel.ReactTo(ReactionType.SelfParry, m_source, m_target);

		return true;
	}
}
