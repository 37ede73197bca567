/*
 * Collects 47 serialized ability references into one static list during Awake, so any code can
 * look one up by CommonAbilityId through the static Get. The list's order is the lookup key: Get
 * casts the id to int and indexes the list, so the Add sequence in Awake must match the numeric
 * values of CommonAbilityId. Get works only after some instance's Awake has run; before that the
 * list is empty, and indexing it throws ArgumentOutOfRangeException.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Ability/Common Ability Set")]
public class CommonAbilitySet : MonoBehaviour
{
	/// <summary>
	/// Each field is assigned in the inspector. An unassigned field still takes its slot in the
	/// list as null, so every later id keeps its position.
	/// </summary>
	[SerializeField] protected ActiveAbility m_basicPass;
	[SerializeField] protected ActiveAbility m_basicHalfPass;
	[SerializeField] protected ActiveAbility m_basicMove;
	[SerializeField] protected ActiveAbility m_usePortal;
	[SerializeField] protected ActiveAbility m_link;
	[SerializeField] protected ActiveAbility m_summon;
	[SerializeField] protected ActiveAbility m_unsummon;
	[SerializeField] protected ActiveAbility m_transmutations;
	[SerializeField] protected ActiveAbility m_codexDaemonium;
	[SerializeField] protected ActiveAbility m_copyAbility;
	[SerializeField] protected ActiveAbility m_deleteAbility;
	[SerializeField] protected ActiveAbility m_consumeDemon;
	[SerializeField] protected ActiveAbility m_fuseDemons;
	[SerializeField] protected ActiveAbility m_reviveDemon;
	[SerializeField] protected ActiveAbility m_deleteDemon;
	[SerializeField] protected ActiveAbility m_revelation;
	[SerializeField] protected ActiveAbility m_soulArmor;
	[SerializeField] protected ActiveAbility m_transposeSoul;
	[SerializeField] protected ActiveAbility m_enemyLure;
	[SerializeField] protected ActiveAbility m_callDemon;
	[SerializeField] protected ActiveAbility m_levelUp;
	[SerializeField] protected ActiveAbility m_alterSelf;
	[SerializeField] protected ActiveAbility m_upgradeRelic;
	[SerializeField] protected ActiveAbility m_command;
	[SerializeField] protected ActiveAbility m_focusFire;
	[SerializeField] protected ActiveAbility m_allOutAttack;
	[SerializeField] protected ActiveAbility m_cancelCommand;
	[SerializeField] protected ActiveAbility m_get;
	[SerializeField] protected ActiveAbility m_interact;
	[SerializeField] protected ActiveAbility m_useItem;
	[SerializeField] protected ActiveAbility m_brands;
	[SerializeField] protected ActiveAbility m_applyBrand;
	[SerializeField] protected ActiveAbility m_removeBrand;
	[SerializeField] protected ActiveAbility m_deleteBrand;
	[SerializeField] protected ActiveAbility m_scanBrand;
	[SerializeField] protected ActiveAbility m_refineBrand;
	[SerializeField] protected ActiveAbility m_createBrand;
	[SerializeField] protected ActiveAbility m_rest;
	[SerializeField] protected ActiveAbility m_explore;
	[SerializeField] protected ActiveAbility m_portalTravel;
	[SerializeField] protected ActiveAbility m_viewParty;
	[SerializeField] protected ActiveAbility m_examine;
	[SerializeField] protected ActiveAbility m_viewMap;

	// Active Abilities
	[SerializeField] protected ActiveAbility m_firstBloodBonus;
	/// <summary>
	/// Together with m_firstBloodBonus, these fields take list indices 43 to 46, after the 43
	/// entries above.
	/// </summary>
	[SerializeField] protected ActiveAbility m_boltChain;
	[SerializeField] protected ActiveAbility m_leadership;
	[SerializeField] protected ActiveAbility m_thunderwave;

	/// <summary>
	/// Static, so every instance's Awake fills the same list. A second instance, or a reload,
	/// clears and refills it with its own entries.
	/// </summary>
	protected static List<ActiveAbility> m_commonAbilities = new List<ActiveAbility>(47);

	// Awake is called when the script instance is being loaded
	public void Awake ()
	{	
		// Clearing first keeps indices starting at 0 when Awake runs again. Without it, a second
		// run would append 47 more entries while Get kept returning the first set. The initial
		// capacity of 47 matches the number of Add calls here.
		m_commonAbilities.Clear ();
		// Add all of the Ability Labels to the list
		m_commonAbilities.Add (m_basicPass);
		m_commonAbilities.Add (m_basicHalfPass);
		m_commonAbilities.Add (m_basicMove);
		m_commonAbilities.Add (m_usePortal);
		m_commonAbilities.Add (m_link);
		m_commonAbilities.Add (m_summon);
		m_commonAbilities.Add (m_unsummon);
		m_commonAbilities.Add (m_transmutations);
		m_commonAbilities.Add (m_codexDaemonium);
		m_commonAbilities.Add (m_copyAbility);
		m_commonAbilities.Add (m_deleteAbility);
		m_commonAbilities.Add (m_consumeDemon);
		m_commonAbilities.Add (m_fuseDemons);
		m_commonAbilities.Add (m_reviveDemon);
		m_commonAbilities.Add (m_deleteDemon);
		m_commonAbilities.Add (m_revelation);
		m_commonAbilities.Add (m_soulArmor);
		m_commonAbilities.Add (m_transposeSoul);
		m_commonAbilities.Add (m_enemyLure);
		m_commonAbilities.Add (m_callDemon);
		m_commonAbilities.Add (m_levelUp);
		m_commonAbilities.Add (m_alterSelf);
		m_commonAbilities.Add (m_upgradeRelic);
		m_commonAbilities.Add (m_command);
		m_commonAbilities.Add (m_focusFire);
		m_commonAbilities.Add (m_allOutAttack);
		m_commonAbilities.Add (m_cancelCommand);
		m_commonAbilities.Add (m_get);
		m_commonAbilities.Add (m_interact);
		m_commonAbilities.Add (m_useItem);
		m_commonAbilities.Add (m_brands);
		m_commonAbilities.Add (m_applyBrand);
		m_commonAbilities.Add (m_removeBrand);
		m_commonAbilities.Add (m_deleteBrand);
		m_commonAbilities.Add (m_scanBrand);
		m_commonAbilities.Add (m_refineBrand);
		m_commonAbilities.Add (m_createBrand);
		m_commonAbilities.Add (m_rest);
		m_commonAbilities.Add (m_explore);
		m_commonAbilities.Add (m_portalTravel);
		m_commonAbilities.Add (m_viewParty);
		m_commonAbilities.Add (m_examine);
		m_commonAbilities.Add (m_viewMap);
		m_commonAbilities.Add (m_firstBloodBonus);
		m_commonAbilities.Add (m_boltChain);
		m_commonAbilities.Add (m_leadership);
		m_commonAbilities.Add (m_thunderwave);
	}

	/// <summary>
	/// An id whose int value is negative, or 47 or more, throws from the list indexer, and a slot
	/// left unassigned returns null.
	/// </summary>
	public static ActiveAbility Get (CommonAbilityId commonAbilityId)
	{
		return m_commonAbilities [(int)commonAbilityId];
	}

}
