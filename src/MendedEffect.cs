/*
 * Queues the Mended enchantment on a living, enchantable target for m_duration turns, halved for a
 * GreatHealer source. Every classification flag is false and the AI score is zero.
 */
using UnityEngine;

[AddComponentMenu("Effect/Mended Effect")]
public class MendedEffect : Effect
{
	#region Serialized Protected Fields
	[SerializeField]
	protected int m_duration = 40;
	#endregion

	#region Properties

	#region Classification Properties
	public override bool aggro
	{
		get
		{
			return false;
		}
	}
	public override bool buffing
	{
		get
		{
			return false;
		}
	}
	public override bool damaging
	{
		get
		{
			return false;
		}
	}
	public override bool debuffing
	{
		get
		{
			return false;
		}
	}
	public override bool directlyDamaging
	{
		get
		{
			return false;
		}
	}
	public override bool helpful
	{
		get
		{
			return false;
		}
	}
	public override bool hostile
	{
		get
		{
			return false;
		}
	}
	public override bool movement
	{
		get
		{
			return false;
		}
	}
	public override bool restorative
	{
		get
		{
			return false;
		}
	}
	#endregion

	#endregion

	#region Methods

	#region Public Overrides
	public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
	{
		return 0;
	}

	public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
	{
		// A dead target, or one that cannot hold enchantments, receives nothing.
		if (!target.IsAlive() || target.enchantable == null)
		{
			return;
		}
		
		int duration = m_duration;
		if (source.abilitySet != null && source.abilitySet.HasPassiveFlag(PassiveFlag.GreatHealer))
		{
			// The cut rounds down, so 40 becomes 20 and 41 becomes 21.
			duration -= duration * 50 / 100;
		}
		Demon.QueueResult(new EnchantResult(source, target, duration, EnchantmentType.Mended));
	}
	#endregion

	#endregion
}
