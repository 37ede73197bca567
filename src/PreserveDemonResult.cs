/*
 * Decides whether a summoner's relic saves a character from death. Non-characters are ignored. A
 * target at 40 percent or more of maximum health is deactivated into the summoner with a cloud
 * effect and a message. Its maximum health is then cut by a random share of its base, and its
 * health is set to 1, or to full with DeathMarch. Otherwise the target dies through an
 * interrupting DeathResult.
 */
using UnityEngine;

public class PreserveDemonResult : Result
{
	protected Entity m_source;
	protected Summoner m_targetSummoner;
	protected Entity m_target;

	public PreserveDemonResult(Entity source, Summoner targetSummoner, Entity target)
	{
		m_source = source;
		m_targetSummoner = targetSummoner;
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
		Character character = m_target as Character;
		if (character == null)
			return true;

		// A target without a damageable, or below 40 percent, takes the else branch and dies.
		if (m_target.damageable != null && m_target.damageable.percentMaximumHealth >= 40)
		{
			Vfx vfx = CommonVfxSet.Get(CommonVfxId.PreserveCloud);
			vfx.position = m_target.position;

			if (m_target.abilitySet != null)
				m_target.abilitySet.lastUsedAbility = CommonAbilitySet.Get(CommonAbilityId.BasicPass);

			m_targetSummoner.Deactivate(character);

			Demon.InterruptResult(new ActivateVfxResult(vfx));

			// The message text is the same for all targets; a friendly target's version uses the
			// warning color and a true flag, others the very-good color and false.
			if (Demon.player.GetReaction(m_target) == Reaction.Friendly)
				Demon.QueueResult(new MessageResult(GrammarUtility.CreateActionMessage(m_targetSummoner, m_target, "preserve", "!", "relic", "life"), MessageColor.Warning, true));
			else
				Demon.QueueResult(new MessageResult(GrammarUtility.CreateActionMessage(m_targetSummoner, m_target, "preserve", "!", "relic", "life"), MessageColor.VeryGood, false));

			if (m_target.damageable != null)
			{
				int modifier = 0;

				// The target modifier is the current modifier minus 42–47 percent of base (with
				// Lifeguard) or 85–95 percent. Integer Random.Range excludes its upper bound.
				// Example: base 100, modifier 0, roll 90 gives -90.
				if (m_targetSummoner.HasUpgradeFlag(UpgradeFlag.Lifeguard))
					modifier = m_target.damageable.maximumHealthModifier - m_target.damageable.baseMaximumHealth * Random.Range(42, 48) / 100;
				else
					modifier = m_target.damageable.maximumHealthModifier - m_target.damageable.baseMaximumHealth * Random.Range(85, 96) / 100;

				// Clamps so at least 1 base maximum health remains. With base 100, a modifier of
				// -100 or lower becomes -99.
				if ((modifier * -1) >= m_target.damageable.baseMaximumHealth)
					modifier = -1 * (m_target.damageable.baseMaximumHealth - 1);

				// The argument is the difference between the computed target modifier and the
				// current one.
				m_target.damageable.AdjustMaximumHealthModifier(m_source, modifier - m_target.damageable.maximumHealthModifier, false, false);

				if (m_targetSummoner.HasUpgradeFlag(UpgradeFlag.DeathMarch))
				{
					m_target.damageable.health = m_target.damageable.maximumHealth;

					if (m_target.enchantable != null)
						Demon.QueueResult(new DeathMarchDisenchantResult(m_target));
				}
				else
					m_target.damageable.health = 1;
			}
		}
		else
			Demon.InterruptResult(new DeathResult(m_source, m_target));

		return true;
	}
}
