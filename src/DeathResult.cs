/*
 * Resolves an entity's death. Eternal Glory revives the entity instead, the player's death ends
 * the game, and a capture target meant to be defeated is left at 1 health. Otherwise the death is
 * logged, enemies grant experience and score, capture, hero and summoner follow-ups run, and the
 * entity goes to the graveyard. Entities already in the graveyard are ignored, so a repeated death
 * does nothing.
 */
using UnityEngine;

public class DeathResult : Result
{
	protected Entity m_source;

	protected Entity m_target;

	public override bool forceNextFrame => false;

	public override bool heavy => false;

	public override bool requiresPlayerInput => false;

	public DeathResult(Entity source, Entity target)
	{
		m_source = source;
		m_target = target;
	}

	public override bool Process()
	{
		if (Demon.IsInGraveyeard(m_target) || m_target == null)
		{
			return true;
		}
		if (m_target.abilitySet != null && m_target.abilitySet.HasPassiveFlag(PassiveFlag.EternalGlory) && m_target.damageable != null)
		{
			// The revive sets a 900 Soul cooldown, restores lost maximum health if the modifier is
			// negative, and refills health, skipping all death handling.
			m_target.abilitySet.AddCooldown(CooldownType.Soul, 900);
			if (m_target.faction == Faction.Enemy)
			{
				MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_target, null, "are gloriously reborn", "!!"), MessageColor.Warning);
			}
			else
			{
				MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_target, null, "are gloriously reborn", "!!"), MessageColor.VeryGood);
			}
			if (m_target.damageable.maximumHealthModifier < 0)
			{
				m_target.damageable.RestoreMaximumHealth(10000);
			}
			m_target.damageable.health = m_target.damageable.maximumHealth;
			CommonVfxSet.PlayAtPosition(CommonVfxId.HealthRecovery, m_target.position);
			return true;
		}
		if (m_target == Demon.player)
		{
			if (m_target.playerController != null)
			{
				m_target.playerController.ClearAllHelp();
				Demon.RefreshPartyDisplay();
			}
			// The player's death clears help, refreshes the party display and hands over to
			// Demon.Defeat without any graveyard step.
			Demon.Defeat();
			return true;
		}
		bool forceMorePrompt = false;
		// Deaths of the capture target, of the player's side or of heroes force a more prompt on
		// the log message.
		if (Demon.player.captureTargetEntity == m_target || m_target.faction == Faction.Player || m_target.rank == CharacterRank.Hero)
		{
			forceMorePrompt = true;
		}
		if (Demon.player.captureTargetEntity == m_target && Demon.player.captureTarget is DefeatCaptureable)
		{
			if (m_source != null)
			{
				MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_source, m_target, "defeat", "!!"), MessageColor.VeryGood, forceMorePrompt);
			}
			else
			{
				MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_target, null, "are defeated", "!!"), MessageColor.VeryGood, forceMorePrompt);
			}
			Demon.player.captureTarget.End(true);
			// A non-positive maximum is raised by adding 1 minus the maximum to the modifier, for
			// example 1 for a maximum of 0, so a health of 1 fits.
			if (m_target.damageable.maximumHealth <= 0)
			{
				m_target.damageable.AdjustMaximumHealthModifier(null, m_target.damageable.maximumHealth * -1 + 1, false);
			}
			m_target.damageable.health = 1;
			if (m_target.enchantable != null)
			{
				m_target.enchantable.RemoveAllBadEnchantments();
			}
			return true;
		}
		if (m_target.faction == Faction.Player || Demon.player.captureTargetEntity == m_target)
		{
			if (m_source != null)
			{
				MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_source, m_target, "kill", "!!"), MessageColor.Warning, forceMorePrompt);
			}
			else
			{
				MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_target, null, "die", "!!"), MessageColor.Warning, forceMorePrompt);
			}
			// Losing a party member or the capture target sets the auto-fight death ban.
			Demon.player.playerController.autoFightDeathBan = true;
		}
		else
		{
			if (m_source != null)
			{
				MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_source, m_target, "kill", "!!"), MessageColor.VeryGood, forceMorePrompt);
			}
			else
			{
				MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_target, null, "die", "!!"), MessageColor.VeryGood, forceMorePrompt);
			}
			if (m_target.faction == Faction.Enemy && m_target.attributes != null)
			{
				// Enemies with attributes grant their experience value as queued experience and
				// add the same value to score immediately.
				Demon.QueueResult(new GainExperienceResult(m_target, Demon.player, m_target.attributes.experienceValue));
				Demon.player.score += m_target.attributes.experienceValue;
			}
		}
		if (Demon.player.captureTargetEntity == m_target)
		{
			Demon.player.captureTarget.End(false);
		}
		// A hero's death lets the player steal an ability right away, before the graveyard step.
		if (m_target.rank == CharacterRank.Hero)
		{
			Demon.ImmediateResult(new StealAbilityResult(Demon.player, m_target));
		}
		if (m_target is Summoner && m_target.faction != Faction.Player)
		{
			Demon.QueueResult(new RelicReleaseResult(m_target as Summoner));
		}
		Demon.activeLevel.ReactTo(ReactionType.OtherDeath, m_source, m_target);
		// Adding the entity to the graveyard last makes later DeathResults for it return early.
		Demon.AddToGraveyard(m_target);
		return true;
	}
}
