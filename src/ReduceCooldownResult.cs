/*
 * Shortens one cooldown of the target by an amount. When that cooldown has been used, it first
 * announces this with a per-type verb, a matching effect and a message colored by faction. A dead
 * target, one without an ability set, or a cooldown already at zero or below is left alone.
 */
using UnityEngine;

public class ReduceCooldownResult : Result
{
	protected Entity m_source;
	protected Entity m_target;
	protected int m_amount;

	/// <summary>
	/// Breath is only the field default; the constructor always overwrites it.
	/// </summary>
	protected CooldownType m_cooldownType = CooldownType.Breath;

	/// <summary>
	/// Indexed by the integer value of CooldownType. Entries with no dedicated effect reuse the
	/// luck effect, and types past the end get no effect at all.
	/// </summary>
	protected static CommonVfxId[] k_cooldownReductionVfx = 
	{
		CommonVfxId.LuckCooldownDown, CommonVfxId.BreathCooldownDown, CommonVfxId.PresenceCooldownDown, CommonVfxId.LightCooldownDown, CommonVfxId.DarkCooldownDown, CommonVfxId.EndureCooldownDown, CommonVfxId.LuckCooldownDown, CommonVfxId.LuckCooldownDown,
		CommonVfxId.ChargeCooldownDown, CommonVfxId.LuckCooldownDown, CommonVfxId.LuckCooldownDown, CommonVfxId.LuckCooldownDown, CommonVfxId.LuckCooldownDown, CommonVfxId.LuckCooldownDown, CommonVfxId.LuckCooldownDown, CommonVfxId.LuckCooldownDown,
		CommonVfxId.LuckCooldownDown, CommonVfxId.HeatCooldownDown, CommonVfxId.ColdCooldownDown, CommonVfxId.LuckCooldownDown, CommonVfxId.VoltageCooldownDown
	};

	public ReduceCooldownResult(Entity source, Entity target, int amount, CooldownType cooldownType)
	{
		m_source = source;
		m_target = target;
		m_amount = amount;
		m_cooldownType = cooldownType;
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
		if (m_target.IsAlive() == false || m_target.abilitySet == null || m_target.abilitySet.GetCooldownAmount(m_cooldownType) <= 0)
			return true;

		// The message and effect appear only when the usage count is positive; the reduction at
		// the end runs regardless.
		if (m_target.abilitySet.GetCooldownUsageCount(m_cooldownType) > 0)
		{
			string message = string.Empty;
			string category = string.Empty;

			// Only Breath sets a category, which makes the target also the object of the message.
			// Miracle leaves the verb empty.
			switch (m_cooldownType)
			{
			case CooldownType.Luck:
				message = "grin";
				break;
			case CooldownType.Breath:
				message = "catch";
				category = "breath";
				break;
			case CooldownType.Light:
				if (m_target is Player)
					message = "feel blessed";
				else
					message = "look calm";
				break;
			case CooldownType.Dark:
				if (m_target is Player)
					message = "feel rapturous";
				else
					message = "look gleeful";
				break;
			case CooldownType.Endure:
				if (m_target is Player)
					message = "feel revitalized";
				else
					message = "look revitalized";
				break;
			case CooldownType.Charge:
				if (m_target is Player)
					message = "feel more mobile";
				else
					message = "seem more mobile";
				break;
			case CooldownType.Presence:
				message = "smirk";
				break;
			case CooldownType.Heat:
				message = "simmer";
				break;
			case CooldownType.Cold:
				message = "cool down";
				break;
			case CooldownType.Voltage:
				message = "recharge";
				break;
			case CooldownType.Miracle:
				break;
			}

			Vfx vfx = null;

			// For a type beyond the table, vfx stays null and is still handed to
			// ActivateVfxResult.
			if ((int)m_cooldownType < k_cooldownReductionVfx.Length)
				vfx = CommonVfxSet.Get(k_cooldownReductionVfx[(int)m_cooldownType]);

			if (vfx != null)
				vfx.position = m_target.position;

			Demon.InterruptResult(new ActivateVfxResult(vfx));

			// Player-faction targets get the good color, all others the caution color. A message
			// with a category names the target as its object; otherwise the object is null.
			if (m_target.faction == Faction.Player)
			{
				if (category != string.Empty)
					MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_target, m_target, message, "!", string.Empty, category), MessageColor.Good);
				else
					MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_target, null, message, "!", string.Empty, category), MessageColor.Good);
			}
			else
			{
				if (category != string.Empty)
					MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_target, m_target, message, "!", string.Empty, category), MessageColor.Caution);
				else
					MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_target, null, message, "!", string.Empty, category), MessageColor.Caution);
			}
		}

		// Runs even when no message was shown, as long as the early checks passed.
		m_target.abilitySet.ReduceCooldown(m_cooldownType, m_amount);
		return true;
	}
}
