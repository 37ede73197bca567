/*
 * Reports that the target resisted an effect. It logs a miss-colored message and interrupts with a
 * miss text effect at the target's position. The effect is passed as a one-element array to the
 * multiple-effect result, and processing finishes in one call.
 */
using UnityEngine;

public class ResistResult : Result
{
	protected Entity m_source;
	protected Entity m_target;

	public ResistResult(Entity source, Entity target)
	{
		m_source = source;
		m_target = target;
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
		MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_target, null, "resist", ".", string.Empty, string.Empty), MessageColor.Miss);

		Vfx vfx = CommonVfxSet.Get(CommonVfxId.MissText);
		vfx.position = m_target.position;
		Demon.InterruptResult(new ActivateMultipleVfxResult(new Vfx[] { vfx } ));

		return true;
	}
}
