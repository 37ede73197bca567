/*
 * Lowers the target's maximum health. It logs a sap message colored by who is hit and flashes an
 * effect matching the resistance type, then applies the reduction. A Diehard target whose health
 * the amount would use up is held at 1 and may gain an Endure cooldown. Afterwards, Vengeful
 * queues a stamina refresh, and Juggernaut queues energy when the last ability used was a
 * movement.
 */
using UnityEngine;

public class ReduceMaximumHealthResult : Result
{
	protected Entity m_source;
	protected Entity m_target;
	protected int m_amount;
	protected ResistanceType m_resistanceType;
	protected bool m_reduceHP;

	public ReduceMaximumHealthResult(Entity source, Entity target, int amount, ResistanceType resistanceType, bool reduceHP)
	{
		m_source = source;
		m_target = target;
		m_amount = amount;
		m_resistanceType = resistanceType;
		m_reduceHP = reduceHP;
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
		// Skips targets that are null or no longer on the active level.
		if (m_target == null || Demon.activeLevel.Contains(m_target) == false)
			return true;

		if (m_target.damageable != null)
		{
			if (m_target is Player)
				MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_source, m_target, "sap", "!", string.Empty, "vigor"), MessageColor.Warning);
			else if (m_target.faction == Faction.Player)
				MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_source, m_target, "sap", "!", string.Empty, "vigor"), MessageColor.Caution);
			else
				MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_source, m_target, "sap", "!", string.Empty, "vigor"), MessageColor.Normal);

			Vfx vfx = null;
			// Any type without its own flash falls back to the slash flash.
			switch (m_resistanceType)
			{
			case ResistanceType.Body:
				vfx = CommonVfxSet.Get(CommonVfxId.BodyDamageFlash);
				break;
			case ResistanceType.Dark:
				vfx = CommonVfxSet.Get(CommonVfxId.DarkDamageFlash);
				break;
			case ResistanceType.Electricity:
				vfx = CommonVfxSet.Get(CommonVfxId.ElectricDamageFlash);
				break;
			case ResistanceType.Fire:
				vfx = CommonVfxSet.Get(CommonVfxId.FireDamageFlash);
				break;
			case ResistanceType.Ice:
				vfx = CommonVfxSet.Get(CommonVfxId.IceDamageFlash);
				break;
			case ResistanceType.Impact:
				vfx = CommonVfxSet.Get(CommonVfxId.ImpactDamageFlash);
				break;
			case ResistanceType.Light:
				vfx = CommonVfxSet.Get(CommonVfxId.LightDamageFlash);
				break;
			case ResistanceType.Mind:
				vfx = CommonVfxSet.Get(CommonVfxId.MindDamageFlash);
				break;
			case ResistanceType.Pierce:
				vfx = CommonVfxSet.Get(CommonVfxId.PierceDamageFlash);
				break;
			case ResistanceType.Slash:
				vfx = CommonVfxSet.Get(CommonVfxId.SlashDamageFlash);
				break;
			default:
				vfx = CommonVfxSet.Get(CommonVfxId.SlashDamageFlash);
				break;
			}
			vfx.position = m_target.position;
			Demon.InterruptResult(new ActivateVfxResult(vfx));

			// A dead target still gets the message and the flash, but no reduction.
			if (m_target.IsAlive() == false)
				return true;

			// Diehard trims the amount to health minus 1. The excess becomes an Endure chance of
			// 10 plus 3 per whole percent of maximum health. Example: health 30, maximum 100,
			// amount 50 gives excess 21, amount 29 and a chance of 73 out of 100.
			if (m_target.abilitySet != null && m_target.abilitySet.HasPassiveFlag(PassiveFlag.Diehard) && m_amount >= m_target.damageable.health)
			{
				int extraDamage = m_amount - (m_target.damageable.health - 1);
				m_amount = m_target.damageable.health - 1;

				int endureChance = 10;
				endureChance += 3 * ((extraDamage * 100) / m_target.damageable.maximumHealth);

				if (Random.Range(1, 101) <= endureChance)
					m_target.abilitySet.AddCooldown(CooldownType.Endure, 60);

				MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_target, null, "refuse to die", "!", string.Empty, string.Empty), MessageColor.Warning);
			}

			m_target.damageable.AdjustMaximumHealthModifier(m_source, -1 * m_amount, m_reduceHP, false);

			if (m_target.abilitySet != null)
			{
				if (m_target.abilitySet.HasPassiveFlag(PassiveFlag.Vengeful))
				{
					Demon.QueueResult(new RefreshResult(m_target, m_target, 3, false, false));
					Demon.QueueResult(new CleanUpResult());
				}

				if (m_target.abilitySet.HasPassiveFlag(PassiveFlag.Juggernaut) && m_target.abilitySet.lastUsedAbility.movement && m_target.actor != null)
				{
					// Energy is 67 per whole percent of maximum health lost, using the possibly
					// trimmed amount, capped at 1999. Example: losing 10 of 100 gives 670, while
					// 30 of 100 would give 2010 and is capped.
					Demon.QueueResult(new GiveEnergyResult(m_target, m_target, Mathf.Min(1999, 67 * ((m_amount * 100) / m_target.damageable.maximumHealth))));
					Demon.QueueResult(new CleanUpResult());
				}
			}
		}

		return true;
	}
}
