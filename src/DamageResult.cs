/*
 * Applies one hit of damage to an entity. It logs the hit and any weakness or resistance, then
 * plays a damage flash chosen by damage type. Diehard can cap lethal damage before the damageable
 * is hit, and afterwards Vengeful and Juggernaut may queue follow-up results and level reactions
 * run, unless reactions are suppressed. It always finishes in one call.
 */
using UnityEngine;

public class DamageResult : Result
{
	protected Entity m_source;

	protected Entity m_target;

	protected int m_amount;

	protected ResistanceType m_resistanceType;

	protected bool m_suppressReactions;

	protected bool m_suppressDamageMessage;

	/// <summary>
	/// Passed on unchanged to the damageable's Damage call.
	/// </summary>
	protected bool m_drainBonusMaxHP = true;

	/// <summary>
	/// An empty verb means the default "hit" is used in the message.
	/// </summary>
	protected string m_overrideVerb = string.Empty;

	public override bool forceNextFrame => false;

	public override bool heavy => false;

	public override bool requiresPlayerInput => false;

	public DamageResult(Entity source, Entity target, int amount, bool drainBonusMaxHP, ResistanceType resistanceType, string overrideVerb, bool suppressReactions = false, bool suppressDamageMessage = false)
	{
		m_source = source;
		m_target = target;
		m_amount = amount;
		m_drainBonusMaxHP = drainBonusMaxHP;
		m_resistanceType = resistanceType;
		m_overrideVerb = overrideVerb;
		m_suppressReactions = suppressReactions;
		m_suppressDamageMessage = suppressDamageMessage;
	}

	public override bool Process()
	{
		// Targets that are null or no longer in the active level are ignored.
		if (m_target == null || !Demon.activeLevel.Contains(m_target))
		{
			return true;
		}
		if (m_target.damageable != null)
		{
			// A target already at zero percent health is skipped, unless reactions are suppressed.
			if (m_target.damageable.percentHealth <= 0 && !m_suppressReactions)
			{
				return true;
			}
			string text = string.Empty;
			if (m_overrideVerb == string.Empty)
			{
				text = "hit";
			}
			else
			{
				text = m_overrideVerb;
			}
			if (!m_suppressDamageMessage)
			{
				MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_source, m_target, text, "."), MessageColor.Normal);
			}
			Vfx value = null;
			// Weak and Resistant each get a message, coloured by whether the player or the enemy
			// benefits, and a text effect placed at the target.
			if (m_target.resistances != null)
			{
				if (m_target.resistances.GetResistanceLevel(m_resistanceType) == ResistanceLevel.Weak)
				{
					if (!m_suppressDamageMessage)
					{
						if (m_target.faction == Faction.Player)
						{
							MessageLog.AddMessage("It's super effective!", MessageColor.Caution);
						}
						else
						{
							MessageLog.AddMessage("It's super effective!", MessageColor.Good);
						}
					}
					value = CommonVfxSet.Get(CommonVfxId.WeakText);
					value.position = m_target.position;
				}
				else if (m_target.resistances.GetResistanceLevel(m_resistanceType) == ResistanceLevel.Resistant)
				{
					if (!m_suppressDamageMessage)
					{
						if (m_target.faction == Faction.Player)
						{
							MessageLog.AddMessage("It isn't very effective.", MessageColor.Good);
						}
						else
						{
							MessageLog.AddMessage("It isn't very effective.", MessageColor.Caution);
						}
					}
					value = CommonVfxSet.Get(CommonVfxId.ResistText);
					value.position = m_target.position;
				}
			}
			Vfx value2 = null;
			// Any damage type without its own case uses the slash flash.
			switch (m_resistanceType)
			{
			default:
				value2 = CommonVfxSet.Get(CommonVfxId.SlashDamageFlash);
				break;
			case ResistanceType.Body:
				value2 = CommonVfxSet.Get(CommonVfxId.BodyDamageFlash);
				break;
			case ResistanceType.Dark:
				value2 = CommonVfxSet.Get(CommonVfxId.DarkDamageFlash);
				break;
			case ResistanceType.Electricity:
				value2 = CommonVfxSet.Get(CommonVfxId.ElectricDamageFlash);
				break;
			case ResistanceType.Fire:
				value2 = CommonVfxSet.Get(CommonVfxId.FireDamageFlash);
				break;
			case ResistanceType.Ice:
				value2 = CommonVfxSet.Get(CommonVfxId.IceDamageFlash);
				break;
			case ResistanceType.Impact:
				value2 = CommonVfxSet.Get(CommonVfxId.ImpactDamageFlash);
				break;
			case ResistanceType.Light:
				value2 = CommonVfxSet.Get(CommonVfxId.LightDamageFlash);
				break;
			case ResistanceType.Matter:
				value2 = CommonVfxSet.Get(CommonVfxId.MatterDamageFlash);
				break;
			case ResistanceType.Mind:
				value2 = CommonVfxSet.Get(CommonVfxId.MindDamageFlash);
				break;
			case ResistanceType.Pierce:
				value2 = CommonVfxSet.Get(CommonVfxId.PierceDamageFlash);
				break;
			case ResistanceType.Slash:
				value2 = CommonVfxSet.Get(CommonVfxId.SlashDamageFlash);
				break;
			}
			value2.position = m_target.position;
			// The flash plays together with the weakness or resistance text when there is one.
			if (value != null)
			{
				Demon.InterruptResult(new ActivateMultipleVfxResult(value2, value));
			}
			else
			{
				Demon.InterruptResult(new ActivateVfxResult(value2));
			}
			// A target that is no longer alive at this point takes no damage and triggers no
			// reactions.
			if (!m_target.IsAlive())
			{
				return true;
			}
			// Diehard caps lethal damage at health minus 1. For example, health 20, amount 30 and
			// max 100 give overflow 11 and amount 19, and an endure chance of 10 + 3 × 11 = 43,
			// rolled against 1 to 100. Success adds a 60 Endure cooldown; the cap applies either
			// way.
			if (m_target.abilitySet != null && m_target.abilitySet.HasPassiveFlag(PassiveFlag.Diehard) && m_amount >= m_target.damageable.health)
			{
				int overflow = m_amount - (m_target.damageable.health - 1);
				m_amount = m_target.damageable.health - 1;
				int endureChance = 10;
				endureChance += 3 * (overflow * 100 / m_target.damageable.maximumHealth);
				if (Random.Range(1, 101) <= endureChance)
				{
					m_target.abilitySet.AddCooldown(CooldownType.Endure, 60);
					if (m_target.faction == Faction.Enemy)
					{
						MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_target, null, "stagger , barely staying upright", "!"), MessageColor.Good);
					}
					else
					{
						MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_target, null, "stagger , barely staying upright", "!"), MessageColor.Warning);
					}
				}
				else
				{
					MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_target, null, "refuse to die", "!"), MessageColor.Caution);
				}
			}
			m_target.damageable.Damage(m_source, m_amount, m_drainBonusMaxHP);
			// Vengeful and Juggernaut trigger only for hostile sources, and each queues a
			// CleanUpResult after its effect.
			if (!m_suppressReactions)
			{
				if (m_target.abilitySet != null && m_source.GetReaction(m_target) == Reaction.Hostile)
				{
					if (m_target.abilitySet.HasPassiveFlag(PassiveFlag.Vengeful))
					{
						Demon.QueueResult(new RefreshResult(m_target, m_target, 3));
						Demon.QueueResult(new CleanUpResult());
					}
					if (m_target.abilitySet.HasPassiveFlag(PassiveFlag.Juggernaut) && m_target.abilitySet.lastUsedAbility.movement && m_target.actor != null)
					{
						// Energy is 67 per whole percent of maximum health taken, after any
						// Diehard cap, with a ceiling of 999. For example, 10 damage out of 100
						// gives 670.
						Demon.QueueResult(new GiveEnergyResult(m_target, m_target, Mathf.Min(999, 67 * (m_amount * 100 / m_target.damageable.maximumHealth))));
						Demon.QueueResult(new CleanUpResult());
					}
				}
				Demon.activeLevel.ReactTo(ReactionType.SelfDamaged, m_source, m_target);
				Demon.activeLevel.ReactTo(ReactionType.FriendlyDamaged, m_source, m_target);
			}
		}
		return true;
	}
}
