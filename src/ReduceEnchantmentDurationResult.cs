/*
 * Shortens the target's enchantments of one resistance type by a given reduction, credited to the
 * source.
 */
using UnityEngine;

public class ReduceEnchantmentDurationResult : Result
{
	protected Entity m_source;
	protected Entity m_target;
	protected ResistanceType m_targetType;
	/// <summary>
	/// The default of 20 is always replaced by the constructor argument.
	/// </summary>
	protected int m_reduction = 20;

	public ReduceEnchantmentDurationResult(Entity source, Entity target, ResistanceType targetType, int reduction)
	{
		m_source = source;
		m_target = target;
		m_targetType = targetType;
		m_reduction = reduction;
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
		// A zero or negative reduction, or a target with no enchantable, changes nothing.
		if (m_target.enchantable != null && m_reduction > 0)
			m_target.enchantable.ReduceEnchantmentDurationByType(m_source, m_targetType, m_reduction);

		return true;
	}
}
