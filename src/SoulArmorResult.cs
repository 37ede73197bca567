/*
 * Applies soul armor from the source entity to the target through Upgrade.ApplySoulArmor in a
 * single Process call. A message is logged first, but only when the source is the player.
 */
using UnityEngine;

public class SoulArmorResult : Result
{
	protected Entity m_source;
	protected Entity m_target;

	public SoulArmorResult(Entity source, Entity target)
	{
		m_source = source;
		m_target = target;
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
		if (m_source is Player)
		{
			MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_source, null, "undergo", " a significant change!"), MessageColor.VeryGood);
		}
		Upgrade.ApplySoulArmor(m_source, m_target);

		return true;
	}
}
