/*
 * Holds an entity's learned abilities, stamina and cooldown counters, and derives from them the
 * passive flags, combat traits and attack ranges that other systems query. Slot 0 is the basic
 * attack, and slots 1 and up map to the learned list, which AddAbility, RemoveAbility,
 * SwapAbilitySlots and LoadFromXmlNode change. Most changes to that list or to a cooldown counter
 * end in EvaluateAbilitySet, which rebuilds every derived field from scratch; an ability with a
 * running cooldown gives no passive flags and counts toward fewer traits. ElapseGameTick
 * regenerates stamina and counts down time-based cooldowns, while kill and new-level events reduce
 * the other cooldown groups. Copy, modify, revelation, soul armor and transpose costs are computed
 * on each read from levels and the player's upgrade flags, and the state round-trips through
 * SaveToXmlNode and LoadFromXmlNode.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Collections.Generic;

/// <summary>
/// Appears in the Unity Add Component menu under Entity/Components; the entity member read
/// throughout comes from the EntityComponent base class.
/// </summary>
[AddComponentMenu("Entity/Components/Ability Set")]
public class AbilitySet : EntityComponent
{
    /// <summary>
    /// Display colors for the 26 cooldown kinds, each labeled with its cooldown, in the same order
    /// as the cooldown elements written by SaveToXmlNode; some kinds share a color, such as Summon
    /// and Dismiss.
    /// </summary>
    public static readonly List<Color32> k_cooldownColors = new List<Color32>(new Color32[]
    {
        new Color32(0x40, 0xFF, 0x40, 0xFF),    // Luck
        new Color32(0xFF, 0xFF, 0x40, 0xFF),    // Breath
        new Color32(0x40, 0x40, 0xFF, 0xFF),    // Presence
        new Color32(0xFF, 0xFF, 0xFF, 0xFF),    // Light
        new Color32(0x60, 0x60, 0x60, 0xFF),    // Dark
        new Color32(0x00, 0x80, 0x00, 0xFF),    // Endure
        new Color32(0xA0, 0xA0, 0xA0, 0xFF),    // Cantrip
        new Color32(0x80, 0xFF, 0x00, 0xFF),    // Factor
        new Color32(0xC0, 0x40, 0x40, 0xFF),    // Charge
        new Color32(0xDC, 0x80, 0x00, 0xFF),    // Soul
        new Color32(0x60, 0x60, 0xFF, 0xFF),    // Summon
        new Color32(0x60, 0x60, 0xFF, 0xFF),    // Dismiss
        new Color32(0x00, 0xE0, 0x00, 0xFF),    // Network
        new Color32(0x00, 0xE0, 0x00, 0xFF),    // Transmit
        new Color32(0xE0, 0xE0, 0xE0, 0xFF),    // Lure
        new Color32(0x80, 0x00, 0x00, 0xFF),    // Bravado
        new Color32(0x80, 0xFF, 0x00, 0xFF),    // Restore
        new Color32(0xFF, 0x80, 0x00, 0xFF),    // Heat
        new Color32(0x00, 0x80, 0xFF, 0xFF),    // Cold
        new Color32(0x80, 0xA0, 0xE1, 0xFF),    // Miracle
        new Color32(0xFF, 0xC0, 0x00, 0xFF),    // Voltage
        new Color32(0x80, 0x80, 0x80, 0xFF),    // Reserves
        new Color32(0xE0, 0xE0, 0xE0, 0xFF),    // Wellspring
        new Color32(0xE0, 0xE0, 0xE0, 0xFF),    // Revive
        new Color32(0xE0, 0xE0, 0xE0, 0xFF),    // BScan
        new Color32(0xE0, 0xE0, 0xE0, 0xFF),    // Alter
    });

    /// <summary>
    /// Cooldowns that drop by 10 per ReduceNewLevelBasedCooldowns call instead of per tick. The
    /// four grouping lists together hold each of the 26 labeled cooldowns exactly once, so every
    /// cooldown follows one decay rule.
    /// </summary>
    public static readonly LinkedList<CooldownType> k_newLevelBasedCooldowns = new LinkedList<CooldownType>(new CooldownType[]
    {
        CooldownType.Lure,
        CooldownType.Revive,
        CooldownType.BScan,
        CooldownType.Alter
    });

    /// <summary>
    /// Cooldowns reduced by ReduceKillBasedCooldowns; AddCooldown reroutes these onto Wellspring
    /// when that passive is held and the Wellspring counter is 0.
    /// </summary>
    public static readonly LinkedList<CooldownType> k_killBasedCooldowns = new LinkedList<CooldownType>(new CooldownType[]
    {
        CooldownType.Soul,
        CooldownType.Miracle,
        CooldownType.Wellspring
    });

    /// <summary>
    /// Cooldowns that count down in ElapseGameTick only while canDecrementPeakCooldowns holds, that
    /// is at full health (or with no damageable) and full stamina.
    /// </summary>
    public static readonly LinkedList<CooldownType> k_peakFormTimeBasedCooldowns = new LinkedList<CooldownType>(new CooldownType[]
    {
        CooldownType.Endure,
        CooldownType.Reserves
    });

    /// <summary>
    /// Cooldowns that drop by one on each ElapseGameTick that affects cooldowns;
    /// HasAnyTimeBasedCooldowns checks this list together with the peak-form list.
    /// </summary>
    public static readonly LinkedList<CooldownType> k_timeBasedCooldowns = new LinkedList<CooldownType>(new CooldownType[]
    {
        CooldownType.Luck,
        CooldownType.Breath,
        CooldownType.Presence,
        CooldownType.Light,
        CooldownType.Dark,
        CooldownType.Cantrip,
        CooldownType.Factor,
        CooldownType.Charge,
        CooldownType.Summon,
        CooldownType.Dismiss,
        CooldownType.Network,
        CooldownType.Transmit,
        CooldownType.Bravado,
        CooldownType.Restore,
        CooldownType.Heat,
        CooldownType.Cold,
        CooldownType.Voltage
    });

    /// <summary>
    /// Within this class it is used only as the starting capacity of the list that LoadFromXmlNode
    /// builds.
    /// </summary>
    public const int k_abilitySlotMax = 9;

    /// <summary>
    /// Per starting level of the target in modifyCost. k_uniqueModifyCost is the percent surcharge
    /// for unique targets and is also read as the 50 percent health threshold for Twilight and
    /// FuriousRage and as the +50 regen percent for Vigorous.
    /// </summary>
    protected const int k_baseModifyCost = 151;
    protected const int k_uniqueModifyCost = 50;

    /// <summary>
    /// copyAbilityCost inputs: 24 per level, +100 percent for a Player without Translator, and a
    /// per-learned-ability percent of 0, so the number of learned abilities adds nothing.
    /// </summary>
    protected const int k_baseCopyAbilityCost = 24;
    protected const int k_playerCopyAbilityCostMod = 100;
    protected const int k_perAbilityCopyAbilityCostMod = 0;
    /// <summary>
    /// Per starting level of the target in revelationCost.
    /// </summary>
    protected const int k_baseRevelationCost = 61;

    /// <summary>
    /// Per player level in soulArmorCost; half of this times the player level is also the lowest
    /// cost that property returns.
    /// </summary>
    protected const int k_baseSoulArmorCost = 51;

    /// <summary>
    /// Soul armor surcharges, each also multiplied by the player level: per point of negative
    /// resistance weight, per point of health modifier with its sign flipped, per positive speed
    /// point, and per positive adjusted health point.
    /// </summary>
    protected const int k_soulArmorCostAddPerResistanceWeightPoint = 9;
    protected const int k_soulArmorCostAddPerResistanceModPoint = 4;
    protected const int k_soulArmorCostAddPerSpeedPoint = 4;
    protected const int k_soulArmorCostAddPerHealthPoint = 2;

    /// <summary>
    /// transposeCost uses the modify rate of 151, but times the player's current level.
    /// </summary>
    protected const int k_baseTransposeCost = k_baseModifyCost;

    /// <summary>
    /// Slot 0. Kept outside m_abilities, so EvaluateAbilitySet, CountAbilitiesOfResistanceType and
    /// the reactive list never see it, while GetAllActiveAbilities puts it first.
    /// </summary>
    [SerializeField]
    protected ActiveAbility m_basicAttack;

    /// <summary>
    /// Learned abilities in slot order, slot n at index n-1. AddAbility rejects an ability already
    /// present; LoadFromXmlNode appends without that check.
    /// </summary>
    [SerializeField]
    protected List<Ability> m_abilities = new List<Ability>(10); // Auto-fills as needed, only intended to hold the learned abilities 1-9
    /// <summary>
    /// Round-tripped through XML as abilitySlots and exposed by the property of that name.
    /// </summary>
    protected int m_abilitySlots = 9;
    /// <summary>
    /// Remaining amount per cooldown, indexed by the enum value and sized Alter + 1 so every value
    /// through Alter fits. Zero means ready; EvaluateAbilitySet treats any positive entry as
    /// blocking every ability that lists that type.
    /// </summary>
    protected int[] m_cooldowns = new int[(int)CooldownType.Alter + 1];
    /// <summary>
    /// AddStamina and EvaluateAbilitySet clamp it down to maximumStamina; RemoveStamina and
    /// PayAbilityCosts clamp it up to 0; Initialize fills it.
    /// </summary>
    protected int m_stamina = 100;
    public const int k_baseStamina = 100;
	/// <summary>
	/// Progress added per tick at a 100 percent rate, in thousandths of a stamina point, which
	/// yields one point every two ticks.
	/// </summary>
	public const int k_staminaRegenProgressPerTick = 500;
    /// <summary>
    /// Fractional stamina in thousandths. ElapseGameTick turns each 1000 above the threshold into
    /// one point and pins it to 1 while stamina is full; it is saved and loaded so partial progress
    /// survives.
    /// </summary>
    protected int m_regenProgress = 0;
    /// <summary>
    /// Rebuilt by EvaluateAbilitySet from the PassiveBenefit components of abilities with no
    /// running cooldown; each flag is stored once.
    /// </summary>
    protected LinkedList<PassiveFlag> m_passiveFlags = new LinkedList<PassiveFlag>();
    /// <summary>
    /// Effects gathered in the same pass as the flags; the same effect from several benefits is
    /// kept each time. The addedEffects property returns this list itself.
    /// </summary>
    protected LinkedList<ConditionalEffect> m_addedEffects = new LinkedList<ConditionalEffect>();
    /// <summary>
    /// Apart from m_lastUsedAbility, the fields from here down are derived: EvaluateAbilitySet
    /// resets each to the initial value shown and rescans, so writes made elsewhere are lost at the
    /// next evaluation.
    /// </summary>
    protected int m_activeAbilityCount;
    /// <summary>
    /// Starts at 1 so an entity with no qualifying physical attack still reports one expected
    /// target.
    /// </summary>
    protected int m_bestPhysicalAttackExpectedTargets = 1;
    protected bool m_allAttacksAreDirect;
    protected bool m_anyPassiveAbilities;
    protected bool m_areaNuker;
    protected int m_baseMaximumStaminaCost;
    /// <summary>
    /// How many learned abilities list each cooldown type, counting ones on cooldown and reactive
    /// ones. AddCooldown reads the Luck entry for LuckyStar.
    /// </summary>
    protected int[] m_cooldownUsage = new int[(int)CooldownType.Alter + 1];
    /// <summary>
    /// Cleared by a hostile non-reactive active with no running cooldown, or by a non-pacifist
    /// passive; m_isFullPacifist is cleared by any hostile non-reactive active, on cooldown or not.
    /// </summary>
    protected bool m_isPacifist = true;
    protected bool m_isFullPacifist = true;
    protected bool m_healthDrainer;
    protected int m_hexableAbilities;
    /// <summary>
    /// The lastUsedAbility property swaps null for the common BasicPass ability, while
    /// GetBlockChance and ElapseGameTick read this field directly and skip their bonuses when it is
    /// null.
    /// </summary>
    protected ActiveAbility m_lastUsedAbility;
    /// <summary>
    /// Longest reach (max range plus area maximum) of hostile off-cooldown actives, starting at 1.
    /// The shortest fields start at 100 so the first candidate replaces them, then get clamped to
    /// the matching longest value.
    /// </summary>
    protected int m_longestHostileAbilityRange = 1;
    protected int m_shortestHostileAbilityRange = 100;
    /// <summary>
    /// Aimed ranges count only non-Direct abilities with a reach of at least 2; the longest starts
    /// at 0, so with none the shortest aimed range is clamped to 0.
    /// </summary>
    protected int m_longestAimedHostileAbilityRange = 0;
    protected int m_shortestAimedHostileAbilityRange = 100;
    protected bool m_maximumHealthDrainer;
    protected int m_maximumStaminaCost;
    protected bool m_meleeCombatant;
    protected int m_mutableActives;
    protected int m_nonHexableAbilities;
    protected int m_nonMutableActives;
    protected int m_rangedActiveAbilityCount;
    protected int m_specialMovementAbilities;
    protected bool m_usesPhysicalAccuracy;
    protected bool m_usesMagicalAccuracy;
    protected bool m_usesStatusAccuracy;
    protected bool m_usesPhysicalPower;
    protected bool m_usesMagicalPower;

    /// <summary>
    /// Counts the basic attack in slot 0, so 3 learned abilities give 4.
    /// </summary>
    public int abilityCount { get { return m_abilities.Count + 1; } }
    public int abilitySlots { get { return m_abilitySlots; } }
    public int activeAbilityCount { get { return m_activeAbilityCount; } }
    /// <summary>
    /// Returns the live list, which each evaluation clears and refills.
    /// </summary>
    public LinkedList<ConditionalEffect> addedEffects { get { return m_addedEffects; } }
    public bool areaNuker { get { return m_areaNuker; } }
    public int baseMaximumStaminaCost { get { return m_baseMaximumStaminaCost; } }
    public int bestPhysicalAttackExpectedTargets { get { return m_bestPhysicalAttackExpectedTargets; } }
    /// <summary>
    /// True when the entity has no damageable or is at full health, and stamina equals the maximum;
    /// gates peak-form cooldown decay in ElapseGameTick.
    /// </summary>
    public bool canDecrementPeakCooldowns { get { return (entity.damageable == null || entity.damageable.fullHealth) && stamina == maximumStamina; } }
    /// <summary>
    /// Priced from this entity's level: current level for a Player, starting level otherwise.
    /// Example: a Player at level 5 without Translator gives 5*24 = 120, doubled to 240, and
    /// CopySaver cuts it to 240*75/100 = 180. A non-Player at starting level 5 gives 120, or 90
    /// with CopySaver. Without attributes the cost is 0.
    /// </summary>
    public int copyAbilityCost
    {
        get
        {
			int cost = 0;
			int level = 0;

			if (entity.attributes == null)
			{
				return 0;
			}

			if (entity is Player)
			{
				level = entity.attributes.currentLevel;
			}
			else
			{
				level = entity.attributes.startingLevel;
			}

			// Calculate base copy ability cost
			if (entity.attributes != null)
			{
				cost = level * k_baseCopyAbilityCost;
			}
			// Determine if copies from player
			if (entity is Player && !Demon.player.HasUpgradeFlag(UpgradeFlag.Translator))
			{
				// Multiplying by 100 / 100 adds the whole base again, so the cost doubles.
				cost += cost * k_playerCopyAbilityCostMod / 100;
			}
			// Cost by number of existing abilities
			for (int j = 1; j < abilityCount; ++j)
			{
				// Runs once per learned ability; with the mod at 0 each pass adds 0. A mod of 10
				// would compound as x1.1 per ability.
				cost += cost * k_perAbilityCopyAbilityCostMod / 100;
			}

			// CopySaver is read from the player whichever entity this is; the 25 percent cut
			// truncates, e.g. 250 becomes 187.
			if (Demon.player.HasUpgradeFlag(UpgradeFlag.CopySaver))
			{
				cost = cost * 75 / 100;
			}
			return cost;
        }
    }
    /// <summary>
    /// True when the set is not pacifist and no hostile off-cooldown active failed the direct test
    /// (a DirectAbility with range above 1); a non-pacifist passive with no hostile actives also
    /// makes it true.
    /// </summary>
    public bool directAttacker { get { return !m_isPacifist && m_allAttacksAreDirect; } }
    public bool healthDrainer { get { return m_healthDrainer; } }
    public int hexableAbilities { get { return m_hexableAbilities; } }
    public bool maximumHealthDrainer { get { return m_maximumHealthDrainer; } }
    public int nonHexableAbilities { get { return m_nonHexableAbilities; } }
    /// <summary>
    /// True only when the stored field is the common BasicPass; unlike lastUsedAbility it does not
    /// treat null as a pass.
    /// </summary>
    public bool passedLastTurn { get { if (m_lastUsedAbility != null && m_lastUsedAbility == CommonAbilitySet.Get(CommonAbilityId.BasicPass)) { return true; } return false; } }
    public bool isFullPacifist { get { return m_isFullPacifist; } }
    public bool isPacifist { get { return m_isPacifist; } }
    /// <summary>
    /// Never returns null: a null stored or assigned value becomes BasicPass, and the getter writes
    /// that substitute into the field, so SaveToXmlNode then writes it out.
    /// </summary>
    public ActiveAbility lastUsedAbility { get { if (m_lastUsedAbility == null) { m_lastUsedAbility = CommonAbilitySet.Get(CommonAbilityId.BasicPass); } return m_lastUsedAbility; } set { m_lastUsedAbility = value; if (m_lastUsedAbility == null) { m_lastUsedAbility = CommonAbilitySet.Get(CommonAbilityId.BasicPass); } } }
    public int longestHostileAbilityRange { get { return m_longestHostileAbilityRange; } }
    public int longestAimedHostileAbilityRange { get { return m_longestAimedHostileAbilityRange; } }
    public bool meleeCombatant { get { return m_meleeCombatant; } }
    public int specialMovementAbilities { get { return m_specialMovementAbilities; } }
    public int stamina { get { return m_stamina; } }
    /// <summary>
    /// DragonSoul lets ability checks treat stamina as full.
    /// </summary>
    public int staminaForAbilities
    {
        get
        {
            if (HasPassiveFlag(PassiveFlag.DragonSoul))
            {
                return maximumStamina;
            }

            return stamina;
        }
    }
    /// <summary>
    /// Integer percent, truncated: 37 of 125 gives 29.
    /// </summary>
    public int percentStamina { get { return stamina * 100 / maximumStamina; } }
    /// <summary>
    /// DragonSoul reports 100 percent for ability checks.
    /// </summary>
    public int percentStaminaForAbilities
    {
        get
        {
            if (HasPassiveFlag(PassiveFlag.DragonSoul))
            {
                return 100;
            }

            return percentStamina;
        }
    }
    /// <summary>
    /// Base 100, plus 25 with Tireless, plus the brand MaxSPAdjust value, which may be negative.
    /// Computed on each read, so it follows passive flag and brand changes at once.
    /// </summary>
    public int maximumStamina
    {
        get
        {
            int maxStamina = k_baseStamina;
            if (HasPassiveFlag(PassiveFlag.Tireless))
            {
                maxStamina += 25;
            }

            if (entity.brandable != null)
            {
                maxStamina += entity.brandable.GetBrandEffectValue(BrandEffect.MaxSPAdjust);
            }

            return maxStamina;
        }
    }
    public int maximumStaminaCost { get { return m_maximumStaminaCost; } }
    /// <summary>
    /// Zero for the Player, for entities that are not Characters and for Characters with a
    /// non-empty prefix. Otherwise starting level times 151, plus half again if unique, less 25
    /// percent with FusionSaver. Example: a unique target at level 4 gives 604 + 302 = 906, then
    /// 906*75/100 = 679.
    /// </summary>
    public int modifyCost
    {
        get
        {
            if (entity is Player)
            {
                return 0;
            }

            Character target = entity as Character;
            if (target == null || target.prefix != string.Empty)
            {
                return 0;
            }

            int modifyCost = 0;
            if (entity.attributes != null)
            {
                modifyCost = entity.attributes.startingLevel * k_baseModifyCost;
            }
            if (entity.unique == true)
            {
                modifyCost += modifyCost * k_uniqueModifyCost / 100;
            }

            if (Demon.player.HasUpgradeFlag(UpgradeFlag.FusionSaver))
            {
                modifyCost = modifyCost * 75 / 100;
            }

            return modifyCost;
        }
    }
    public int mutableActives { get { return m_mutableActives; } }
    public int nonMutableActives { get { return m_nonMutableActives; } }
    public int rangedActiveAbilityCount { get { return m_rangedActiveAbilityCount; } }
    /// <summary>
    /// Zero for the Player or without attributes; otherwise starting level times 61, so level 3
    /// gives 183.
    /// </summary>
    public int revelationCost
    {
        get
        {
            int revealCost = 0;
            if (entity is Player)
            {
                return 0;
            }
            if (entity.attributes != null)
            {
                revealCost = entity.attributes.startingLevel * k_baseRevelationCost;
            }

            return revealCost;
        }
    }
    public int shortestHostileAbilityRange { get { return m_shortestHostileAbilityRange; } }
    public int shortestAimedHostileAbilityRange { get { return m_shortestAimedHostileAbilityRange; } }
    /// <summary>
    /// Priced from the player's current level, not this entity's. Example at player level 10 for a
    /// non-Player with resistance weight -7 and other modifiers 0: base 510, plus 7*9*10 = 630,
    /// plus 2*9*10 = 180 for the tier below -5, giving 1320; half the player's own cost is then
    /// taken off, and the result is raised to at least 255.
    /// </summary>
    public int soulArmorCost
    {
        get
        {
            int soulArmorCost = 0;

            // The amount of soul is also determined by what tier of fusion you currently have (a rank 9 fused kallaboskis would cost quite a lot more than a rank 1)
            soulArmorCost = Demon.player.attributes.currentLevel * k_baseSoulArmorCost;

            // Charge for demons worse at armor than the player
            if (entity.resistances != null && entity.resistances.resistanceWeight < 0)
            {
                // Tiers stack: a weight of -12 charges 12 points here, 7 more for being below -5
                // and 2 more for being below -10.
                soulArmorCost += Demon.player.attributes.currentLevel * (entity.resistances.resistanceWeight * -1) * k_soulArmorCostAddPerResistanceWeightPoint;
                if (entity.resistances.resistanceWeight < -5)
                {
                    soulArmorCost += Demon.player.attributes.currentLevel * ((entity.resistances.resistanceWeight + 5) * -1) * k_soulArmorCostAddPerResistanceWeightPoint;
                }
                if (entity.resistances.resistanceWeight < -10)
                {
                    soulArmorCost += Demon.player.attributes.currentLevel * ((entity.resistances.resistanceWeight + 10) * -1) * k_soulArmorCostAddPerResistanceWeightPoint;
                }
            }

            // Charge for demons that are worse at HP
            if (entity.resistances != null)
            {
                // Applied at any sign: a negative health modifier adds cost, a positive one lowers
                // it.
                soulArmorCost += Demon.player.attributes.currentLevel * (entity.resistances.healthModifier * -1) * k_soulArmorCostAddPerResistanceModPoint;
            }

            // Charge for demons that are better at speed
            if (entity.attributes != null && entity.attributes.speedModifier > 0)
            {
                soulArmorCost += Demon.player.attributes.currentLevel * (entity.attributes.speedModifier) * k_soulArmorCostAddPerSpeedPoint;
            }

            // Charge for demons with more HP
            if (entity.attributes != null && entity.attributes.adjustedHealthModifier > 0)
            {
                soulArmorCost += Demon.player.attributes.currentLevel * entity.attributes.adjustedHealthModifier * k_soulArmorCostAddPerHealthPoint;
            }

            // Discharge if you are not a player for already paying for stuff...a lot of demons have high attributes and are -5 or -10 in their resist weight...that's a lot of discharge
            if ((entity is Player) == false)
            {
                // Reads the player's own soulArmorCost; in that call the entity is the Player, so
                // this branch is skipped and the recursion goes one level deep.
                soulArmorCost -= Demon.player.abilitySet.soulArmorCost / 2;
            }

            // The minimum cost for soul armor
            if (soulArmorCost < Demon.player.attributes.currentLevel * k_baseSoulArmorCost / 2)
            {
                // Floor of half the base, 255 at player level 10; checked after the subtraction,
                // so large discounts can't push the cost below it.
                return Demon.player.attributes.currentLevel * k_baseSoulArmorCost / 2;
            }

            return soulArmorCost;
        }
    }
    /// <summary>
    /// Zero for the Player; otherwise the player's current level times 151, whatever this entity's
    /// level.
    /// </summary>
    public int transposeCost
    {
        get
        {
            if (entity is Player)
            {
                return 0;
            }

            int transposeCost = 0;

            transposeCost = Demon.player.attributes.currentLevel * k_baseTransposeCost;

            return transposeCost;
        }
    }
    /// <summary>
    /// Status accuracy is not part of this check.
    /// </summary>
    public bool usesAccuracy { get { return m_usesPhysicalAccuracy || m_usesMagicalAccuracy; } }
    public bool usesPhysicalAccuracy { get { return m_usesPhysicalAccuracy; } }
    public bool usesMagicalAccuracy { get { return m_usesMagicalAccuracy; } }
    public bool usesStatusAccuracy { get { return m_usesStatusAccuracy; } }
    public bool usesPower { get { return m_usesPhysicalPower || m_usesMagicalPower; } }
    public bool usesPhysicalPower { get { return m_usesPhysicalPower; } }
    public bool usesMagicalPower { get { return m_usesMagicalPower; } }
    
    /// <summary>
    /// Null is ignored and a duplicate is logged and ignored. The set is re-evaluated before the
    /// level refreshes its reactions, and that refresh happens only for an active ability with
    /// reaction triggers while a level is loaded.
    /// </summary>
    public void AddAbility(Ability ability)
    {
        if (ability == null)
        {
            return;
        }

        if (m_abilities.Contains(ability))
        {
            Debug.LogError("AbilitySet.AddAbility: " + entity.messageName + " already has the " + ability.name + " ability!");
            return;
        }

        m_abilities.Add(ability);
        EvaluateAbilitySet();

        ActiveAbility activeAbility = ability as ActiveAbility;
        if (Demon.activeLevel != null && activeAbility != null && activeAbility.reactionTriggers.Count > 0)
        {
            Demon.activeLevel.UpdateReactions(this);
        }
    }
    /// <summary>
    /// A zero amount changes nothing and skips evaluation; a negative amount is added as is. Under
    /// Twilight at 50 percent health or less, a Light or Dark amount of 20 or less is dropped
    /// entirely, including its mirror. Steps run in order: Luck or Twilight handling, Reserves and
    /// Wellspring rerouting, the add, Light/Dark mirroring on the final type, then evaluation.
    /// </summary>
    public void AddCooldown(CooldownType cooldown, int amount)
    {
        if (amount == 0)
        {
            return;
        }

        // Apply luck cooldown modifier
        if (cooldown == CooldownType.Luck)
        {
            // First, check to see if we are lucky enough to have the cooldown waived (applies to ineligible and eligible cooldowns when in the cooldown list)
            if (HasPassiveFlag(PassiveFlag.LuckyStar))
            {
                // Count of learned abilities listing Luck, from the last evaluation.
                int cooldownUsages = GetCooldownUsageCount(CooldownType.Luck);
                if (cooldownUsages >= 2)
                {
                    // The waive chance grows with users: 2 gives 1*100/2 = 50, 3 gives 66, 4 gives
                    // 75 percent; fewer than 2 never waives.
                    int luck = (cooldownUsages - 1) * 100 / (cooldownUsages);
                    // Range(1, 101) yields 1 to 100, so a luck of 50 waives on rolls 1 to 50.
                    if (UnityEngine.Random.Range(1, 101) <= luck)
                    {
                        // Successfully waive the cooldown just this once
                        return;
                    }
                }
            }
            // Applies to every Luck cooldown not waived, with or without LuckyStar. Example: an
            // amount of 10 with a roll of 150 adds 15; a roll of 0 adds nothing but evaluation
            // still runs.
            amount = amount * UnityEngine.Random.Range(0, 201) / 100; // Range between x0.00 and x2.00
        }
        else if (cooldown == CooldownType.Light || cooldown == CooldownType.Dark)
        {
            // Find out if the current cooldown amount is eligible for removal under twilight
            if (HasPassiveFlag(PassiveFlag.Twilight) && entity.damageable != null
                 && entity.damageable.percentHealth <= k_uniqueModifyCost
                     && amount <= 20)
            {
                // This cooldown is eligible for full removal
                return;
            }
        }

        // Apply Reserves skill bonus (temporarily)
        if (HasPassiveFlag(PassiveFlag.Reserves) && m_cooldowns[(int)CooldownType.Reserves] == 0 && amount > 10)
        {
            // Check to see if this cooldown can be affected
            if (k_timeBasedCooldowns.Contains(cooldown) || k_peakFormTimeBasedCooldowns.Contains(cooldown))
            {
                // Reserves absorbs a time-based or peak-form cooldown above 10 while its own
                // counter is 0, so the original cooldown stays ready. Example: Heat 30 becomes
                // Reserves 30 and Heat remains usable; the next such cooldown charges normally
                // because Reserves is now running.
                cooldown = CooldownType.Reserves;
            }
        }

        // Apply Wellspring skill bonus (temporarily)
        if (HasPassiveFlag(PassiveFlag.Wellspring) && m_cooldowns[(int)CooldownType.Wellspring] == 0 && k_killBasedCooldowns.Contains(cooldown))
        {
            // Same for kill-based cooldowns at any amount: a Soul cooldown becomes Wellspring
            // while the Wellspring counter is 0.
            cooldown = CooldownType.Wellspring;
        }

        m_cooldowns[(int)cooldown] += amount;

        // Special check for light/dark
        if (!HasPassiveFlag(PassiveFlag.Duality))
        {
            // Without Duality, using Light or Dark adds the same amount to both; Duality keeps
            // them apart. A Light or Dark cost rerouted to Reserves has already changed type and
            // is not mirrored.
            if (cooldown == CooldownType.Light)
            {
                m_cooldowns[(int)CooldownType.Dark] += amount;
            }
            else if (cooldown == CooldownType.Dark)
            {
                m_cooldowns[(int)CooldownType.Light] += amount;
            }
        }

        // Runs for increases too, since a newly running cooldown strips its abilities' passive
        // flags and traits.
        EvaluateAbilitySet();
    }
    /// <summary>
    /// With bypassInfection false and the Infection enchantment present, nothing is added. The
    /// result is capped at maximumStamina but has no lower clamp here.
    /// </summary>
    public void AddStamina(int amount, bool bypassInfection)
    {
        if (!bypassInfection && entity.enchantable != null && entity.enchantable.HasEnchantment(EnchantmentType.Infection))
        {
            // When infected, no stamina is gained
            m_stamina += Mathf.Max(0, amount * 0 / 100);
        }
        else
        {
            m_stamina += amount;
        }

        if (stamina > maximumStamina)
        {
            m_stamina = maximumStamina;
        }
    }
    /// <summary>
    /// Empties slots 1 and up; the basic attack stays.
    /// </summary>
    public void ClearAllLearnedAbilities()
    {
        m_abilities.Clear();
        EvaluateAbilitySet();
    }
    /// <summary>
    /// Checks learned slots only, not the basic attack.
    /// </summary>
    public bool Contains(Ability ability) { return m_abilities.Contains(ability); }
    /// <summary>
    /// Regenerates stamina first, then, if affectCooldowns is true, counts down cooldowns. The
    /// peak-form check reads stamina after this tick's regen, so the tick that refills stamina can
    /// also count down Endure or Reserves.
    /// </summary>
    public void ElapseGameTick(bool affectCooldowns)
    {
        // Pinning progress to 1 at full keeps none banked while full.
        if (stamina >= maximumStamina)
        {
            // Lock in the stamina here
            m_regenProgress = 1;
        }
        else
        {
            // Bonuses add up: Vigorous +50, FuriousRage +200 at 50 percent health or less after a
            // damaging last ability, EverReady +200 below 15 stamina, plus Warmth and brand
            // values. Vigorous alone gives 150 percent, or 750 progress per tick.
            int regenPercent = 100; // start 100% (normal)
            if (HasPassiveFlag(PassiveFlag.Vigorous))
            {
                regenPercent += k_uniqueModifyCost; // +50 (150% total)
            }
            if (HasPassiveFlag(PassiveFlag.FuriousRage) && entity.damageable != null
                && entity.damageable.percentHealth <= k_uniqueModifyCost
                && m_lastUsedAbility != null && m_lastUsedAbility.damaging)
            {
                regenPercent += 200;
            }
            if (HasPassiveFlag(PassiveFlag.EverReady) && stamina < 15)
            {
                regenPercent += 200;
            }
            if (HasPassiveFlag(PassiveFlag.Warmth))
            {
                regenPercent += PassiveBenefit.GetWarmthBonusForEntity(entity);
            }
            if (entity.brandable != null)
            {
                regenPercent += entity.brandable.GetBrandEffectValue(BrandEffect.SPRegen);
            }

            // If currently infected, then also reduce regen by 100%
            if (entity.enchantable != null && entity.enchantable.HasEnchantment(EnchantmentType.Infection))
            {
                // Subtracts the rate from itself, so infection sets regen to 0 whatever bonuses
                // applied.
                regenPercent -= Mathf.Min(regenPercent, regenPercent * 100 / 100);
            }

            // Recover stamina with new percentages
            m_regenProgress += k_staminaRegenProgressPerTick * regenPercent / 100;
        }

        // Must exceed 1000: from 1 at 100 percent, ticks reach 501 then 1001, so one point every
        // second tick. At 150 percent they reach 751, 1501, 1251, 1001, giving three points in
        // four ticks.
        while (m_regenProgress > 1000)
        {
            m_regenProgress -= 1000;

            // bypassInfection is true because infection has already zeroed the rate above.
            AddStamina(1, true);
            // On reaching the maximum, leftover progress is dropped and reset to 1.
            if (m_stamina >= maximumStamina)
            {
                // prep for next progress point
                m_regenProgress = 1;
                break;
            }
        }

        // Regen still runs when cooldowns are held.
        if (affectCooldowns == false)
        {
            return;
        }

        bool evaluate = false;

        // Each positive time-based counter drops by 1; reaching 0 flags a re-evaluation so that
        // ability's passives and traits come back.
        foreach (CooldownType cooldown in k_timeBasedCooldowns)
        {
            if (m_cooldowns[(int)cooldown] > 0)
            {
                m_cooldowns[(int)cooldown]--;
                if (m_cooldowns[(int)cooldown] == 0)
                {
                    evaluate = true;
                }
            }
        }

        // Peak-form cooldowns decay only at full health and full stamina.
        if (canDecrementPeakCooldowns)
        {
            foreach (CooldownType cooldown in k_peakFormTimeBasedCooldowns)
            {
                if (m_cooldowns[(int)cooldown] > 0)
                {
                    m_cooldowns[(int)cooldown]--;
                    if (m_cooldowns[(int)cooldown] == 0)
                    {
                        evaluate = true;
                    }
                }
            }
        }

        // At most one evaluation per tick, and only when some counter reached 0.
        if (evaluate)
        {
            EvaluateAbilitySet();
        }
    }
    /// <summary>
    /// Rebuilds every derived field from m_abilities and m_cooldowns in two passes; the basic
    /// attack is outside m_abilities and adds nothing. An ability with any running cooldown type
    /// gives no passive flags or added effects and is skipped for pacifism, area, longest range and
    /// physical target estimates, yet still counts toward hexable, mutable, movement, shortest
    /// range, power and accuracy. Reactive actives give only passives and cooldown usage.
    /// </summary>
    public void EvaluateAbilitySet()
    {
        m_activeAbilityCount = 0;
        m_allAttacksAreDirect = true;
        m_anyPassiveAbilities = false;
        m_areaNuker = false;
        m_baseMaximumStaminaCost = 0;
        m_bestPhysicalAttackExpectedTargets = 1;
        // A fresh array each call, so usage counts never carry over between evaluations.
        m_cooldownUsage = new int[(int)CooldownType.Alter + 1];
        m_healthDrainer = false;
        m_hexableAbilities = 0;
        m_nonHexableAbilities = 0;
        m_isFullPacifist = true;
        m_isPacifist = true;
        m_longestHostileAbilityRange = 1;
        m_longestAimedHostileAbilityRange = 0;
        m_maximumHealthDrainer = false;
        m_maximumStaminaCost = 0;
        m_meleeCombatant = false;
        m_mutableActives = 0;
        m_nonMutableActives = 0;
        m_rangedActiveAbilityCount = 0;
        m_shortestHostileAbilityRange = 100;
        m_shortestAimedHostileAbilityRange = 100;
        m_specialMovementAbilities = 0;
        m_usesPhysicalAccuracy = false;
        m_usesMagicalAccuracy = false;
        m_usesStatusAccuracy = false;
        m_usesPhysicalPower = false;
        m_usesMagicalPower = false;

        // HasPassiveFlag calls made during this method see only the flags gathered so far; the
        // stamina clamp below runs after all are in.
        m_passiveFlags.Clear();
        m_addedEffects.Clear();

        foreach (Ability ability in m_abilities)
        {
            // Check for passive ability
            if (m_anyPassiveAbilities == false && ability is PassiveAbility)
            {
                m_anyPassiveAbilities = true;
            }

            // Check to see if ability has cooldown
            bool hasCooldown = false;
            // Each cooldown type the ability lists bumps its usage count whether or not it is
            // running; any running one marks the ability as on cooldown.
            foreach (var data in ability.GetCooldownsForUser(entity))
            {
                ++m_cooldownUsage[(int)data.type];
                if (m_cooldowns[(int)data.type] > 0)
                {
                    hasCooldown = true;
                }
            }

            // Passives with cooldowns don't count
            if (hasCooldown == false)
            {
                // Add ability to passives
                foreach (PassiveBenefit benefit in ability.GetComponents<PassiveBenefit>())
                {
                    // Passive flags
                    foreach (PassiveFlag flag in benefit.GetFlags(entity))
                    {
                        // A flag granted by several abilities is stored once.
                        if (m_passiveFlags.Contains(flag) == false)
                        {
                            m_passiveFlags.AddLast(flag);
                        }
                    }

                    // Added effects
                    foreach (var effect in benefit.GetAddedEffects(entity))
                    {
                        m_addedEffects.AddLast(effect);
                    }
                }
            }

            ActiveAbility activeAbility = ability as ActiveAbility;
            if (activeAbility != null)
            {
                // Reaction triggered abilities do not count toward ability set properties
                if (activeAbility.reactionTriggers.Count > 0)
                {
                    // Reactive abilities stop here, after supplying passives and cooldown usage.
                    continue;
                }

                ++m_activeAbilityCount;

                // Check to see if ability is hexable
                if (Enchantable.AbilityHinderedByHex(activeAbility))
                {
                    // Each counted active lands in exactly one of the hexable and non-hexable
                    // counters.
                    ++m_hexableAbilities;
                }
                // else, check to see if special but no hex allowed
                else
                {
                    ++m_nonHexableAbilities;
                }

                // Check to see if ability is mutable
                if (Enchantable.CanUseAbilityWhileMuted(activeAbility))
                {
                    // Abilities usable while muted count as non-mutable, all others as mutable.
                    ++m_nonMutableActives;
                }
                // else, check to see if special but not mute allowed
                else
                {
                    ++m_mutableActives;
                }

                // Apply movement flag
                if (activeAbility.movement == true)
                {
                    // Counts movement actives whether or not they are on cooldown.
                    ++m_specialMovementAbilities;
                }

                if (activeAbility.hostile == true)
                {
                    // Any hostile active clears full pacifism, even one on cooldown.
                    m_isFullPacifist = false;
                }

                foreach (Effect effect in activeAbility.effects)
                {
                    // Check to see if any drain effects
                    if (m_healthDrainer == false)
                    {
                        DamageEffect damage = effect as DamageEffect;
                        if (damage != null && damage.drainToSourceStrength > 0)
                        {
                            m_healthDrainer = true;
                            // continue moves on to the next effect, so one effect can't set both
                            // drain flags; once a flag is set, later effects skip its check.
                            continue;
                        }
                    }
                    if (m_maximumHealthDrainer == false)
                    {
                        ReduceMaximumHealthEffect reduceMaxHealth = effect as ReduceMaximumHealthEffect;
                        if (reduceMaxHealth != null && reduceMaxHealth.drainToSourceStrength > 0)
                        {
                            m_maximumHealthDrainer = true;
                            continue;
                        }
                    }
                }

                // Apply melee combatant attribute?
                if (activeAbility.isMeleeAttack == true)
                {
                    // Set by any melee active, on cooldown or not.
                    m_meleeCombatant = true;
                }

                // Check to see if player should increment range count
                // Don't count melee-only abilities
                if (activeAbility.GetMaxRangeForUser(entity) > 1)
                {
                    // Range above 1 counts as ranged; range 1 does not.
                    ++m_rangedActiveAbilityCount;
                }

                // Apply attack range?
                if (activeAbility.GetMaxRangeForUser(entity) + activeAbility.areaMaximum < m_shortestHostileAbilityRange)
                {
                    // Shortest reach considers every non-reactive active, hostile or not and on
                    // cooldown or not.
                    m_shortestHostileAbilityRange = activeAbility.GetMaxRangeForUser(entity) + activeAbility.areaMaximum;
                }

                // Apply attack range for aimed abilities
                if (!(activeAbility is DirectAbility) && activeAbility.GetMaxRangeForUser(entity) + activeAbility.areaMaximum < m_shortestAimedHostileAbilityRange && activeAbility.GetMaxRangeForUser(entity) + activeAbility.areaMaximum >= 2)
                {
                    m_shortestAimedHostileAbilityRange = activeAbility.GetMaxRangeForUser(entity) + activeAbility.areaMaximum;
                }

                if (hasCooldown == false)
                {
                    if (activeAbility.damaging)
                    {
                        if (activeAbility.resistanceType == ResistanceType.Slash ||
                            activeAbility.resistanceType == ResistanceType.Impact ||
                            activeAbility.resistanceType == ResistanceType.Pierce)
                        {
                            // Only Slash, Impact and Pierce damage feeds the expected-target
                            // estimate.
                            int expectedTargets = activeAbility.EstimateExpectedTargetCount();
                            if (expectedTargets > m_bestPhysicalAttackExpectedTargets)
                            {
                                m_bestPhysicalAttackExpectedTargets = expectedTargets;
                            }
                        }
                    }

                    if (activeAbility.directlyDamaging == true && activeAbility.area != AreaType.None)
                    {
                        // Needs a directly damaging ability with an area shape.
                        m_areaNuker = true;
                    }
                    if (activeAbility.hostile == true)
                    {
                        m_isPacifist = false;
                        if (activeAbility.GetMaxRangeForUser(entity) + activeAbility.areaMaximum > m_longestHostileAbilityRange)
                        {
                            // Longest reach comes only from hostile abilities with no running
                            // cooldown.
                            m_longestHostileAbilityRange = activeAbility.GetMaxRangeForUser(entity) + activeAbility.areaMaximum;
                        }

                        // Apply attack range for aimed abilities
                        if (!(activeAbility is DirectAbility) && activeAbility.GetMaxRangeForUser(entity) + activeAbility.areaMaximum > m_longestAimedHostileAbilityRange && activeAbility.GetMaxRangeForUser(entity) + activeAbility.areaMaximum >= 2)
                        {
                            m_longestAimedHostileAbilityRange = activeAbility.GetMaxRangeForUser(entity) + activeAbility.areaMaximum;
                        }

                        if (!(activeAbility is DirectAbility) || activeAbility.GetMaxRangeForUser(entity) <= 1)
                        {
                            // A hostile non-Direct ability, or a Direct one with range 1 or less,
                            // means not every attack is direct.
                            m_allAttacksAreDirect = false;
                        }
                    }
                }

                // Apply uses power
                if (m_usesPhysicalPower == false || m_usesMagicalPower == false)
                {
                    if (activeAbility.directlyDamaging)
                    {
                        if (activeAbility.resistanceType == ResistanceType.Slash ||
                            activeAbility.resistanceType == ResistanceType.Impact ||
                            activeAbility.resistanceType == ResistanceType.Pierce)
                        {
                            // Slash, Impact and Pierce give physical power; any other directly
                            // damaging type gives magical power.
                            m_usesPhysicalPower = true;
                        }
                        else
                        {
                            m_usesMagicalPower = true;
                        }
                    }
                }

                // Evaluate uses accuracy
                if (activeAbility.aimingType == AimingType.Physical)
                {
                    m_usesPhysicalAccuracy = true;
                }
                else if (activeAbility.aimingType == AimingType.Magical)
                {
                    m_usesMagicalAccuracy = true;
                }

                // Evaluate uses status accuracy (weak for user but can still miss)
                if (activeAbility.debuffing && activeAbility.resistanceType != ResistanceType.Ice)
                {
                    // Ice debuffs don't count toward status accuracy.
                    m_usesStatusAccuracy = true;
                }
            }
        }

        // Adjust stamina if needed
        if (stamina > maximumStamina)
        {
            // Losing a flag such as Tireless can drop maximumStamina below current stamina.
            m_stamina = maximumStamina;
        }

        // Adjust shortest ability range if needed
        if (m_shortestHostileAbilityRange > m_longestHostileAbilityRange)
        {
            // Example: a hostile ability with reach 5 and a non-hostile one with reach 3 give
            // shortest 3 and longest 5; with no hostile abilities longest stays 1, so shortest is
            // clamped to 1.
            m_shortestHostileAbilityRange = m_longestHostileAbilityRange;
        }

        // Adjust shortest aimed ability range if needed
        if (m_shortestAimedHostileAbilityRange > m_longestAimedHostileAbilityRange)
        {
            m_shortestAimedHostileAbilityRange = m_longestAimedHostileAbilityRange;
        }

        // Adjusting the flags related to passives
        foreach (PassiveFlag flag in m_passiveFlags)
        {
            if (PassiveBenefit.k_nonPacifistPassives.Contains(flag))
            {
                // One non-pacifist passive makes the entity a melee combatant with shortest range
                // 1, overriding the scan; longest ranges are left alone.
                m_isFullPacifist = false;
                m_isPacifist = false;
                m_meleeCombatant = true;
                m_shortestHostileAbilityRange = 1;
                break;
            }
        }

        // Go through all abilities AGAIN - to determine the maximum stamina cost for any ability
        foreach (Ability ability in m_abilities)
        {
            ActiveAbility activeAbility = ability as ActiveAbility;
            if (activeAbility == null)
            {
                continue;
            }

            // Only abilities with advanced cooldowns are skipped while a counter runs; others
            // count toward the maximum even on cooldown.
            if (activeAbility.HasAdvancedCooldownsForUser(entity))
            {
                bool remainingDuration = false;
                foreach (var data in activeAbility.GetCooldownsForUser(entity))
                {
                    // GetCooldownAmount may clear a Light or Dark counter under Twilight during
                    // this check.
                    if (GetCooldownAmount(data.type) > 0)
                    {
                        remainingDuration = true;
                    }
                }
                if (remainingDuration == true)
                {
                    continue;
                }
            }

            // Tracks the highest current cost and, separately, the highest base cost; both stay 0
            // with no eligible actives.
            int abilityCost = activeAbility.GetStaminaCost(entity);
            if (abilityCost > m_maximumStaminaCost)
            {
                m_maximumStaminaCost = abilityCost;
            }
            int abilityBaseCost = activeAbility.baseStaminaCost;
            if (abilityBaseCost > m_baseMaximumStaminaCost)
            {
                m_baseMaximumStaminaCost = abilityBaseCost;
            }
        }
    }
    /// <summary>
    /// Slot 0 is the basic attack, 1 to Count map to index slot-1, and any other number, negatives
    /// included, returns null.
    /// </summary>
    public Ability GetAbility(int slotId)
    {
        if (slotId == 0)
        {
            return m_basicAttack;
        }
        else if (slotId >= 1 && slotId <= m_abilities.Count)
        {
            return m_abilities[slotId - 1];
        }

        return null;
    }
    public int CountAbilitiesOfResistanceType(ResistanceType type)
    {
        // Counts a copy from GetAllLearnedAbilities, so the basic attack is never counted.
        List<Ability> checkAbilities = new List<Ability>(GetAllLearnedAbilities()); // constructor copies abilities
        int count = 0;
        foreach(Ability a in checkAbilities)
        {
            if(a.resistanceType == type)
            {
                count++;
            }
        }
        return count;
    }
    /// <summary>
    /// Only Slash, Impact, Pierce, Fire, Ice and Electricity can block; other types return 0.
    /// Bonuses add with no cap, so GlacialShell alone gives 100. Example: Slash with BlockPhysical,
    /// BlockSlash and StoneStance after a non-movement ability gives 20 + 33 + 15 = 68.
    /// </summary>
    public int GetBlockChance(ResistanceType type)
    {
        bool checkType = false;
        bool checkElement = false;
        bool optionEnabled = false;
        bool hasReadyStanceFlag = false;
        bool hasMistShroud = false;
        bool hasGlacialShell = false;
        bool hasReadyBlockFlag = false;
        switch (type)
        {
            case ResistanceType.Slash:
                // Physical types pair BlockPhysical with a per-type flag and allow IcyShield; the
                // elemental types below pair BlockElemental and allow MistShroud instead.
                checkType = HasPassiveFlag(PassiveFlag.BlockPhysical);
                checkElement = HasPassiveFlag(PassiveFlag.BlockSlash);
                optionEnabled = true;
                hasReadyStanceFlag = true;
                hasGlacialShell = true;
                hasReadyBlockFlag = true;
                break;
            case ResistanceType.Impact:
                checkType = HasPassiveFlag(PassiveFlag.BlockPhysical);
                checkElement = HasPassiveFlag(PassiveFlag.BlockImpact);
                optionEnabled = true;
                hasReadyStanceFlag = true;
                hasGlacialShell = true;
                hasReadyBlockFlag = true;
                break;
            case ResistanceType.Pierce:
                checkType = HasPassiveFlag(PassiveFlag.BlockPhysical);
                checkElement = HasPassiveFlag(PassiveFlag.BlockPierce);
                optionEnabled = true;
                hasReadyStanceFlag = true;
                hasGlacialShell = true;
                hasReadyBlockFlag = true;
                break;
            case ResistanceType.Fire:
                checkType = HasPassiveFlag(PassiveFlag.BlockElemental);
                checkElement = HasPassiveFlag(PassiveFlag.BlockFire);
                optionEnabled = true;
                hasMistShroud = true;
                hasGlacialShell = true;
                hasReadyBlockFlag = true;
                break;
            case ResistanceType.Ice:
                checkType = HasPassiveFlag(PassiveFlag.BlockElemental);
                checkElement = HasPassiveFlag(PassiveFlag.BlockIce);
                optionEnabled = true;
                hasMistShroud = true;
                hasGlacialShell = true;
                hasReadyBlockFlag = true;
                break;
            case ResistanceType.Electricity:
                checkType = HasPassiveFlag(PassiveFlag.BlockElemental);
                checkElement = HasPassiveFlag(PassiveFlag.BlockElectricity);
                optionEnabled = true;
                hasMistShroud = true;
                hasGlacialShell = true;
                hasReadyBlockFlag = true;
                break;
        }

        int blockChance = 0;

        if (checkType)
        {
            blockChance += 20;
        }
        if (checkElement)
        {
            blockChance += 33;
        }

        // Add Stone Stance skill bonus
        if (optionEnabled && HasPassiveFlag(PassiveFlag.StoneStance) && m_lastUsedAbility != null && !m_lastUsedAbility.movement)
        {
            // Reads the raw field, so there is no bonus before any ability has been recorded.
            blockChance += 15;
        }

        // Add Icy Shield skill bonus
        if (hasReadyStanceFlag && HasPassiveFlag(PassiveFlag.IcyShield) && m_lastUsedAbility != null && m_lastUsedAbility.resistanceType == ResistanceType.Ice)
        {
            // IcyShield guards physical hits after an Ice ability; MistShroud does the same for
            // elemental hits.
            blockChance += 25;
        }

        // Add Mist Shroud skill bonus
        if (hasMistShroud && HasPassiveFlag(PassiveFlag.MistShroud) && m_lastUsedAbility != null && m_lastUsedAbility.resistanceType == ResistanceType.Ice)
        {
            blockChance += 25;
        }

        // Add Glacial Shell skill bonus
        if (hasGlacialShell && HasPassiveFlag(PassiveFlag.GlacialShell))
        {
            blockChance += 100;
        }

        // Add Ready Block skill bonus
        if (hasReadyBlockFlag && HasPassiveFlag(PassiveFlag.ReadyBlock) && m_lastUsedAbility != null && m_lastUsedAbility is DirectAbility)
        {
            // ReadyBlock needs the last ability to be a physical DirectAbility.
            if (m_lastUsedAbility.resistanceType == ResistanceType.Slash ||
                m_lastUsedAbility.resistanceType == ResistanceType.Pierce ||
                m_lastUsedAbility.resistanceType == ResistanceType.Impact)
            {
                blockChance += 20;
            }
        }

        return blockChance;
    }
    /// <summary>
    /// Flat bonuses add up: Evasion 10, EvadeStep 25 after a movement ability, MobCover 15 beside
    /// another hostile character, and LuckyDodge 20 unless ignoreConsumable; all four give 70.
    /// </summary>
    public int GetDodgeChance(Entity attackSource, bool ignoreConsumable)
    {
        int dodgeChance = 0;

        // Add Evasion skill bonus
        if (HasPassiveFlag(PassiveFlag.Evasion))
        {
            dodgeChance += 10;
        }

        // Add Evade Step skill bonus
        if (HasPassiveFlag(PassiveFlag.EvadeStep) && lastUsedAbility.movement)
        {
            // Reads the property, which substitutes BasicPass for null.
            dodgeChance += 25;
        }

        if (HasPassiveFlag(PassiveFlag.MobCover))
        {
            // Scans the 3x3 block around the entity's position, its own cell included; the attack
            // source itself never counts as cover.
            IVector2 check = new IVector2(0, 0);
            bool foundAdjacentHostile = false;

            for (int y = -1; y <= 1; ++y)
            {
                for (int x = -1; x <= 1; ++x)
                {
                    check.x = entity.position.x + x;
                    check.y = entity.position.y + y;

                    Cell checkCell = Demon.activeLevel.GetCell(check);
                    if (checkCell.character != null && checkCell.character != attackSource && entity.GetReaction(checkCell.character) == Reaction.Hostile)
                    {
                        foundAdjacentHostile = true;
                        // Leaves the x loop; the y loop keeps going but the found flag stays set.
                        break;
                    }
                    if (foundAdjacentHostile)
                    {
                        break;
                    }
                }
            }

            if (foundAdjacentHostile)
            {
                dodgeChance += 15;
            }
        }

        // Don't apply consumable for calculating attack ratings or performing some dodges
        if (ignoreConsumable == false)
        {
            // Add Lucky Dodge skill bonus
            if (HasPassiveFlag(PassiveFlag.LuckyDodge))
            {
                dodgeChance += 20;
            }
        }

        return dodgeChance;
    }
    /// <summary>
    /// 33 only when both the last ability and the incoming one are physical DirectAbilities;
    /// otherwise 0.
    /// </summary>
    public int GetParryChance(ActiveAbility incomingAbility)
    {
        int parryChance = 0;

        // Add Parry skill bonus
        if (HasPassiveFlag(PassiveFlag.Parry) && lastUsedAbility is DirectAbility &&
            (lastUsedAbility.resistanceType == ResistanceType.Slash || lastUsedAbility.resistanceType == ResistanceType.Impact || lastUsedAbility.resistanceType == ResistanceType.Pierce)
            && incomingAbility is DirectAbility && (incomingAbility.resistanceType == ResistanceType.Slash || incomingAbility.resistanceType == ResistanceType.Impact || incomingAbility.resistanceType == ResistanceType.Pierce))
        {
            parryChance += 33;
        }

        return parryChance;
    }
    /// <summary>
    /// Basic attack first, then non-reactive learned actives in slot order; passives and reactive
    /// abilities are left out.
    /// </summary>
    public LinkedList<ActiveAbility> GetAllActiveAbilities()
    {
        LinkedList<ActiveAbility> activeAbilities = new LinkedList<ActiveAbility>();

        foreach (Ability ability in m_abilities)
        {
            ActiveAbility check = ability as ActiveAbility;
            // Make sure not reactive trigger ability
            if (check != null && check.reactionTriggers.Count == 0)
            {
                activeAbilities.AddLast(ability as ActiveAbility);
            }
        }

        // Don't forget to add the basic attack
        activeAbilities.AddFirst(m_basicAttack);

        return activeAbilities;
    }
    // This function returns all learned abilities rather than an effective list of all currently held abilities...
    public List<Ability> GetAllLearnedAbilities()
    {
        // Returns a new list, so callers can change it without touching the slots; the basic
        // attack is not in it.
        List<Ability> abilities = new List<Ability>(m_abilities.Count);
        foreach (Ability ability in m_abilities)
        {
            abilities.Add(ability);
        }
        return abilities;
    }
    /// <summary>
    /// Reactive actives in slot order; the basic attack is not checked.
    /// </summary>
    public LinkedList<ActiveAbility> GetAllReactiveAbilities()
    {
        LinkedList<ActiveAbility> reactiveAbilities = new LinkedList<ActiveAbility>();

        foreach (Ability ability in m_abilities)
        {
            ActiveAbility check = ability as ActiveAbility;
            // Make sure it is a reactive trigger ability
            if (check != null && check.reactionTriggers.Count > 0)
            {
                reactiveAbilities.AddLast(ability as ActiveAbility);
            }
        }

        return reactiveAbilities;
    }
    /// <summary>
    /// For Light or Dark under Twilight at 50 percent health or less, a counter of 20 or less is
    /// cleared in place and 0 returned; the other counter of the pair is untouched. This write
    /// doesn't call EvaluateAbilitySet, so derived fields catch up at the next evaluation.
    /// </summary>
    public int GetCooldownAmount(CooldownType type)
    {
        if (type == CooldownType.Light || type == CooldownType.Dark)
        {
            // if I have twilight get the cooldown and check for eligibility
            if (HasPassiveFlag(PassiveFlag.Twilight)
                 && m_cooldowns[(int)type] <= 20
                     && entity.damageable != null && entity.damageable.percentHealth <= k_uniqueModifyCost)
            {
                // should just set it to 0, no need to actually call the removal or anything
                m_cooldowns[(int)type] = 0;
            }
        }

        return m_cooldowns[(int)type];
    }
    /// <summary>
    /// Reflects the last evaluation.
    /// </summary>
    public int GetCooldownUsageCount(CooldownType type)
    {
        return m_cooldownUsage[(int)type];
    }
    /// <summary>
    /// Like GetAbility, but returns null for passive and reactive abilities.
    /// </summary>
    public ActiveAbility GetIfActiveAbility(int slotId)
    {
        if (slotId == 0)
        {
            return m_basicAttack;
        }
        else if (slotId >= 1 && slotId <= m_abilities.Count)
        {
            ActiveAbility ability = m_abilities[slotId - 1] as ActiveAbility;
            if (ability != null && ability.reactionTriggers.Count == 0)
            {
                return m_abilities[slotId - 1] as ActiveAbility;
            }
            
            return null;
        }

        return null;
    }
    /// <summary>
    /// Kill-based and new-level cooldowns are not checked.
    /// </summary>
    public bool HasAnyTimeBasedCooldowns()
    {
        foreach (CooldownType cooldown in k_timeBasedCooldowns)
        {
            if (m_cooldowns[(int)cooldown] > 0)
            {
                return true;
            }
        }

        foreach (CooldownType cooldown in k_peakFormTimeBasedCooldowns)
        {
            if (m_cooldowns[(int)cooldown] > 0)
            {
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// From the last evaluation; a passive on cooldown still counts.
    /// </summary>
    public bool HasAnyPassives()
    {
        return m_anyPassiveAbilities;
    }
    /// <summary>
    /// Linear search of the flags from the last evaluation.
    /// </summary>
    public bool HasPassiveFlag(PassiveFlag flag)
    {
        return m_passiveFlags.Contains(flag);
    }
    /// <summary>
    /// Evaluates first so passives such as Tireless are known before stamina is filled; the reverse
    /// order would fill to the old maximum.
    /// </summary>
    public void Initialize()
    {
        EvaluateAbilitySet();
		m_stamina = maximumStamina;
    }
    /// <summary>
    /// Replaces the learned list, then applies each child element by name; unknown names are
    /// ignored and a missing cooldown element leaves its counter as it was. Numbers go through
    /// Convert.ToInt32, which throws on non-numeric text. One evaluation runs at the end.
    /// </summary>
    public override void LoadFromXmlNode(XmlNode node)
    {
        m_abilities = new List<Ability>(k_abilitySlotMax);
        foreach (XmlNode child in node.ChildNodes)
        {
            switch (child.Name)
            {
                case "stamina":
                    m_stamina = Convert.ToInt32(child.InnerText);
                    break;
				case "regenProgress":
					m_regenProgress = Convert.ToInt32(child.InnerText);
					break;
                // Looks among ability prefabs first, then among consumables, so a consumable that
                // was last used can be restored.
                case "lastUsedAbility":
                    // Chaining multiple resources together looks for prefabs in abilities first
                    GameObject template = Resources.Load("Prefabs/Ability/" + child.InnerText) as GameObject;
                    // If no ability prefab was found, then it must be a consumable item
                    if (template == null)
                    {
                        // So look for the requested ability as an item resource
                        template = Resources.Load("Prefabs/Ability/Consumables/" + child.InnerText) as GameObject;
                    }
                    // Apply this result as the "last used ability"
                    m_lastUsedAbility = template.GetComponent<ActiveAbility>();
                    break;
                case "basicAttack":
                    // Resolved by name under Prefabs/Ability, matching the object name
                    // SaveToXmlNode writes.
                    m_basicAttack = (Resources.Load("Prefabs/Ability/" + child.InnerText) as GameObject).GetComponent<ActiveAbility>();
                    break;
                case "abilitySlots":
                    m_abilitySlots = Convert.ToInt32(child.InnerText);
                    break;
                case "ability":
                    // Each element appends one slot in document order, without AddAbility's
                    // duplicate check or reaction refresh.
                    m_abilities.Add((Resources.Load("Prefabs/Ability/" + child.InnerText) as GameObject).GetComponent<Ability>());
                    break;
                case "luckCooldown":
                    m_cooldowns[(int)CooldownType.Luck] = Convert.ToInt32(child.InnerText);
                    break;
                case "breathCooldown":
                    m_cooldowns[(int)CooldownType.Breath] = Convert.ToInt32(child.InnerText);
                    break;
                case "presenceCooldown":
                    m_cooldowns[(int)CooldownType.Presence] = Convert.ToInt32(child.InnerText);
                    break;
                case "lightCooldown":
                    m_cooldowns[(int)CooldownType.Light] = Convert.ToInt32(child.InnerText);
                    break;
                case "darkCooldown":
                    m_cooldowns[(int)CooldownType.Dark] = Convert.ToInt32(child.InnerText);
                    break;
                case "endureCooldown":
                    m_cooldowns[(int)CooldownType.Endure] = Convert.ToInt32(child.InnerText);
                    break;
                case "cantripCooldown":
                    m_cooldowns[(int)CooldownType.Cantrip] = Convert.ToInt32(child.InnerText);
                    break;
                case "factorCooldown":
                    m_cooldowns[(int)CooldownType.Factor] = Convert.ToInt32(child.InnerText);
                    break;
                case "chargeCooldown":
                    m_cooldowns[(int)CooldownType.Charge] = Convert.ToInt32(child.InnerText);
                    break;
                case "soulCooldown":
                    m_cooldowns[(int)CooldownType.Soul] = Convert.ToInt32(child.InnerText);
                    break;
                case "summonCooldown":
                    m_cooldowns[(int)CooldownType.Summon] = Convert.ToInt32(child.InnerText);
                    break;
                case "dismissCooldown":
                    m_cooldowns[(int)CooldownType.Dismiss] = Convert.ToInt32(child.InnerText);
                    break;
                case "networkCooldown":
                    m_cooldowns[(int)CooldownType.Network] = Convert.ToInt32(child.InnerText);
                    break;
                case "transmitCooldown":
                    m_cooldowns[(int)CooldownType.Transmit] = Convert.ToInt32(child.InnerText);
                    break;
                case "lureCooldown":
                    m_cooldowns[(int)CooldownType.Lure] = Convert.ToInt32(child.InnerText);
                    break;
                case "bravadoCooldown":
                    m_cooldowns[(int)CooldownType.Bravado] = Convert.ToInt32(child.InnerText);
                    break;
                case "restoreCooldown":
                    m_cooldowns[(int)CooldownType.Restore] = Convert.ToInt32(child.InnerText);
                    break;
                case "heatCooldown":
                    m_cooldowns[(int)CooldownType.Heat] = Convert.ToInt32(child.InnerText);
                    break;
                case "coldCooldown":
                    m_cooldowns[(int)CooldownType.Cold] = Convert.ToInt32(child.InnerText);
                    break;
                case "miracleCooldown":
                    m_cooldowns[(int)CooldownType.Miracle] = Convert.ToInt32(child.InnerText);
                    break;
                case "voltageCooldown":
                    m_cooldowns[(int)CooldownType.Voltage] = Convert.ToInt32(child.InnerText);
                    break;
                case "reservesCooldown":
                    m_cooldowns[(int)CooldownType.Reserves] = Convert.ToInt32(child.InnerText);
                    break;
                case "wellspringCooldown":
                    m_cooldowns[(int)CooldownType.Wellspring] = Convert.ToInt32(child.InnerText);
                    break;
                case "reviveCooldown":
                    m_cooldowns[(int)CooldownType.Revive] = Convert.ToInt32(child.InnerText);
                    break;
                case "bScanCooldown":
                    m_cooldowns[(int)CooldownType.BScan] = Convert.ToInt32(child.InnerText);
                    break;
                case "alterCooldown":
                    m_cooldowns[(int)CooldownType.Alter] = Convert.ToInt32(child.InnerText);
                    break;
            }
        }

        EvaluateAbilitySet();
    }
    /// <summary>
    /// Deducts stamina, floored at 0, then adds each cooldown the ability lists for this entity
    /// through AddCooldown, so Luck scaling, Twilight, rerouting and Light/Dark mirroring all
    /// apply. AddCooldown evaluates on each non-zero amount; the explicit evaluation below covers
    /// costs with stamina and no cooldown entries.
    /// </summary>
    public void PayAbilityCosts(ActiveAbility ability)
    {
        int staminaCost = ability.GetStaminaCost(entity);
        m_stamina -= staminaCost;
        if (m_stamina < 0)
        {
            m_stamina = 0;
        }

        // Copied into a list so its count can be checked after the loop.
        List<CooldownData> cooldowns = new List<CooldownData>(ability.GetCooldownsForUser(entity));
        foreach (var data in cooldowns)
        {
            AddCooldown(data.type, data.amount);
        }

        // Evaluate if needed
        if (staminaCost > 0 && cooldowns.Count <= 0)
        {
            EvaluateAbilitySet();
        }
    }
    /// <summary>
    /// Subtracts with no Light/Dark mirroring and evaluates only when the counter reaches 0, which
    /// is then clamped; a negative amount raises the counter without evaluation.
    /// </summary>
    public void ReduceCooldown(CooldownType cooldown, int amount)
    {
        if (amount == 0)
        {
            return;
        }

        m_cooldowns[(int)cooldown] -= amount;
        if (m_cooldowns[(int)cooldown] <= 0)
        {
            m_cooldowns[(int)cooldown] = 0;
            EvaluateAbilitySet();
        }
    }
    /// <summary>
    /// Subtracts levelPercentage from each running kill-based counter, clamping at 0. Example: Soul
    /// at 120 with 50 per call reaches 0 on the third call.
    /// </summary>
    public void ReduceKillBasedCooldowns(int levelPercentage)
    {
        bool evaluate = false;

        foreach (CooldownType cooldown in k_killBasedCooldowns)
        {
            if (m_cooldowns[(int)cooldown] > 0)
            {
                m_cooldowns[(int)cooldown] -= levelPercentage;
                if (m_cooldowns[(int)cooldown] <= 0)
                {
                    m_cooldowns[(int)cooldown] = 0;
                    evaluate = true;
                }
            }
        }

        if (evaluate)
        {
            EvaluateAbilitySet();
        }
    }
    /// <summary>
    /// Fixed 10 per call, so a counter of 25 clears on the third call.
    /// </summary>
    public void ReduceNewLevelBasedCooldowns()
    {
        bool evaluate = false;

        foreach (CooldownType cooldown in k_newLevelBasedCooldowns)
        {
            if (m_cooldowns[(int)cooldown] > 0)
            {
                m_cooldowns[(int)cooldown] -= 10;
                if (m_cooldowns[(int)cooldown] <= 0)
                {
                    m_cooldowns[(int)cooldown] = 0;
                    evaluate = true;
                }
            }
        }

        if (evaluate)
        {
            EvaluateAbilitySet();
        }
    }
    /// <summary>
    /// Converts the list index to a slot number and delegates; an ability not held is ignored.
    /// </summary>
    public void RemoveAbility(Ability ability)
    {
        if (m_abilities.Contains(ability))
        {
            RemoveAbility(m_abilities.IndexOf(ability) + 1);
        }
    }
    /// <summary>
    /// Slot 0 and slots past the end are ignored, so the basic attack can't be removed. Later
    /// abilities shift down one slot. Here reactions refresh before evaluation.
    /// </summary>
    public void RemoveAbility(int targetSlot)
    {
        if (targetSlot == 0 || (targetSlot - 1) >= m_abilities.Count)
        {
            return;
        }
        Ability replacing = m_abilities[targetSlot - 1];
        m_abilities.RemoveAt(targetSlot - 1);

        ActiveAbility activeAbility = replacing as ActiveAbility;
        if (Demon.activeLevel != null && activeAbility != null && activeAbility.reactionTriggers.Count > 0)
        {
            Demon.activeLevel.UpdateReactions(this);
        }

        EvaluateAbilitySet();
    }
    /// <summary>
    /// No re-evaluation and no Infection or DragonSoul handling.
    /// </summary>
    public void RemoveStamina(int amount)
    {
        m_stamina -= amount;
        if (m_stamina < 0)
        {
            m_stamina = 0;
        }
    }
    /// <summary>
    /// Writes the element names LoadFromXmlNode reads. Abilities are stored by object name and
    /// reloaded from Resources by that name. lastUsedAbility is left out when the field is null,
    /// though after any read of the property it holds BasicPass.
    /// </summary>
    public override XmlNode SaveToXmlNode(XmlDocument document)
    {
        XmlNode componentNode = document.CreateElement("AbilitySet");

        XmlUtility.AddInnerTextNode(componentNode, "stamina", m_stamina.ToString());
        XmlUtility.AddInnerTextNode(componentNode, "regenProgress", m_regenProgress.ToString());
        // Check to see if ability has been set before
        if (m_lastUsedAbility != null)
        {
            XmlUtility.AddInnerTextNode(componentNode, "lastUsedAbility", m_lastUsedAbility.name);
        }
        XmlUtility.AddInnerTextNode(componentNode, "basicAttack", m_basicAttack.name);
        XmlUtility.AddInnerTextNode(componentNode, "abilitySlots", m_abilitySlots.ToString());
        // One element per slot in order, so loading restores slot numbers.
        foreach (Ability ability in m_abilities)
        {
            XmlUtility.AddInnerTextNode(componentNode, "ability", ability.name);
        }
        XmlUtility.AddInnerTextNode(componentNode, "luckCooldown", m_cooldowns[(int)CooldownType.Luck].ToString());
        XmlUtility.AddInnerTextNode(componentNode, "breathCooldown", m_cooldowns[(int)CooldownType.Breath].ToString());
        XmlUtility.AddInnerTextNode(componentNode, "presenceCooldown", m_cooldowns[(int)CooldownType.Presence].ToString());
        XmlUtility.AddInnerTextNode(componentNode, "lightCooldown", m_cooldowns[(int)CooldownType.Light].ToString());
        XmlUtility.AddInnerTextNode(componentNode, "darkCooldown", m_cooldowns[(int)CooldownType.Dark].ToString());
        XmlUtility.AddInnerTextNode(componentNode, "endureCooldown", m_cooldowns[(int)CooldownType.Endure].ToString());
        XmlUtility.AddInnerTextNode(componentNode, "cantripCooldown", m_cooldowns[(int)CooldownType.Cantrip].ToString());
        XmlUtility.AddInnerTextNode(componentNode, "factorCooldown", m_cooldowns[(int)CooldownType.Factor].ToString());
        XmlUtility.AddInnerTextNode(componentNode, "chargeCooldown", m_cooldowns[(int)CooldownType.Charge].ToString());
        XmlUtility.AddInnerTextNode(componentNode, "soulCooldown", m_cooldowns[(int)CooldownType.Soul].ToString());
        XmlUtility.AddInnerTextNode(componentNode, "summonCooldown", m_cooldowns[(int)CooldownType.Summon].ToString());
        XmlUtility.AddInnerTextNode(componentNode, "dismissCooldown", m_cooldowns[(int)CooldownType.Dismiss].ToString());
        XmlUtility.AddInnerTextNode(componentNode, "networkCooldown", m_cooldowns[(int)CooldownType.Network].ToString());
        XmlUtility.AddInnerTextNode(componentNode, "transmitCooldown", m_cooldowns[(int)CooldownType.Transmit].ToString());
        XmlUtility.AddInnerTextNode(componentNode, "lureCooldown", m_cooldowns[(int)CooldownType.Lure].ToString());
        XmlUtility.AddInnerTextNode(componentNode, "bravadoCooldown", m_cooldowns[(int)CooldownType.Bravado].ToString());
        XmlUtility.AddInnerTextNode(componentNode, "restoreCooldown", m_cooldowns[(int)CooldownType.Restore].ToString());
        XmlUtility.AddInnerTextNode(componentNode, "heatCooldown", m_cooldowns[(int)CooldownType.Heat].ToString());
        XmlUtility.AddInnerTextNode(componentNode, "coldCooldown", m_cooldowns[(int)CooldownType.Cold].ToString());
        XmlUtility.AddInnerTextNode(componentNode, "miracleCooldown", m_cooldowns[(int)CooldownType.Miracle].ToString());
        XmlUtility.AddInnerTextNode(componentNode, "voltageCooldown", m_cooldowns[(int)CooldownType.Voltage].ToString());
        XmlUtility.AddInnerTextNode(componentNode, "reservesCooldown", m_cooldowns[(int)CooldownType.Reserves].ToString());
        XmlUtility.AddInnerTextNode(componentNode, "wellspringCooldown", m_cooldowns[(int)CooldownType.Wellspring].ToString());
        XmlUtility.AddInnerTextNode(componentNode, "reviveCooldown", m_cooldowns[(int)CooldownType.Revive].ToString());
        XmlUtility.AddInnerTextNode(componentNode, "bScanCooldown", m_cooldowns[(int)CooldownType.BScan].ToString());
        XmlUtility.AddInnerTextNode(componentNode, "alterCooldown", m_cooldowns[(int)CooldownType.Alter].ToString());

        return componentNode;
    }
    /// <summary>
    /// Takes slot numbers 1 to Count; slot 0 or an out-of-range slot returns false with no change.
    /// </summary>
    public bool SwapAbilitySlots(int first, int second)
    {
        if ((first - 1) >= m_abilities.Count || (second - 1) >= m_abilities.Count || (first - 1) < 0 || (second - 1) < 0)
        {
            return false;
        }

        Ability temp = m_abilities[first - 1];
        m_abilities[first - 1] = m_abilities[second - 1];
        m_abilities[second - 1] = temp;

        EvaluateAbilitySet();
        return true;
    }
    /// <summary>
    /// Clears one counter with no Light/Dark mirroring and always re-evaluates.
    /// </summary>
    public void ZeroOutCooldown(CooldownType cooldown)
    {
        m_cooldowns[(int)cooldown] = 0;
        EvaluateAbilitySet();
    }
    public void ZeroOutCooldowns()
    {
        // Clears every entry, across all four groups.
        for (int index = 0; index < m_cooldowns.GetLength(0); ++index)
        {
            m_cooldowns[index] = 0;
        }

        EvaluateAbilitySet();
    }
}
