/*
 * Brings a character out of the player's coffin back into the party. It announces the return,
 * leaves the character with 1 health, and resets its last used ability to BasicPass.
 */
using UnityEngine;

public class ReviveDemonResult : Result
{
	private Player m_source;
	private Character m_target;

	public ReviveDemonResult(Player source, Character target)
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
		MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_target, null, "rejoin your party", "!!", string.Empty, string.Empty), MessageColor.VeryGood);

		m_source.RetrieveFromCoffin(m_target);

		if (m_target.damageable != null)
		{
			// A maximum health of zero or below is raised to exactly 1 by adding its negation plus
			// 1; for example, -5 gets +6. Health is set afterwards, so it never exceeds the new
			// maximum.
			if (m_target.damageable.maximumHealth <= 0)
				m_target.damageable.AdjustMaximumHealthModifier(m_source, (m_target.damageable.maximumHealth * -1) + 1, false, false);

			m_target.damageable.health = 1;
		}

		if (m_target.abilitySet != null)
			m_target.abilitySet.lastUsedAbility = CommonAbilitySet.Get(CommonAbilityId.BasicPass);

		return true;
	}
}
