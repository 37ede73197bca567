/*
 * Shortens the target's harmful enchantments by a percentage. When that succeeds, it logs a
 * resolved message and plays the health recovery effect at the target's position.
 */
using UnityEngine;

public class ResolveResult : Result
{
	protected Entity m_source;
	protected Entity m_target;
	/// <summary>
	/// The default of 20 is always overwritten by the constructor.
	/// </summary>
	protected int m_reductionPercentage = 20;

	public ResolveResult(Entity source, Entity target, int reductionPercentage)
	{
		m_source = source;
		m_target = target;
		m_reductionPercentage = reductionPercentage;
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
		// Nothing is shown when the target cannot be enchanted, the percentage is zero or less, or
		// the reduction reports failure.
		if (m_target.enchantable != null && m_reductionPercentage > 0)
		{
			bool success = m_target.enchantable.ReduceBadEnchantmentDurations(m_reductionPercentage);
			if (success)
			{
				// The player "feels" more resolved; any other target "looks" more resolved.
				if (m_target is Player)
					MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_target, null, "feel more resolved", ".", string.Empty, string.Empty), MessageColor.Normal);
				else
					MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_target, null, "look more resolved", ".", string.Empty, string.Empty), MessageColor.Normal);

				CommonVfxSet.PlayAtPosition(CommonVfxId.HealthRecovery, m_target.position);
			}
		}

		return true;
	}
}
