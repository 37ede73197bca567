/*
 * Defines abilities as components whose classification and cooldowns derive from other data.
 * CooldownData pairs a cooldown type with an amount. Ability reads its Effect components on the
 * same GameObject for its yes/no flags. GetCooldownsForUser turns the serialized base cooldowns
 * into per-user amounts. Every cooldown query and both text writers go through that adjusted list,
 * so a cooldown the user's passives remove is invisible to all of them. Amounts are shown to the
 * player as ceil(amount / 10).
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class CooldownData
{
	[SerializeField] protected CooldownType m_cooldownType;
	[SerializeField] protected int m_cooldownAmount;

	public CooldownData(CooldownType cooldownType, int cooldownAmount)
	{
		m_cooldownType = cooldownType;
		m_cooldownAmount = cooldownAmount;
	}
	public CooldownType type{ get{ return m_cooldownType; } }
	public int amount{ get{ return m_cooldownAmount; } }
}
public abstract class Ability : MonoBehaviour
{
	[SerializeField] protected ResistanceType m_resistanceType;
	[SerializeField] protected List<CooldownData> m_cooldowns = new List<CooldownData>();
	/// <summary>
	/// Each flag property calls GetComponents on every access and is true as soon as any attached
	/// Effect reports the same flag, and false when there are no effects.
	/// </summary>
	public bool aggro{ get{ Effect[] effects = GetComponents<Effect>(); foreach(Effect effect in effects){ if(effect.aggro) return true; } return false; } }
	public bool buffing{ get{ Effect[] effects = GetComponents<Effect>(); foreach(Effect effect in effects){ if(effect.buffing) return true; } return false; } }
	public bool damaging{ get{ Effect[] effects = GetComponents<Effect>(); foreach(Effect effect in effects){ if(effect.damaging) return true; } return false; } }
	public bool debuffing{ get{ Effect[] effects = GetComponents<Effect>(); foreach(Effect effect in effects){ if(effect.debuffing) return true; } return false; } }
	/// <summary>
	/// The description is looked up by the GameObject's name, not by type.
	/// </summary>
	public string description{ get{ return AbilityDescriptions.GetAbilityDescription(name); } }
	public bool directlyDamaging{ get{ Effect[] effects = GetComponents<Effect>(); foreach(Effect effect in effects){ if(effect.directlyDamaging) return true; } return false; } }
	public Effect[] effects{ get{ return GetComponents<Effect>(); } }
	public bool helpful
	{ 
		get
		{	
			Effect[] effects = GetComponents<Effect>();
			foreach(Effect effect in effects){ if(effect.helpful) return true; }
			return false;
		} 
	}
	public bool hostile
	{ 
		get
		{	
			Effect[] effects = GetComponents<Effect>();
			foreach(Effect effect in effects){ if(effect.hostile) return true; }
			return false;
		} 
	}
	public bool movement{ get{ Effect[] effects = GetComponents<Effect>(); foreach(Effect effect in effects){ if(effect.movement) return true; } return false; } }
	public ResistanceType resistanceType{ get{ return m_resistanceType; } }
	public bool restorative{ get{ Effect[] effects = GetComponents<Effect>(); foreach(Effect effect in effects){ if(effect.restorative) return true; } return false; } }
	
	/// <summary>
	/// Builds new CooldownData objects so the serialized m_cooldowns entries are never changed.
	/// Passive adjustments run first and floor at 10. The heroic halving and the Summoner reduction
	/// run after them and have no floor, so results can drop below 10. Summoner example:
	/// auxPowerLevel 2 gives 34 percent off, so 100 becomes 66; level 3 or more hits the 50 percent
	/// cap. With a null user the amounts pass through unchanged, and negatives are clamped to 0.
	/// </summary>
	public virtual List<CooldownData> GetCooldownsForUser(Entity user)
	{
		List<CooldownData> baseCooldownList = new List<CooldownData>(m_cooldowns);
		List<CooldownData> adjustedCooldownList = new List<CooldownData>();
		foreach(CooldownData cooldown in baseCooldownList)
		{
			int amount = cooldown.amount;
			if(user != null)
			{
				if(user.abilitySet != null)
				{
					if(user.abilitySet.HasPassiveFlag(PassiveFlag.Channeler) && cooldown.type == CooldownType.Miracle)
					{
						amount = (amount * 50) / 100;
						if(amount < 10){ amount = 10; }
					}
					// Charisma only applies while the user is at 51 percent health or more.
					if(user.abilitySet.HasPassiveFlag(PassiveFlag.Charisma) && user.damageable != null && user.damageable.percentHealth >= 51 && cooldown.type == CooldownType.Presence)
					{
						amount = (amount * 67) / 100;
						if(amount < 10){ amount = 10; }
					}
					if(user.abilitySet.HasPassiveFlag(PassiveFlag.Spellbinder) && cooldown.type == CooldownType.Cantrip)
					{
						amount -= 10;
						if(amount < 10){ amount = 10; }
					}
					if(user.abilitySet.HasPassiveFlag(PassiveFlag.Priesthood))
					{
						if(cooldown.type == CooldownType.Light || cooldown.type == CooldownType.Dark)
						{
							// `continue` skips the Add, so a Light or Dark cooldown of 10 or less
							// is dropped from the list entirely, not kept as 0.
							amount -= 10; if(amount <= 0) continue;
						}
					}
				}
				if(user.heroic)
				{
					amount = (amount * 50) / 100;
				}
				Summoner summoner = user as Summoner;
				if(summoner != null)
				{
					amount = (amount * (100 - Mathf.Min(50, summoner.auxPowerLevel * 17))) / 100;
				}
			}
			if(amount < 0) amount = 0;
			adjustedCooldownList.Add(new CooldownData(cooldown.type, amount));
		}
		return adjustedCooldownList;
	}
	/// <summary>
	/// Like the other Has queries, this checks the adjusted list, so the result can differ per
	/// user.
	/// </summary>
	public bool HasBasicCooldownForUser(Entity user)
	{
		List<CooldownData> cooldowns = GetCooldownsForUser(user);
		foreach(CooldownData cooldown in cooldowns)
		{
			if(AbilitySet.k_timeBasedCooldowns.Contains(cooldown.type)) return true;
		}
		return false;
	}
	public bool HasAdvancedCooldownsForUser(Entity user)
	{
		List<CooldownData> cooldowns = GetCooldownsForUser(user);
		foreach(CooldownData cooldown in cooldowns)
		{
			if(AbilitySet.k_peakFormTimeBasedCooldowns.Contains(cooldown.type)) return true;
			if(AbilitySet.k_killBasedCooldowns.Contains(cooldown.type)) return true;
		}
		return false;
	}
	public bool HasKillBasedCooldownsForUser(Entity user)
	{
		List<CooldownData> cooldowns = GetCooldownsForUser(user);
		foreach(CooldownData cooldown in cooldowns)
		{
			if(AbilitySet.k_killBasedCooldowns.Contains(cooldown.type)) return true;
		}
		return false;
	}
	public bool HasCooldownOfTypeForUser(CooldownType targetType, Entity user)
	{
		List<CooldownData> cooldowns = GetCooldownsForUser(user);
		foreach(CooldownData cooldown in cooldowns)
		{
			if(cooldown.type == targetType) return true;
		}
		return false;
	}
	public bool HasEffectOfType<T>() where T : Effect
	{
		if(GetComponent<T>() != null) return true;
		return false;
	}
	/// <summary>
	/// Each amount prints rounded up to tens, so 25 shows as 3 and 10 shows as 1. Each type is
	/// drawn in its colour from k_cooldownColors, indexed by enum value.
	/// </summary>
	public void WriteCooldownData(TextArea textArea, Entity user)
	{
		List<CooldownData> cooldowns = new List<CooldownData>(GetCooldownsForUser(user));
		if(cooldowns.Count == 0) return;
		textArea.SetTextColor(TextArea.k_defaultTextColor);
		if(cooldowns.Count == 1)  textArea.Write("Cooldown Type: ");
		else textArea.Write("Cooldown Types: ");
		string txt = string.Empty;
		foreach(CooldownData cooldown in cooldowns)
		{
			textArea.SetTextColor(AbilitySet.k_cooldownColors[(int)cooldown.type]);
			txt += cooldown.type.ToString() + " (" + ((cooldown.amount + 9) / 10).ToString() + ")";
			// When an entry does not fit, it wraps to a new line indented to the label's width: 15
			// characters for the singular label, 16 for the plural. After the first entry, txt
			// starts with ", " so wrapped entries keep their separator.
			if(!textArea.WriteIfRoomOnThisLine(txt)){ textArea.NewLine(false); if(cooldowns.Count == 1){ textArea.Write("               "); } else textArea.Write("              : "); textArea.Write(txt); }
			txt = ", ";
		}
		return;
	}
	/// <summary>
	/// Clears the area, then finds the largest live cooldown the AbilitySet holds among this
	/// ability's adjusted types; on a tie the first type is kept. CooldownType.Count marks that
	/// nothing was found. It shows up to 99 in two padded characters. Peak-form cooldowns turn
	/// yellow when they cannot currently tick down, and kill- or new-level-based ones are red. A
	/// type in none of the lists writes nothing but is still returned. The return value is the raw
	/// amount, 0 when nothing is pending.
	/// </summary>
	public int WriteCooldownTimer(TextArea textArea, AbilitySet abilitySet)
	{
		textArea.Clear();
		int cooldown = 0;
		CooldownType cooldownType = CooldownType.Count;
		List<CooldownData> cooldowns = new List<CooldownData>();
		cooldowns = GetCooldownsForUser(abilitySet.entity);
		foreach(CooldownData data in cooldowns)
		{
			int testCooldown = abilitySet.GetCooldownAmount(data.type);
			if(testCooldown > cooldown)
			{
				cooldown = testCooldown;
				cooldownType = data.type;
			}
		}
		if(cooldown > 0)
		{
			if(AbilitySet.k_timeBasedCooldowns.Contains(cooldownType))
			{
				textArea.SetTextColor(TextArea.k_defaultTextColor);
				textArea.Write(Mathf.Min(99, ((cooldown + 9) / 10)).ToString().PadLeft(2));
			}
			else if(AbilitySet.k_peakFormTimeBasedCooldowns.Contains(cooldownType))
			{
				if(abilitySet.canDecrementPeakCooldowns) textArea.SetTextColor(TextArea.k_defaultTextColor); else textArea.SetTextColor(new Color32(224, 224, 0, 255));
				textArea.Write(Mathf.Min(99, ((cooldown + 9) / 10)).ToString().PadLeft(2));
			}
			else if(AbilitySet.k_killBasedCooldowns.Contains(cooldownType) || AbilitySet.k_newLevelBasedCooldowns.Contains(cooldownType))
			{
				textArea.SetTextColor(new Color32(255, 32, 32, 255));
				textArea.Write(Mathf.Min(99, ((cooldown + 9) / 10)).ToString().PadLeft(2));
			}
		}
		return cooldown;
	}
}
