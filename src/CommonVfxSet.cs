/*
 * Keeps a single static table of visual-effect prefabs, filled by Awake from the serialized fields
 * of whichever CommonVfxSet instance wakes, and indexed by the numeric value of a CommonVfxId. Get
 * and PlayAtPosition read that table from anywhere without a reference to the component. Both
 * clone the stored prefab on every call rather than handing out the prefab itself. Get returns the
 * clone to its caller, while PlayAtPosition places it on a grid cell and passes it on wrapped in
 * an ActivateVfxResult. Awake has to have run before either static method is used, because until
 * then the table is empty.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Vfx/Common Vfx Set")]
public class CommonVfxSet : MonoBehaviour
{
	/// <summary>
	/// Shared by every instance and by both static methods, so it outlives any one component. The
	/// capacity of 156 equals the number of Add calls in Awake, one null placeholder plus 155
	/// fields, so filling it never makes the list grow.
	/// </summary>
	protected static List<Vfx> m_commonVfx = new List<Vfx>( 156 );

	/// <summary>
	/// Prefab slots are set in the Inspector. They are declared in the same order as the Adds in
	/// Awake, so a field's position in this list plus one is its table index: m_bodyDamage is 1 and
	/// m_darkDamage is 2. An unassigned field puts null into its slot.
	/// </summary>
	[SerializeField] protected Vfx m_bodyDamage;
	[SerializeField] protected Vfx m_darkDamage;
	[SerializeField] protected Vfx m_electricDamage;
	[SerializeField] protected Vfx m_fireDamage;
	[SerializeField] protected Vfx m_healthRecovery;
	[SerializeField] protected Vfx m_iceDamage;
	[SerializeField] protected Vfx m_impactDamage;
	[SerializeField] protected Vfx m_lightDamage;
	[SerializeField] protected Vfx m_matterDamage;
	[SerializeField] protected Vfx m_mindDamage;
	[SerializeField] protected Vfx m_pierceDamage;
	[SerializeField] protected Vfx m_slashDamage;
	[SerializeField] protected Vfx m_staminaRecovery;
	[SerializeField] protected Vfx m_staggerApplied;
	/// <summary>
	/// Index 15; the cloud effects run from here to m_deathCloud at 21.
	/// </summary>
	[SerializeField] protected Vfx m_warpOutCloud;
	[SerializeField] protected Vfx m_warpInCloud;
	[SerializeField] protected Vfx m_summonCloud;
	[SerializeField] protected Vfx m_unsummonCloud;
	[SerializeField] protected Vfx m_captureCloud;
	[SerializeField] protected Vfx m_preserveCloud;
	[SerializeField] protected Vfx m_deathCloud;
	/// <summary>
	/// m_distrustDebuff sits at 22, ahead of the cooldown effects at 23 through 32, not beside the
	/// other debuffs.
	/// </summary>
	[SerializeField] protected Vfx m_distrustDebuff;
	[SerializeField] protected Vfx m_luckCooldownDown;
	[SerializeField] protected Vfx m_breathCooldownDown;
	[SerializeField] protected Vfx m_presenceCooldownDown;
	[SerializeField] protected Vfx m_lightCooldownDown;
	[SerializeField] protected Vfx m_darkCooldownDown;
	[SerializeField] protected Vfx m_endureCooldownDown;
	[SerializeField] protected Vfx m_chargeCooldownDown;
	[SerializeField] protected Vfx m_heatCooldownDown;
	[SerializeField] protected Vfx m_coldCooldownDown;
	[SerializeField] protected Vfx m_voltageCooldownDown;
	/// <summary>
	/// Buff and debuff effects start here at index 33 and run to m_stoneDebuff at 70.
	/// </summary>
	[SerializeField] protected Vfx m_offenseBuff;
	[SerializeField] protected Vfx m_defenseBuff;
	[SerializeField] protected Vfx m_evasionBuff;
	[SerializeField] protected Vfx m_accuracyBuff;
	[SerializeField] protected Vfx m_speedBuff;
	[SerializeField] protected Vfx m_regenBuff;
	[SerializeField] protected Vfx m_inspireBuff;
	[SerializeField] protected Vfx m_offenseDebuff;
	[SerializeField] protected Vfx m_defenseDebuff;
	[SerializeField] protected Vfx m_evasionDebuff;
	[SerializeField] protected Vfx m_accuracyDebuff;
	[SerializeField] protected Vfx m_speedDebuff;
	/// <summary>
	/// The three poison levels sit next to each other at 45, 46 and 47.
	/// </summary>
	[SerializeField] protected Vfx m_poisonDebuff;
	[SerializeField] protected Vfx m_poisonPlusDebuff;
	[SerializeField] protected Vfx m_poisonPlusPlusDebuff;
	[SerializeField] protected Vfx m_infectDebuff;
	[SerializeField] protected Vfx m_stunDebuff;
	[SerializeField] protected Vfx m_shockDebuff;
	[SerializeField] protected Vfx m_chillDebuff;
	[SerializeField] protected Vfx m_guiltDebuff;
	[SerializeField] protected Vfx m_pariahDebuff;
	[SerializeField] protected Vfx m_sleepDebuff;
	[SerializeField] protected Vfx m_panicDebuff;
	[SerializeField] protected Vfx m_mendedDebuff;
	[SerializeField] protected Vfx m_agonyDebuff;
	[SerializeField] protected Vfx m_heroismBuff;
	[SerializeField] protected Vfx m_charmDebuff;
	[SerializeField] protected Vfx m_muteDebuff;
	[SerializeField] protected Vfx m_hexDebuff;
	[SerializeField] protected Vfx m_paralyzeDebuff;
	[SerializeField] protected Vfx m_igniteDebuff;
	/// <summary>
	/// The three held levels sit at 64, 65 and 66.
	/// </summary>
	[SerializeField] protected Vfx m_heldDebuff;
	[SerializeField] protected Vfx m_heldPlusDebuff;
	[SerializeField] protected Vfx m_heldPlusPlusDebuff;
	[SerializeField] protected Vfx m_blindDebuff;
	[SerializeField] protected Vfx m_meltingDebuff;
	[SerializeField] protected Vfx m_hardenDebuff;
	[SerializeField] protected Vfx m_stoneDebuff;
	/// <summary>
	/// Single-word text effects take indices 71 through 78.
	/// </summary>
	[SerializeField] protected Vfx m_weakText;
	[SerializeField] protected Vfx m_immuneText;
	[SerializeField] protected Vfx m_missText;
	[SerializeField] protected Vfx m_resistText;
	[SerializeField] protected Vfx m_blockText;
	[SerializeField] protected Vfx m_dodgeText;
	[SerializeField] protected Vfx m_parryText;
	[SerializeField] protected Vfx m_quickText;
	/// <summary>
	/// From here the fields come in Added/Removed pairs, with Added at an odd index and its Removed
	/// partner at the next even one. For example m_poisonAddedText is 79 and m_poisonRemovedText is
	/// 80, and the last pair is 151 and 152. Inserting a new pair keeps that parity for every later
	/// pair but still shifts their indices by two.
	/// </summary>
	[SerializeField] protected Vfx m_poisonAddedText;
	[SerializeField] protected Vfx m_poisonRemovedText;
	[SerializeField] protected Vfx m_poisonPlusAddedText;
	[SerializeField] protected Vfx m_poisonPlusRemovedText;
	[SerializeField] protected Vfx m_poisonPlusPlusAddedText;
	[SerializeField] protected Vfx m_poisonPlusPlusRemovedText;
	[SerializeField] protected Vfx m_infectAddedText;
	[SerializeField] protected Vfx m_infectRemovedText;
	[SerializeField] protected Vfx m_chillAddedText;
	[SerializeField] protected Vfx m_chillRemovedText;
	[SerializeField] protected Vfx m_shockAddedText;
	[SerializeField] protected Vfx m_shockRemovedText;
	[SerializeField] protected Vfx m_stunAddedText;
	[SerializeField] protected Vfx m_stunRemovedText;
	[SerializeField] protected Vfx m_regenAddedText;
	[SerializeField] protected Vfx m_regenRemovedText;
	[SerializeField] protected Vfx m_guiltAddedText;
	[SerializeField] protected Vfx m_guiltRemovedText;
	[SerializeField] protected Vfx m_pariahAddedText;
	[SerializeField] protected Vfx m_pariahRemovedText;
	[SerializeField] protected Vfx m_sleepAddedText;
	[SerializeField] protected Vfx m_sleepRemovedText;
	[SerializeField] protected Vfx m_panicAddedText;
	[SerializeField] protected Vfx m_panicRemovedText;
	[SerializeField] protected Vfx m_mendedAddedText;
	[SerializeField] protected Vfx m_mendedRemovedText;
	[SerializeField] protected Vfx m_agonyAddedText;
	[SerializeField] protected Vfx m_agonyRemovedText;
	[SerializeField] protected Vfx m_heroismAddedText;
	[SerializeField] protected Vfx m_heroismRemovedText;
	[SerializeField] protected Vfx m_charmAddedText;
	[SerializeField] protected Vfx m_charmRemovedText;
	[SerializeField] protected Vfx m_muteAddedText;
	[SerializeField] protected Vfx m_muteRemovedText;
	[SerializeField] protected Vfx m_hexAddedText;
	[SerializeField] protected Vfx m_hexRemovedText;
	[SerializeField] protected Vfx m_paralyzeAddedText;
	[SerializeField] protected Vfx m_paralyzeRemovedText;
	[SerializeField] protected Vfx m_igniteAddedText;
	[SerializeField] protected Vfx m_igniteRemovedText;
	[SerializeField] protected Vfx m_accuracyUpAddedText;
	[SerializeField] protected Vfx m_accuracyUpRemovedText;
	[SerializeField] protected Vfx m_defenseUpAddedText;
	[SerializeField] protected Vfx m_defenseUpRemovedText;
	[SerializeField] protected Vfx m_evasionUpAddedText;
	[SerializeField] protected Vfx m_evasionUpRemovedText;
	[SerializeField] protected Vfx m_offenseUpAddedText;
	[SerializeField] protected Vfx m_offenseUpRemovedText;
	[SerializeField] protected Vfx m_speedUpAddedText;
	[SerializeField] protected Vfx m_speedUpRemovedText;
	[SerializeField] protected Vfx m_accuracyDownAddedText;
	[SerializeField] protected Vfx m_accuracyDownRemovedText;
	[SerializeField] protected Vfx m_defenseDownAddedText;
	[SerializeField] protected Vfx m_defenseDownRemovedText;
	[SerializeField] protected Vfx m_evasionDownAddedText;
	[SerializeField] protected Vfx m_evasionDownRemovedText;
	[SerializeField] protected Vfx m_offenseDownAddedText;
	[SerializeField] protected Vfx m_offenseDownRemovedText;
	[SerializeField] protected Vfx m_speedDownAddedText;
	[SerializeField] protected Vfx m_speedDownRemovedText;
	[SerializeField] protected Vfx m_heldAddedText;
	[SerializeField] protected Vfx m_heldRemovedText;
	[SerializeField] protected Vfx m_heldPlusAddedText;
	[SerializeField] protected Vfx m_heldPlusRemovedText;
	[SerializeField] protected Vfx m_heldPlusPlusAddedText;
	[SerializeField] protected Vfx m_heldPlusPlusRemovedText;
	[SerializeField] protected Vfx m_blindAddedText;
	[SerializeField] protected Vfx m_blindRemovedText;
	[SerializeField] protected Vfx m_meltingAddedText;
	[SerializeField] protected Vfx m_meltingRemovedText;
	[SerializeField] protected Vfx m_hardenAddedText;
	[SerializeField] protected Vfx m_hardenRemovedText;
	[SerializeField] protected Vfx m_stoneAddedText;
	[SerializeField] protected Vfx m_stoneRemovedText;

	/// <summary>
	/// Index 153, directly after the last text pair.
	/// </summary>
	[SerializeField] protected Vfx m_negotiationEntityMover;

	/// <summary>
	/// Indices 154 and 155, the last two entries in the table.
	/// </summary>
	[SerializeField] protected Vfx m_castingEnemySense;
	[SerializeField] protected Vfx m_castingItemSense;

	/// <summary>
	/// The order of these Add calls is the lookup table. Each entry's index must equal the numeric
	/// value of its CommonVfxId member. Inserting, removing or reordering a line shifts every later
	/// effect onto the wrong identifier unless the enum changes the same way. Each run of Awake
	/// clears the list and fills it again, so lookups hit the last set added.
	/// </summary>
	public void Awake()
	{
		// Without this Clear, a second Awake would append after the existing entries, and every
		// enum index would still reach the first set's prefabs.
		m_commonVfx.Clear();
		// The null placeholder fills index 0 so that the first real effect lands at 1.
		m_commonVfx.Add( null );
		// Index 1; each following Add is one higher.
		m_commonVfx.Add( m_bodyDamage );
		m_commonVfx.Add( m_darkDamage );
		m_commonVfx.Add( m_electricDamage );
		m_commonVfx.Add( m_fireDamage );
		m_commonVfx.Add( m_healthRecovery );
		m_commonVfx.Add( m_iceDamage );
		m_commonVfx.Add( m_impactDamage );
		m_commonVfx.Add( m_lightDamage );
		m_commonVfx.Add( m_matterDamage );
		m_commonVfx.Add( m_mindDamage );
		m_commonVfx.Add( m_pierceDamage );
		m_commonVfx.Add( m_slashDamage );
		m_commonVfx.Add( m_staminaRecovery );
		m_commonVfx.Add( m_staggerApplied );
		m_commonVfx.Add( m_warpOutCloud );
		m_commonVfx.Add( m_warpInCloud );
		m_commonVfx.Add( m_summonCloud );
		m_commonVfx.Add( m_unsummonCloud );
		m_commonVfx.Add( m_captureCloud );
		m_commonVfx.Add( m_preserveCloud );
		m_commonVfx.Add( m_deathCloud );
		m_commonVfx.Add( m_distrustDebuff );
		m_commonVfx.Add( m_luckCooldownDown );
		m_commonVfx.Add( m_breathCooldownDown );
		m_commonVfx.Add( m_presenceCooldownDown );
		m_commonVfx.Add( m_lightCooldownDown );
		m_commonVfx.Add( m_darkCooldownDown );
		m_commonVfx.Add( m_endureCooldownDown );
		m_commonVfx.Add( m_chargeCooldownDown );
		m_commonVfx.Add( m_heatCooldownDown );
		m_commonVfx.Add( m_coldCooldownDown );
		m_commonVfx.Add( m_voltageCooldownDown );
		// Index 33.
		m_commonVfx.Add( m_offenseBuff );
		m_commonVfx.Add( m_defenseBuff );
		m_commonVfx.Add( m_evasionBuff );
		m_commonVfx.Add( m_accuracyBuff );
		m_commonVfx.Add( m_speedBuff );
		m_commonVfx.Add( m_regenBuff );
		m_commonVfx.Add( m_inspireBuff );
		m_commonVfx.Add( m_offenseDebuff );
		m_commonVfx.Add( m_defenseDebuff );
		m_commonVfx.Add( m_evasionDebuff );
		m_commonVfx.Add( m_accuracyDebuff );
		m_commonVfx.Add( m_speedDebuff );
		m_commonVfx.Add( m_poisonDebuff );
		m_commonVfx.Add( m_poisonPlusDebuff );
		m_commonVfx.Add( m_poisonPlusPlusDebuff );
		m_commonVfx.Add( m_infectDebuff );
		m_commonVfx.Add( m_stunDebuff );
		m_commonVfx.Add( m_shockDebuff );
		m_commonVfx.Add( m_chillDebuff );
		m_commonVfx.Add( m_guiltDebuff );
		m_commonVfx.Add( m_pariahDebuff );
		m_commonVfx.Add( m_sleepDebuff );
		m_commonVfx.Add( m_panicDebuff );
		m_commonVfx.Add( m_mendedDebuff );
		m_commonVfx.Add( m_agonyDebuff );
		m_commonVfx.Add( m_heroismBuff );
		m_commonVfx.Add( m_charmDebuff );
		m_commonVfx.Add( m_muteDebuff );
		m_commonVfx.Add( m_hexDebuff );
		m_commonVfx.Add( m_paralyzeDebuff );
		m_commonVfx.Add( m_igniteDebuff );
		m_commonVfx.Add( m_heldDebuff );
		m_commonVfx.Add( m_heldPlusDebuff );
		m_commonVfx.Add( m_heldPlusPlusDebuff );
		m_commonVfx.Add( m_blindDebuff );
		m_commonVfx.Add( m_meltingDebuff );
		m_commonVfx.Add( m_hardenDebuff );
		m_commonVfx.Add( m_stoneDebuff );
		// Index 71.
		m_commonVfx.Add( m_weakText );
		m_commonVfx.Add( m_immuneText );
		m_commonVfx.Add( m_missText );
		m_commonVfx.Add( m_resistText );
		m_commonVfx.Add( m_blockText );
		m_commonVfx.Add( m_dodgeText );
		m_commonVfx.Add( m_parryText );
		m_commonVfx.Add( m_quickText );
		// Index 79. As a trace, m_igniteAddedText is the 117th field added after the null, so it
		// sits at index 117.
		m_commonVfx.Add( m_poisonAddedText );
		m_commonVfx.Add( m_poisonRemovedText );
		m_commonVfx.Add( m_poisonPlusAddedText );
		m_commonVfx.Add( m_poisonPlusRemovedText );
		m_commonVfx.Add( m_poisonPlusPlusAddedText );
		m_commonVfx.Add( m_poisonPlusPlusRemovedText );
		m_commonVfx.Add( m_infectAddedText );
		m_commonVfx.Add( m_infectRemovedText );
		m_commonVfx.Add( m_chillAddedText );
		m_commonVfx.Add( m_chillRemovedText );
		m_commonVfx.Add( m_shockAddedText );
		m_commonVfx.Add( m_shockRemovedText );
		m_commonVfx.Add( m_stunAddedText );
		m_commonVfx.Add( m_stunRemovedText );
		m_commonVfx.Add( m_regenAddedText );
		m_commonVfx.Add( m_regenRemovedText );
		m_commonVfx.Add( m_guiltAddedText );
		m_commonVfx.Add( m_guiltRemovedText );
		m_commonVfx.Add( m_pariahAddedText );
		m_commonVfx.Add( m_pariahRemovedText );
		m_commonVfx.Add( m_sleepAddedText );
		m_commonVfx.Add( m_sleepRemovedText );
		m_commonVfx.Add( m_panicAddedText );
		m_commonVfx.Add( m_panicRemovedText );
		m_commonVfx.Add( m_mendedAddedText );
		m_commonVfx.Add( m_mendedRemovedText );
		m_commonVfx.Add( m_agonyAddedText );
		m_commonVfx.Add( m_agonyRemovedText );
		m_commonVfx.Add( m_heroismAddedText );
		m_commonVfx.Add( m_heroismRemovedText );
		m_commonVfx.Add( m_charmAddedText );
		m_commonVfx.Add( m_charmRemovedText );
		m_commonVfx.Add( m_muteAddedText );
		m_commonVfx.Add( m_muteRemovedText );
		m_commonVfx.Add( m_hexAddedText );
		m_commonVfx.Add( m_hexRemovedText );
		m_commonVfx.Add( m_paralyzeAddedText );
		m_commonVfx.Add( m_paralyzeRemovedText );
		m_commonVfx.Add( m_igniteAddedText );
		m_commonVfx.Add( m_igniteRemovedText );
		m_commonVfx.Add( m_accuracyUpAddedText );
		m_commonVfx.Add( m_accuracyUpRemovedText );
		m_commonVfx.Add( m_defenseUpAddedText );
		m_commonVfx.Add( m_defenseUpRemovedText );
		m_commonVfx.Add( m_evasionUpAddedText );
		m_commonVfx.Add( m_evasionUpRemovedText );
		m_commonVfx.Add( m_offenseUpAddedText );
		m_commonVfx.Add( m_offenseUpRemovedText );
		m_commonVfx.Add( m_speedUpAddedText );
		m_commonVfx.Add( m_speedUpRemovedText );
		m_commonVfx.Add( m_accuracyDownAddedText );
		m_commonVfx.Add( m_accuracyDownRemovedText );
		m_commonVfx.Add( m_defenseDownAddedText );
		m_commonVfx.Add( m_defenseDownRemovedText );
		m_commonVfx.Add( m_evasionDownAddedText );
		m_commonVfx.Add( m_evasionDownRemovedText );
		m_commonVfx.Add( m_offenseDownAddedText );
		m_commonVfx.Add( m_offenseDownRemovedText );
		m_commonVfx.Add( m_speedDownAddedText );
		m_commonVfx.Add( m_speedDownRemovedText );
		m_commonVfx.Add( m_heldAddedText );
		m_commonVfx.Add( m_heldRemovedText );
		m_commonVfx.Add( m_heldPlusAddedText );
		m_commonVfx.Add( m_heldPlusRemovedText );
		m_commonVfx.Add( m_heldPlusPlusAddedText );
		m_commonVfx.Add( m_heldPlusPlusRemovedText );
		m_commonVfx.Add( m_blindAddedText );
		m_commonVfx.Add( m_blindRemovedText );
		m_commonVfx.Add( m_meltingAddedText );
		m_commonVfx.Add( m_meltingRemovedText );
		m_commonVfx.Add( m_hardenAddedText );
		m_commonVfx.Add( m_hardenRemovedText );
		m_commonVfx.Add( m_stoneAddedText );
		// Index 152, the end of the Added/Removed pairs.
		m_commonVfx.Add( m_stoneRemovedText );

		m_commonVfx.Add( m_negotiationEntityMover );

		m_commonVfx.Add( m_castingEnemySense );
		// Index 155, the last entry; Count is now 156, matching the capacity given when the list
		// was created.
		m_commonVfx.Add( m_castingItemSense );
	}

	/// <summary>
	/// Returns a new instance cloned from the prefab stored at the id's index, so each call yields
	/// a separate object the caller owns; the stored prefab itself is never returned. For example,
	/// an id whose numeric value is 155 clones m_castingItemSense. An id at or past the table's
	/// Count, as when Awake has not run, throws from the list indexer.
	/// </summary>
	public static Vfx Get( CommonVfxId commonVfxId )
	{
		// None is screened before any indexing, whatever its numeric value, and yields null with
		// no clone made.
		if( commonVfxId != CommonVfxId.None )
		{
			// The as-cast yields null rather than throwing if the clone is not a Vfx.
			return GameObject.Instantiate( m_commonVfx[(int)commonVfxId] ) as Vfx;
		}

		return null;
	}

	/// <summary>
	/// Clones the same way Get does, places the clone at position and passes it on, so the caller
	/// keeps no reference to it. For None nothing is created or passed on, and with no return value
	/// the caller gets no sign of that.
	/// </summary>
	public static void PlayAtPosition( CommonVfxId commonVfxId, IVector2 position )
	{
		if( commonVfxId != CommonVfxId.None )
		{
			var vfx = GameObject.Instantiate( m_commonVfx[(int)commonVfxId] ) as Vfx;
			// Position is set before the hand-off, so the clone already sits on its cell when it
			// is passed on.
			vfx.position = position;

			Demon.InterruptResult( new ActivateVfxResult( vfx ) );
		}
	}
}
