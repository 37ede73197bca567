/*
 * Moves an item from the active level into the source's inventory and logs the pickup. A source
 * without an inventory, or a null item, does nothing.
 */
using UnityEngine;

public class PickupResult : Result
{
	protected Entity m_source;
	protected Item m_target;

	public PickupResult(Entity source, Item target)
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
		if (m_source.inventory != null && m_target != null)
		{
			// The pickup goes ahead if the level removed the item or the item was already absent
			// from it. An item still on the level after a failed removal stays put.
			if (Demon.activeLevel.RemoveEntity(m_target) || Demon.activeLevel.Contains(m_target) == false)
			{
				MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_source, m_target, "pick up", ".", string.Empty, string.Empty), MessageColor.Normal);

				m_source.inventory.AddItem(m_target, true);
			}
		}

		return true;
	}
}
