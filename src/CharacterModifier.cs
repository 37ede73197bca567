/*
 * Applies a configured modifier to up to four capturable characters. It filters the targets and
 * checks growth thresholds and ability room. It then adds growth, resistance, health and speed
 * bonuses, grants random abilities, and stamps each target with this object's name, a shared
 * colour index and itself. The entity overloads narrow their input to characters and all end in
 * the LinkedList<Character> overload. The afterMarket flag changes the target filter, skips the
 * growth and ability-room checks, and queues granted abilities as a result instead of adding them
 * directly.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Entity/Other/Character Modifier")]
public class CharacterModifier : MonoBehaviour
{
	[SerializeField]
	protected int m_speedBonus;

	[SerializeField]
	protected int m_healthBonus = 20;

	[SerializeField]
	protected List<Ability> m_abilityList = new List<Ability>();

	/// <summary>
	/// Number of abilities Apply tries to grant; this is also counted against the nine-ability cap
	/// before anything is granted.
	/// </summary>
	[SerializeField]
	protected int m_abilitiesGranted = 2;

	/// <summary>
	/// Pool for the first granted ability when the targets lack a plain active ability of
	/// m_forceActiveOfType; see GetFirstLearnableAbilities.
	/// </summary>
	[SerializeField]
	protected List<Ability> m_firstAbilityList = new List<Ability>();

	/// <summary>
	/// ResistanceType.None turns off first-ability forcing, and the first pick then comes from the
	/// general list.
	/// </summary>
	[SerializeField]
	protected ResistanceType m_forceActiveOfType;

	[SerializeField]
	protected List<ResistanceType> m_resistanceBonuses = new List<ResistanceType>();

	[SerializeField]
	protected List<ResistanceType> m_immunityBonuses = new List<ResistanceType>();

	[SerializeField]
	protected int m_strengthGrowthBonus;

	[SerializeField]
	protected int m_magicGrowthBonus;

	[SerializeField]
	protected int m_vitalityGrowthBonus;

	[SerializeField]
	protected int m_agilityGrowthBonus;

	[SerializeField]
	protected int m_cunningGrowthBonus;

	/// <summary>
	/// Minimum growth rates that every target with attributes must already have for a normal Apply;
	/// CheckGrowthValidity compares against these.
	/// </summary>
	[SerializeField]
	protected int m_strengthGrowthNeeded;

	[SerializeField]
	protected int m_magicGrowthNeeded;

	[SerializeField]
	protected int m_vitalityGrowthNeeded;

	[SerializeField]
	protected int m_agilityGrowthNeeded;

	[SerializeField]
	protected int m_cunningGrowthNeeded;

	[SerializeField]
	protected Color32 m_tooltipTitleColor = new Color32(224, 224, 224, byte.MaxValue);

	[SerializeField]
	protected List<WeightedList> m_brandModifierLists = new List<WeightedList>();

	public int abilitiesGranted
	{
		get
		{
			return m_abilitiesGranted;
		}
	}

	public List<Ability> abilityList
	{
		get
		{
			return m_abilityList;
		}
	}

	public int agilityGrowthBonus
	{
		get
		{
			return m_agilityGrowthBonus;
		}
	}

	public List<WeightedList> brandModifierLists
	{
		get
		{
			return m_brandModifierLists;
		}
	}

	public int cunningGrowthBonus
	{
		get
		{
			return m_cunningGrowthBonus;
		}
	}

	public int healthBonus
	{
		get
		{
			return m_healthBonus;
		}
	}

	public int magicGrowthBonus
	{
		get
		{
			return m_magicGrowthBonus;
		}
	}

	public int speedBonus
	{
		get
		{
			return m_speedBonus;
		}
	}

	public int strengthGrowthBonus
	{
		get
		{
			return m_strengthGrowthBonus;
		}
	}

	public string tooltipText
	{
		get
		{
			// Looks up description text by this object's name, the same name Apply writes into
			// each target's prefix.
			return ModifierDescriptions.GetModifierDescription(base.name);
		}
	}

	public Color32 tooltipTitleColor
	{
		get
		{
			return m_tooltipTitleColor;
		}
	}

	public int vitalityGrowthBonus
	{
		get
		{
			return m_vitalityGrowthBonus;
		}
	}

	/// <summary>
	/// A non-Character entity yields an empty list, so the result is false and nothing changes.
	/// </summary>
	public bool Apply(Entity entity, bool afterMarket, bool grantAbilities)
	{
		LinkedList<Character> characters = new LinkedList<Character>();
		if (entity is Character)
		{
			characters.AddLast(entity as Character);
		}
		return Apply(characters, afterMarket, grantAbilities);
	}

	public bool Apply(LinkedList<Entity> entities, bool afterMarket, bool grantAbilities)
	{
		LinkedList<Character> characters = new LinkedList<Character>();
		foreach (Entity entity in entities)
		{
			if (entity is Character)
			{
				characters.AddLast(entity as Character);
			}
		}
		return Apply(characters, afterMarket, grantAbilities);
	}

	/// <summary>
	/// Every check that can return false runs before the first change at ApplyGrowthBonuses, so a
	/// false result leaves all characters untouched.
	/// </summary>
	public bool Apply(LinkedList<Character> characters, bool afterMarket, bool grantAbilities)
	{
		LinkedList<Character> targets = new LinkedList<Character>();
		foreach (Character character in characters)
		{
			// Normal application takes capturable, non-unique characters. afterMarket takes
			// capturable characters whose prefix is still empty, so characters already stamped by
			// a modifier are skipped.
			if (!afterMarket)
			{
				if (character.captureable != null && !character.unique)
				{
					targets.AddLast(character);
				}
			}
			else if (character.captureable != null && character.prefix == string.Empty)
			{
				targets.AddLast(character);
			}
		}
		if (targets.Count <= 0)
		{
			return false;
		}
		// More than four candidates are cut to four, picked at random without repeats; for
		// example, from six candidates four distinct ones are kept and two get nothing.
		if (targets.Count > 4)
		{
			LinkedList<Character> picked = new LinkedList<Character>();
			List<Character> candidates = new List<Character>(targets);
			while (picked.Count < 4 && candidates.Count > 0)
			{
				int index = Random.Range(0, candidates.Count);
				picked.AddLast(candidates[index]);
				candidates.RemoveAt(index);
			}
			targets = picked;
		}
		if (!afterMarket && !CheckGrowthValidity(targets))
		{
			return false;
		}
		// Both lists leave out abilities that any target already knows, so every granted ability
		// is new to every target.
		List<Ability> firstLearnableAbilities = GetFirstLearnableAbilities(targets);
		List<Ability> learnableAbilities = GetLearnableAbilities(targets);
		if (!afterMarket && grantAbilities)
		{
			if (firstLearnableAbilities.Count < 0)
			{
				return false;
			}
			if (learnableAbilities.Count < m_abilitiesGranted)
			{
				return false;
			}
			foreach (Character target in targets)
			{
				// Each target needs an ability set with room: for example, 8 known plus 2 granted
				// is 10, which is over 9, so the whole Apply fails.
				if (target.abilitySet == null || target.abilitySet.abilityCount + m_abilitiesGranted > 9)
				{
					return false;
				}
			}
		}
		ApplyGrowthBonuses(targets);
		ApplyResistanceBonuses(targets);
		foreach (Character target in targets)
		{
			if (target.attributes != null)
			{
				target.attributes.healthModifier += m_healthBonus;
				target.attributes.speedModifier += m_speedBonus;
			}
		}
		LinkedList<Ability> grantedAbilities = new LinkedList<Ability>();
		if (grantAbilities)
		{
			// The first pick comes from the first-ability list and later picks from the general
			// list. If the first list is empty, the condition fails at i = 0 and nothing is
			// granted. Example: granting 2 with a first list [A, B] and learnable [A, C, D] may
			// pick A, removing it from both lists, then pick C or D.
			for (int i = 0; i < m_abilitiesGranted && (firstLearnableAbilities.Count > 0 || i != 0) && learnableAbilities.Count > 0; i++)
			{
				int pick = 0;
				if (i == 0)
				{
					pick = Random.Range(0, firstLearnableAbilities.Count);
					grantedAbilities.AddLast(firstLearnableAbilities[pick]);
					// Taking the first pick out of the general list stops it from being granted
					// twice; Remove does nothing if the pick is not there.
					learnableAbilities.Remove(firstLearnableAbilities[pick]);
					firstLearnableAbilities.RemoveAt(pick);
				}
				else
				{
					pick = Random.Range(0, learnableAbilities.Count);
					grantedAbilities.AddLast(learnableAbilities[pick]);
					learnableAbilities.RemoveAt(pick);
				}
			}
		}
		foreach (Character target in targets)
		{
			if (target.abilitySet == null)
			{
				continue;
			}
			if (!afterMarket)
			{
				foreach (Ability ability in grantedAbilities)
				{
					target.abilitySet.AddAbility(ability);
				}
				// Non-player targets whose ability set is a maximum health drainer also gain 12 to
				// 25 percent of base maximum health, because the int Range excludes 26. For
				// example, base 80 at 20 percent adds 16.
				if (target.faction != Faction.Player && target.abilitySet.maximumHealthDrainer && target.damageable != null)
				{
					int healthBonusPercent = Random.Range(12, 26);
					target.damageable.AdjustMaximumHealthModifier(target, target.damageable.baseMaximumHealth * healthBonusPercent / 100, false, false);
				}
			}
			else
			{
				// After market, each target gets a queued result holding its own copy of the
				// granted list, rather than having the abilities added here.
				Demon.QueueResult(new GiveAbilityResult(target, target, new List<Ability>(grantedAbilities), true));
			}
		}
		// One colour index is shared by all targets; the int Range starts at 1 and excludes the
		// count, so index 0 is never chosen here.
		int colour = Random.Range(1, CharacterMaterialSet.GetMaterialCount());
		foreach (Character target in targets)
		{
			target.prefix = base.name;
			target.alternateColor = colour;
			target.passedModifier = this;
		}
		// Damageable stats are refreshed last, after every attribute and modifier change; only
		// normal application restores full health.
		foreach (Character target in targets)
		{
			if (target.damageable != null)
			{
				target.damageable.UpdateFromAttributes();
				if (!afterMarket)
				{
					target.FullyHeal();
				}
			}
		}
		return true;
	}

	protected void ApplyGrowthBonuses(LinkedList<Character> characters)
	{
		foreach (Character character in characters)
		{
			if (character.attributes != null)
			{
				character.attributes.strengthGrowthRate += m_strengthGrowthBonus;
				character.attributes.magicGrowthRate += m_magicGrowthBonus;
				character.attributes.vitalityGrowthRate += m_vitalityGrowthBonus;
				character.attributes.agilityGrowthRate += m_agilityGrowthBonus;
				character.attributes.cunningGrowthRate += m_cunningGrowthBonus;
				// Allocation is reset once per character, after all five growth rates have been
				// raised.
				character.attributes.ResetAllocation();
			}
		}
	}

	protected void ApplyResistanceBonuses(LinkedList<Character> characters)
	{
		foreach (Character character in characters)
		{
			if (character.resistances != null)
			{
				foreach (ResistanceType resistanceBonuse in m_resistanceBonuses)
				{
					// A resistance bonus never downgrades an existing immunity. Immunities are set
					// afterwards, so a type that appears in both lists ends up immune.
					if (character.resistances.GetResistanceLevel(resistanceBonuse) != ResistanceLevel.Immune)
					{
						character.resistances.SetResistanceLevel(resistanceBonuse, ResistanceLevel.Resistant);
					}
				}
				foreach (ResistanceType immunityBonuse in m_immunityBonuses)
				{
					character.resistances.SetResistanceLevel(immunityBonuse, ResistanceLevel.Immune);
				}
			}
		}
	}

	/// <summary>
	/// Characters without attributes are skipped; a single target below any threshold fails the
	/// whole group.
	/// </summary>
	protected bool CheckGrowthValidity(LinkedList<Character> characters)
	{
		foreach (Character character in characters)
		{
			if (character.attributes == null)
			{
				continue;
			}
			if (character.attributes.strengthGrowthRate < m_strengthGrowthNeeded)
			{
				return false;
			}
			if (character.attributes.magicGrowthRate < m_magicGrowthNeeded)
			{
				return false;
			}
			if (character.attributes.vitalityGrowthRate < m_vitalityGrowthNeeded)
			{
				return false;
			}
			if (character.attributes.agilityGrowthRate < m_agilityGrowthNeeded)
			{
				return false;
			}
			if (character.attributes.cunningGrowthRate < m_cunningGrowthNeeded)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Returns the general learnable list when forcing is off, or when every target already knows
	/// an active ability of the forced type that has no reaction triggers. Otherwise it returns the
	/// first-ability pool minus any ability a target already knows.
	/// </summary>
	protected List<Ability> GetFirstLearnableAbilities(LinkedList<Character> characters)
	{
		if (m_forceActiveOfType == ResistanceType.None)
		{
			return GetLearnableAbilities(characters);
		}
		bool allHaveForcedType = true;
		foreach (Character character in characters)
		{
			bool hasForcedType = false;
			foreach (Ability ability in character.abilitySet.GetAllLearnedAbilities())
			{
				ActiveAbility activeAbility = ability as ActiveAbility;
				if (activeAbility != null && activeAbility.reactionTriggers.Count == 0 && activeAbility.resistanceType == m_forceActiveOfType)
				{
					hasForcedType = true;
					break;
				}
			}
			if (!hasForcedType)
			{
				allHaveForcedType = false;
				break;
			}
		}
		if (allHaveForcedType)
		{
			return GetLearnableAbilities(characters);
		}
		List<Ability> firstAbilities = new List<Ability>();
		foreach (Ability firstAbility in m_firstAbilityList)
		{
			bool known = false;
			foreach (Character character in characters)
			{
				if (character.abilitySet != null && character.abilitySet.Contains(firstAbility))
				{
					known = true;
					break;
				}
			}
			if (!known)
			{
				firstAbilities.Add(firstAbility);
			}
		}
		return firstAbilities;
	}

	protected List<Ability> GetLearnableAbilities(LinkedList<Character> characters)
	{
		List<Ability> learnable = new List<Ability>();
		foreach (Ability ability in m_abilityList)
		{
			bool known = false;
			foreach (Character character in characters)
			{
				if (character.abilitySet != null && character.abilitySet.Contains(ability))
				{
					known = true;
					break;
				}
			}
			if (!known)
			{
				learnable.Add(ability);
			}
		}
		return learnable;
	}

	/// <summary>
	/// These report only the configured lists, not what a character already resists.
	/// </summary>
	public bool GrantsResistanceTo(ResistanceType type)
	{
		return m_resistanceBonuses.Contains(type);
	}

	public bool GrantsImmunityTo(ResistanceType type)
	{
		return m_immunityBonuses.Contains(type);
	}
}
