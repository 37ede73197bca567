/*
 * Component holding the passive flags and extra conditional effects an entity gains, plus shared
 * tuning constants and static helpers for passive rules. GetFlags and GetAddedEffects return the
 * configured lists unless the component is set to switch off while the entity has a
 * passive-disabling enchantment. The static helpers roll the cooldowns that follow a lucky dodge
 * or a glacial shell block, using the same share-of-chance calculation and the same heroic and
 * Summoner reductions. They also compute the warmth bonus from nearby ignited characters.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Effect/Passive Benefit")]
public class PassiveBenefit : MonoBehaviour {
	
	/// <summary>
	/// Tuning values for passive rules; the helpers in this class read the lucky dodge, glacial
	/// shell and warmth entries.
	/// </summary>
	public const int k_broadTypeBlockChance = 20;
	public const int k_diehardBaseCooldownChance = 10;
	public const int k_diehardAddedCooldownChance = 3;
	public const int k_diehardCooldownDuration = 60;
	public const int k_evadeStepDodgeChance = 25;
	public const int k_juggernautDefenseBonus = 25;
	public const int k_juggernautEnergyPerPercent = 67;
	public const int k_luckyDodgeChance = 20;
	public const int k_luckyDodgeCooldownDuration = 30;
	public const int k_mobCoverDodgeChance = 15;
	public const int k_swiftnessMovementDiscount = 20;
	public const int k_parryChance = 33;
	public const int k_specificTypeBlockChance = 33;
	public const int k_tirelessStaminaBoostAmount = 25;
	public const int k_vigorousStaminaRegenAmount = 50;
	public const int k_gluttonyDrainBoost = 50;
	public const int k_charismaCooldownReduction = 33;
	public const int k_bloodlustStaminaRecovery = 5;
	public const int k_evasionDodgeChance = 10;
	public const int k_deepChillDurationIncrease = 30;
	public const int k_tormentorStaminaRecovery = 5;
	public const int k_firestarterIgniteChanceIncrease = 50;
	public const int k_greekFireDurationIncrease = 30;
	public const int k_warmthBaseNumerator = 120;
	public const int k_warmthBaseDenominator = 4;
	public const int k_warmthNumeratorIncrement = 12;
	public const int k_warmthDenominatorIncrement = 1;
	public const int k_warmthHealthMultiplier = 10;
	public const int k_highVoltageShockChanceIncrease = 50;
	public const int k_dreamstalkerDamageBonus = 50;
	public const int k_dessicationExhaustBonus = 50;
	public const int k_innocenceAttackEffect = 33;
	public const int k_innocenceStatusEffect = 16;
	public const int k_spellbinderCooldownReduction = 10;
	public const int k_sharePainMaximumBonus = 50;
	public const int k_bravadoCooldownReduction = 5;
	public const int k_mindReaderBonus = 13;
	public const int k_oppressorBonus = 25;
	public const int k_bloodthristBonus = 25;
	public const int k_malleableHealBonus = 25;
	public const int k_blessWeaverDiscount = 5;
	public const int k_galvanizeStaminaRecovery = 30;
	public const int k_lifeGiverDiscount = 5;
	public const int k_stoneStanceBlockChance = 15;
	public const int k_twilightDiscount = 10;
	public const int k_heartRepeatDiscount = 5;
	public const int k_frostArmorDefenseBonus = 25;
	public const int k_ritualistTriggerAmount = 20;
	public const int k_ritualistDiscount = 5;
	public const int k_vengefulRefresh = 3;
	public const int k_reaperMienBonus = 50;
	public const int k_stormfrontBaseShockChanceIncrease = 87;
	public const int k_stormfrontShockChanceDecrement = 12;
	public const int k_mobilityMovementDiscount = 30;
	public const int k_eternalGloryCooldownDuration = 900;
	public const int k_priesthoodCooldownReduction = 10;
	public const int k_exorcistMienDamageBonus = 20;
	public const int k_demonMienDamageBonus = 20;
	public const int k_firewallMinimumHealthPercent = 50;
	public const int k_firewallResistancePerPercent = 8;
	public const int k_fullPowerShockBonus = 200;
	public const int k_icyShieldBlockChance = 25;
	public const int k_mistShroudBlockChance = 25;
	public const int k_stormcallerBonusAccuracy = 15;
	public const int k_glacialShellBlockChance = 100;
	public const int k_glacialShellCooldownDuration = 40;
	public const int k_furiousRageStaminaRegenAmount = 200;
	public const int k_winterLordBonus = 20;
	public const int k_everReadyStaminaRegenAmount = 200;
	public const int k_fireLordHealingPercentage = 5;
	public const int k_stormLordDiscount = 20;
	public const int k_channelerCooldownReduction = 50;
	public const int k_lastDefenseTriggerPercentage = 25;
	public const int k_lastDefenseDefenseBonus = 100;
	public const int k_readyBlockBlockChance = 20;
	public const int k_brightBloodHPRecoveryBonus = 200;
	public const int k_brightBloodMaxHPRecoveryBonus = 100;
	public const int k_afflicterStaminaRecovery = 5;
	public const int k_ironProtectionBonus = 50;
	public const int k_confidenceBonus = 13;
	public const int k_determinationBonus = 20;
	public const int k_greatHealerBonus = 50;
	
	/// <summary>
	/// When set, both getters return empty lists while the entity has any passive-disabling
	/// enchantment.
	/// </summary>
	[SerializeField] protected bool m_turnOffIfDisabled;
	[SerializeField] protected List<PassiveFlag> m_passiveFlags = new List<PassiveFlag>(0);
	[SerializeField] protected List<ConditionalEffect> m_addedEffects = new List<ConditionalEffect>(0);
	
	
	public bool turnOffIfDisabled { get { return m_turnOffIfDisabled; } }
	
	/// <summary>
	/// When active, this returns the component's own list, so changes a caller makes persist on
	/// this component; the disabled case gets a new empty list on each call.
	/// </summary>
	public List<PassiveFlag> GetFlags( Entity entity )
	{
		if (m_turnOffIfDisabled
			&& entity.enchantable != null
			&& entity.enchantable.AnyPassiveDisablingEnchantment())
		{
			return new List<PassiveFlag>(0);
		}
		
		return m_passiveFlags;
	}
	
	/// <summary>
	/// Uses the same gating as GetFlags, applied to the extra conditional effects.
	/// </summary>
	public List<ConditionalEffect> GetAddedEffects( Entity entity )
	{
		if (m_turnOffIfDisabled
			&& entity.enchantable != null
			&& entity.enchantable.AnyPassiveDisablingEnchantment())
		{
			return new List<ConditionalEffect>(0);
		}
		
		return m_addedEffects;
	}
	
	/// <summary>
	/// A fixed set of flags, built once in the listed order and shared by every instance.
	/// </summary>
	public static readonly LinkedList<PassiveFlag> k_nonPacifistPassives = new LinkedList<PassiveFlag>( new PassiveFlag[] {
		PassiveFlag.Infectious,
		PassiveFlag.Venomous,
		PassiveFlag.LowProfile,
		PassiveFlag.Crusader,
		PassiveFlag.Parry,
		PassiveFlag.Juggernaut,
		PassiveFlag.Nightbringer,
		PassiveFlag.Bloodlust,
		PassiveFlag.Terrifying,
		PassiveFlag.Dominator,
		PassiveFlag.Accursed,
		PassiveFlag.Tormentor,
		PassiveFlag.Dreamstalker,
		PassiveFlag.HeavyHanded,
		PassiveFlag.Icebreaker,
		PassiveFlag.HandOfLight,
		PassiveFlag.HandOfNight,
		PassiveFlag.Bloodthirst,
		PassiveFlag.BrainKnocker,
		PassiveFlag.Crippler,
		PassiveFlag.Numbing,
		PassiveFlag.SilverHand,
		PassiveFlag.Leadership,
		PassiveFlag.Overpower,
		PassiveFlag.FuriousRage,
		PassiveFlag.FireLord,
		PassiveFlag.Blinding,
		PassiveFlag.Acidic,
		PassiveFlag.Petrifying,
		PassiveFlag.Tangler
	} );
	
	/// <summary>
	/// Rolls whether a dodge starts the Luck cooldown, returning at once when there is no ability
	/// set or it lacks LuckyDodge.
	/// </summary>
	public static void ApplyLuckyDodgeCooldown( Entity user, Entity attackSource, AbilitySet abilitySet )
	{
		if (abilitySet == null || !abilitySet.HasPassiveFlag(PassiveFlag.LuckyDodge))
			return;
		
		// Decide if the lucky dodge cooldown applies by slicing all above 100 chance out of the total clips possible
		
		int sliceUnder = 0;
		int chance = abilitySet.GetDodgeChance(attackSource, false);
		if (chance > 100)
			sliceUnder = chance - 100;
		
		// Computes the lucky-dodge share of the dodge chance, with any excess over 100 removed
		// from both parts. Chance 60 gives 20*100/60 = 33, and chance 110 gives (20-10)*100/100 =
		// 10. Chance 120 or more gives 0 or less, so no cooldown ever starts.
		int cooldownChance = (PassiveBenefit.k_luckyDodgeChance - sliceUnder) * 100 / (chance - sliceUnder);
		// Random.Range with ints excludes the upper bound, so the roll runs from 1 to 100.
		if (Random.Range(1,101) <= cooldownChance)
		{
			int cooldown = PassiveBenefit.k_luckyDodgeCooldownDuration;
			// Heroic halves 30 to 15. A Summoner then loses 17% per aux power level, capped at
			// 50%, so level 2 turns 15 into 15*66/100 = 9.
			if (user.heroic)
				cooldown = (cooldown * 50) / 100;
			if (user is Summoner)
			{
				Summoner summoner = user as Summoner;
				cooldown = cooldown * (100-Mathf.Min( 50, summoner.auxPowerLevel * 17 ))/100;
			}
			abilitySet.AddCooldown( CooldownType.Luck, cooldown );
		}
	}
	
	/// <summary>
	/// Follows the same pattern as ApplyLuckyDodgeCooldown for GlacialShell, using the block chance
	/// against the attacking ability's resistance type and the Cold cooldown.
	/// </summary>
	public static void ApplyGlacialShellCooldown( Entity user, Ability attackAbility, AbilitySet abilitySet )
	{
		if (abilitySet == null || !abilitySet.HasPassiveFlag(PassiveFlag.GlacialShell))
			return;
		
		// Decide if the cold cooldown applies by slicing all above 100 chance out of the total clips possible
		
		int sliceUnder = 0;
		int chance = abilitySet.GetBlockChance(attackAbility.resistanceType);
		if (chance > 100)
			sliceUnder = chance - 100;
		
		// Glacial shell contributes 100, so any chance up to 100 gives 100 and always triggers.
		// Chance 150 slices off 50 and gives 50*100/100 = 50.
		int cooldownChance = (PassiveBenefit.k_glacialShellBlockChance - sliceUnder) * 100 / (chance - sliceUnder);
		if (Random.Range(1,101) <= cooldownChance)
		{
			int cooldown = PassiveBenefit.k_glacialShellCooldownDuration;
			if (user.heroic)
				cooldown = (cooldown * 50) / 100;
			if (user is Summoner)
			{
				Summoner summoner = user as Summoner;
				// Aux level 3 hits the 50% cap, so a heroic Summoner's 20 becomes 10.
				cooldown = cooldown * (100-Mathf.Min( 50, summoner.auxPowerLevel * 17 ))/100;
			}
			abilitySet.AddCooldown( CooldownType.Cold, cooldown );
		}
	}

	/// <summary>
	/// Counts other visible characters carrying Ignite, returning 0 when the entity is not in the
	/// active level or has no sight tracker.
	/// </summary>
	public static int GetWarmthBonusForEntity( Entity entity )
	{
		if ( !Demon.activeLevel.Contains(entity) || entity.sightTracker == null)
			return 0;
		
		int igniteCount = 0;
		foreach (Character character in entity.sightTracker.GetAllVisibleCharacters())
		{
			// The entity's own Ignite never counts toward its bonus.
			if (character == entity)
				continue;
			
			if (character.enchantable != null && character.enchantable.HasEnchantment( EnchantmentType.Ignite ))
				++igniteCount;
		}
		
		if (igniteCount > 0)
		{
			int numerator = 0;
			for (int i = 0; i < igniteCount; ++i)
				numerator += k_warmthBaseNumerator + (i * k_warmthNumeratorIncrement);
			// One ignite gives 120/4 = 30, two give 252/5 = 50, and three give 396/6 = 66, so each
			// extra ignite adds less than the one before.
			numerator /= k_warmthBaseDenominator + ((igniteCount - 1) * k_warmthDenominatorIncrement);
			
			return numerator;
		}
		
		return 0;
	}
	
}
