/*
 * Restores stamina to a living target that is below its maximum. A message and a recovery effect
 * accompany it unless suppressed. If the target carries an Infection and the bypass is off, the
 * message says the refreshment was prevented. AddStamina still runs and receives the bypass flag.
 */
using UnityEngine;

public class RefreshResult : Result
{
	protected Entity m_source;
	protected Entity m_target;
	protected int m_amount;
	protected bool m_bypassInfection;
	protected bool m_suppressVfx;

	public RefreshResult(Entity source, Entity target, int amount, bool bypassInfection = false, bool suppressVfx = false)
	{
		m_source = source;
		m_target = target;
		m_amount = amount;
		m_bypassInfection = bypassInfection;
		m_suppressVfx = suppressVfx;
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
		// Dead targets, targets with no ability set and targets already at full stamina get
		// nothing, not even a message.
		if (m_target.IsAlive() && m_target.abilitySet != null && m_target.abilitySet.stamina < m_target.abilitySet.maximumStamina)
		{
			if (m_suppressVfx == false)
			{
				// The refreshed message appears when infection is bypassed, when the target cannot
				// be enchanted, or when it carries no Infection.
				if (m_bypassInfection || m_target.enchantable == null || m_target.enchantable.HasEnchantment(EnchantmentType.Infection) == false)
				{
					if (m_target is Player)
						MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_target, null, "feel refreshed", ".", string.Empty, string.Empty), MessageColor.Normal);
					else
						MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_target, null, "look refreshed", ".", string.Empty, string.Empty), MessageColor.Normal);
				}
				else
				{
					// A blocked refresh shows as a warning for player-faction targets and as very
					// good news for all others.
					if (m_target.faction == Faction.Player)
						MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_target, null, "prevent the refreshment", ".", "infection", string.Empty), MessageColor.Warning);
					else
						MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_target, null, "prevent the refreshment", ".", "infection", string.Empty), MessageColor.VeryGood);
				}
			}

			m_target.abilitySet.AddStamina(m_amount, m_bypassInfection);

			// The effect plays after AddStamina, whichever message was shown.
			if (m_suppressVfx == false)
				CommonVfxSet.PlayAtPosition(CommonVfxId.StaminaRecovery, m_target.position);
		}

		return true;
	}
}
