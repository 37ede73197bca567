/*
 * Removes every bad enchantment from the target when it has an enchantable component, finishing in
 * a single call.
 */
using UnityEngine;

public class DeathMarchDisenchantResult : Result
{
	protected Entity m_target;

	public override bool forceNextFrame => false;

	public override bool heavy => true;

	public override bool requiresPlayerInput => false;

	public DeathMarchDisenchantResult(Entity target)
	{
		m_target = target;
	}

	public override bool Process()
	{
		if (m_target.enchantable != null)
		{
			m_target.enchantable.RemoveAllBadEnchantments();
		}
		return true;
	}
}
