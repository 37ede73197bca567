/*
 * Tracks the timed status effects on one entity as a list of EnchantmentData records, and drives
 * their rules and their on-screen icon. Static tables indexed by the enchantment type's integer
 * value give each type its colour, resistance category, tag text, standard duration and atlas
 * tile. Static lists sort types into behaviour groups. ApplyEnchantment adds a record at the front
 * of the list, or bounces or extends an existing one, and adjusts the owning entity's actor energy
 * and ability set. ElapseGameTick and the reduction methods count durations down and queue Demon
 * results, while RemoveEnchantment deletes a record and restores energy. Update cycles the
 * displayed icon each frame, and XML save and load with Relink persist the list.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// Reaches its owner through the inherited entity reference. When enchantments change it touches
/// that entity's actor, abilitySet and aiController, so those parts see the effects the moment they
/// are added or removed.
/// </summary>
[AddComponentMenu("Entity/Components/Enchantable")]
public class Enchantable : EntityComponent
{
    #region Variables

    /// <summary>
    /// Negative types, read by AnyBadEnchantment, BadEnchantmentCount, RemoveAllBadEnchantments,
    /// ReduceBadEnchantmentDurations and the negative-only mode of ElapseGameTick.
    /// LinkedList.Contains is a linear scan, so each lookup walks the whole list.
    /// </summary>
    public static readonly LinkedList<EnchantmentType> k_badEnchantments = new LinkedList<EnchantmentType>(new EnchantmentType[]
    {
        EnchantmentType.Infection,
        EnchantmentType.EvasionDown,
        EnchantmentType.AccuracyDown,
        EnchantmentType.Stun,
        EnchantmentType.Chill,
        EnchantmentType.Shock,
        EnchantmentType.Poison,
        EnchantmentType.OffenseDown,
        EnchantmentType.DefenseDown,
        EnchantmentType.Guilt,
        EnchantmentType.Pariah,
        EnchantmentType.Sleep,
        EnchantmentType.Panic,
        EnchantmentType.PoisonPlus,
        EnchantmentType.PoisonPlusPlus,
        EnchantmentType.SpeedDown,
        EnchantmentType.Mended,
        EnchantmentType.Charm,
        EnchantmentType.Mute,
        EnchantmentType.Paralyze,
        EnchantmentType.Ignite,
        EnchantmentType.Hex,
        EnchantmentType.Held,
        EnchantmentType.HeldPlus,
        EnchantmentType.HeldPlusPlus,
        EnchantmentType.Blind,
        EnchantmentType.Melting,
        EnchantmentType.Harden,
        EnchantmentType.Stone
    });

    /// <summary>
    /// Types checked only by AnyDamagingEnchantment; the poison tiers, Ignite and Melting all
    /// count.
    /// </summary>
    public static readonly LinkedList<EnchantmentType> k_damagingEnchantments = new LinkedList<EnchantmentType>(new EnchantmentType[]
    {
        EnchantmentType.Poison,
        EnchantmentType.PoisonPlus,
        EnchantmentType.PoisonPlusPlus,
        EnchantmentType.Ignite,
        EnchantmentType.Melting
    });

    /// <summary>
    /// Core disabling set. It blocks active abilities that are not usableWhileDisabled, forces
    /// BasicPass when a new enchantment is applied, and is folded into the passive and reactive
    /// checks. After Stun or Shock is removed, energy is restored only when none of these remains.
    /// </summary>
    public static readonly LinkedList<EnchantmentType> k_disablingEnchantments = new LinkedList<EnchantmentType>(new EnchantmentType[]
    {
        EnchantmentType.Stun,
        EnchantmentType.Shock,
        EnchantmentType.Sleep,
        EnchantmentType.Stone
    });

    /// <summary>
    /// Indexed by (int)EnchantmentType in WriteEnchantmentTag, so rows must follow the enum's
    /// declaration order. A new enum value needs a row here, or the lookup runs past the end of the
    /// list. Every colour is fully opaque.
    /// </summary>
    public static readonly List<Color32> k_enchantmentColors = new List<Color32>(new Color32[]
    {
        new Color32(0, 0, 0, 255),          // None
        new Color32(128, 64, 0, 255),       // Infection
        new Color32(32, 128, 0, 255),       // EVD Down
        new Color32(255, 0, 0, 255),        // Distrust
        new Color32(0, 128, 128, 255),      // ACC Down
        new Color32(255, 255, 0, 255),      // Stun
        new Color32(64, 255, 0, 255),       // EVD Up
        new Color32(0, 255, 255, 255),      // Chill
        new Color32(255, 255, 0, 255),      // Shock,
        new Color32(0, 255, 255, 255),      // ACC Up
        new Color32(65, 16, 255, 255),      // Poison
        new Color32(255, 128, 32, 255),     // OFF Up
        new Color32(192, 64, 0, 255),       // OFF Down
        new Color32(192, 96, 255, 255),     // DEF Up
        new Color32(128, 0, 192, 255),      // DEF Down
        new Color32(176, 255, 0, 255),      // Regen
        new Color32(255, 160, 255, 255),    // Guilt
        new Color32(255, 0, 96, 255),       // Pariah
        new Color32(0, 255, 255, 255),      // Sleep
        new Color32(255, 192, 0, 255),      // Panic
        new Color32(170, 16, 255, 255),     // Poison+,
        new Color32(255, 16, 105, 255),     // Poison++
        new Color32(255, 255, 255, 255),    // SPD Up
        new Color32(128, 128, 128, 255),    // SPD Down,
        new Color32(128, 128, 128, 255),    // Mended
        new Color32(192, 0, 0, 255),        // Agony
        new Color32(255, 255, 0, 255),      // Heroism
        new Color32(255, 128, 128, 255),    // Charm
        new Color32(224, 192, 255, 255),    // Mute,
        new Color32(224, 128, 0, 255),      // Paralyze
        new Color32(255, 128, 0, 255),      // Ignite
        new Color32(255, 0, 96, 255),       // Hex
        new Color32(255, 224, 0, 255),      // Held
        new Color32(255, 128, 0, 255),      // Held+
        new Color32(255, 0, 0, 255),        // Held++
        new Color32(128, 224, 255, 255),    // Blind
        new Color32(192, 255, 0, 255),      // Melting
        new Color32(160, 160, 160, 255),    // Harden
        new Color32(128, 128, 128, 255)     // Stone
    });

    /// <summary>
    /// Maps each type, by its integer value, to the category that AnyEnchantmentOfType,
    /// GetEnchantmentsOfType and ReduceEnchantmentDurationByType compare against. Types mapped to
    /// None match only when a caller asks for ResistanceType.None. Row order must follow the enum.
    /// </summary>
    public static readonly List<ResistanceType> k_enchantmentResistanceTypes = new List<ResistanceType>(new ResistanceType[]
    {
        ResistanceType.None,    // None
        ResistanceType.Body,    // Infection
        ResistanceType.Debuff,  // EVD Down
        ResistanceType.None,    // Distrust
        ResistanceType.Debuff,  // ACC Down
        ResistanceType.Mind,    // Stun
        ResistanceType.Buff,    // EVD Up
        ResistanceType.Ice,     // Chill
        ResistanceType.Electricity, // Shock
        ResistanceType.Buff,    // ACC Up
        ResistanceType.Body,    // Poison
        ResistanceType.Buff,    // OFF Up
        ResistanceType.Debuff,  // OFF Down
        ResistanceType.Buff,    // DEF Up
        ResistanceType.Debuff,  // DEF Down
        ResistanceType.None,    // Regen
        ResistanceType.Light,   // Guilt
        ResistanceType.Dark,    // Pariah
        ResistanceType.Mind,    // Sleep
        ResistanceType.Mind,    // Panic
        ResistanceType.Body,    // Poison+
        ResistanceType.Body,    // Poison++
        ResistanceType.Buff,    // SPD Up
        ResistanceType.Debuff,  // SPD Down
        ResistanceType.None,    // Mended
        ResistanceType.None,    // Agony
        ResistanceType.None,    // Heroism
        ResistanceType.Mind,    // Charm
        ResistanceType.Light,   // Mute
        ResistanceType.Body,    // Paralyze
        ResistanceType.Fire,    // Ignite
        ResistanceType.Dark,    // Hex
        ResistanceType.Matter,  // Held
        ResistanceType.Matter,  // Held+
        ResistanceType.Matter,  // Held++
        ResistanceType.Matter,  // Blind
        ResistanceType.Matter,  // Melting
        ResistanceType.Matter,  // Harden
        ResistanceType.Matter   // Stone
    });

    /// <summary>
    /// Label text for WriteEnchantmentTag, indexed by type value. The longest tag, "Infection", is
    /// 9 characters, so padding to 10 gives each one the same width.
    /// </summary>
    public static readonly List<string> k_enchantmentTags = new List<string>(new string[]
    {
        string.Empty, // None
        "Infection", // Infection
        "EVD Down", // EVD Down
        "Distrust", // Distrust
        "ACC Down", // ACC Down
        "Stun", // Stun
        "EVD Up", // EVD Up
        "Chill", // Chill
        "Shock", // Shock
        "ACC Up", // ACC Up
        "Poison", // Poison
        "OFF Up", // OFF Up
        "OFF Down", // OFF Down
        "DEF Up", // DEF Up
        "DEF Down", // DEF Down
        "Regen", // Regen
        "Guilt", // Guilt
        "Pariah", // Pariah
        "Sleep", // Sleep
        "Panic", // Panic
        "Poison+", // Poison+
        "Poison++", // Poison++
        "SPD Up", // SPD Up
        "SPD Down", // SPD Down
        "Mended", // Mended
        "Agony", // Agony
        "Heroism", // Heroism
        "Charm", // Charm
        "Mute", // Mute
        "Paralyze", // Paralyze
        "Ignite", // Ignite
        "Hex", // Hex
        "Held", // Held
        "Held+", // Held+
        "Held++", // Held++
        "Blind", // Blind
        "Melting", // Melting
        "Harden", // Harden
        "Stone" // Stone
    });

    /// <summary>
    /// Default durations, counted down by one per ElapseGameTick call. In this class they are read
    /// only when Harden expires and queues Stone with its entry here (50).
    /// </summary>
    public static readonly List<int> k_enchantmentStandardDurations = new List<int>(new int[]
    {
        0, // None
        50, // Infection
        100, // EVD Down
        10, // Distrust
        100, // ACC Down
        10, // Stun
        100, // EVD Up
        25, // Chill
        10, // Shock
        100, // ACC Up
        50, // Poison
        100, // OFF Up
        100, // OFF Down
        100, // DEF Up
        100, // DEF Down
        50, // Regen
        50, // Guilt
        50, // Pariah
        30, // Sleep
        30, // Panic
        50, // Poison+
        50, // Poison++
        100, // SPD Up
        100, // SPD Down
        100, // Mended
        80, // Agony
        0, // Heroism
        30, // Charm
        30, // Mute
        30, // Paralyze
        35, // Ignite
        30, // Hex
        30, // Held
        30, // Held+
        30, // Held++
        30, // Blind
        50, // Melting
        15, // Harden
        50 // Stone
    });

    /// <summary>
    /// When one of these reaches zero while Demon.activeLevel contains the entity, its duration is
    /// held at 1 and it is not removed. This applies in both ElapseGameTick and
    /// ReduceEnchantmentDurationByType.
    /// </summary>
    public static readonly LinkedList<EnchantmentType> k_endOnTurnStartEnchantments = new LinkedList<EnchantmentType>(new EnchantmentType[]
    {
        EnchantmentType.Panic,
        EnchantmentType.Charm,
        EnchantmentType.Paralyze,
        EnchantmentType.Mute,
        EnchantmentType.Hex,
        EnchantmentType.HeldPlusPlus,
        EnchantmentType.Blind
    });

    /// <summary>
    /// Read only by AnyEvasionCompromisingEnchantment.
    /// </summary>
    public static readonly LinkedList<EnchantmentType> k_evasionCompromisingEnchantments = new LinkedList<EnchantmentType>(new EnchantmentType[]
    {
        EnchantmentType.Stun,
        EnchantmentType.Shock,
        EnchantmentType.Sleep,
        EnchantmentType.Paralyze,
        EnchantmentType.HeldPlusPlus,
        EnchantmentType.Stone
    });

    /// <summary>
    /// Stun and Shock share one gate. While either is active, ApplyEnchantment bounces both of
    /// them, and applying one drains energy and replaces its duration with TicksToAct() + 1. Both
    /// are exempt from duration reductions, and removing one can restore energy.
    /// </summary>
    public static readonly LinkedList<EnchantmentType> k_loseATurnEnchantments = new LinkedList<EnchantmentType>(new EnchantmentType[]
    {
        EnchantmentType.Stun,
        EnchantmentType.Shock
    });

    /// <summary>
    /// Reapplying one of these while it is active returns Bounced and leaves the duration
    /// unchanged. A reapplied type that is in neither this list nor k_resettableEnchantments, such
    /// as Agony or Heroism, reaches the branch in ApplyEnchantment that logs an error and returns
    /// NotApplied.
    /// </summary>
    public static readonly LinkedList<EnchantmentType> k_nonStackingEnchantments = new LinkedList<EnchantmentType>(new EnchantmentType[]
    {
        EnchantmentType.Distrust,
        EnchantmentType.Stun,
        EnchantmentType.Shock,
        EnchantmentType.Sleep,
        EnchantmentType.Panic,
        EnchantmentType.Charm,
        EnchantmentType.Mute,
        EnchantmentType.Paralyze,
        EnchantmentType.Hex,
        EnchantmentType.Blind,
        EnchantmentType.Harden,
        EnchantmentType.Stone
    });
        
    /// <summary>
    /// Combined with the core disabling set in AnyPassiveDisablingEnchantment to switch off
    /// PassiveBenefit components that have turnOffIfDisabled.
    /// </summary>
    public static readonly LinkedList<EnchantmentType> k_passiveDisablingEnchantments = new LinkedList<EnchantmentType>(new EnchantmentType[]
    {
        EnchantmentType.Panic,
        EnchantmentType.Paralyze,
        EnchantmentType.HeldPlusPlus,
        EnchantmentType.Blind
    });

    /// <summary>
    /// Reapplying one of these can replace its duration with the new one; ApplyEnchantment gives
    /// the exact condition.
    /// </summary>
    public static readonly LinkedList<EnchantmentType> k_resettableEnchantments = new LinkedList<EnchantmentType>(new EnchantmentType[]
    {
        EnchantmentType.Infection,
        EnchantmentType.EvasionDown,
        EnchantmentType.AccuracyDown,
        EnchantmentType.EvasionUp,
        EnchantmentType.Chill,
        EnchantmentType.AccuracyUp,
        EnchantmentType.Poison,
        EnchantmentType.OffenseUp,
        EnchantmentType.OffenseDown,
        EnchantmentType.DefenseUp,
        EnchantmentType.DefenseDown,
        EnchantmentType.Regen,
        EnchantmentType.Guilt,
        EnchantmentType.Pariah,
        EnchantmentType.PoisonPlus,
        EnchantmentType.PoisonPlusPlus,
        EnchantmentType.SpeedUp,
        EnchantmentType.SpeedDown,
        EnchantmentType.Mended,
        EnchantmentType.Ignite,
        EnchantmentType.Held,
        EnchantmentType.HeldPlus,
        EnchantmentType.HeldPlusPlus,
        EnchantmentType.Melting
    });

    /// <summary>
    /// Combined with the core disabling set to block active abilities that have reaction triggers.
    /// </summary>
    public static readonly LinkedList<EnchantmentType> k_reactiveDisablingEnchantments = new LinkedList<EnchantmentType>(new EnchantmentType[]
    {
        EnchantmentType.Panic,
        EnchantmentType.Paralyze,
        EnchantmentType.HeldPlusPlus,
        EnchantmentType.Blind
    });

    /// <summary>
    /// Checked by AnyNoTalkEnchantment when the owning entity is not a Player.
    /// </summary>
    public static readonly LinkedList<EnchantmentType> k_preventTalkTargetEnchantments = new LinkedList<EnchantmentType>(new EnchantmentType[]
    {
        EnchantmentType.Paralyze,
        EnchantmentType.Ignite,
        EnchantmentType.Mute,
        EnchantmentType.Shock,
        EnchantmentType.Stun,
        EnchantmentType.Sleep,
        EnchantmentType.Panic,
        EnchantmentType.Charm,
        EnchantmentType.Melting,
        EnchantmentType.Stone
    });

    /// <summary>
    /// Shorter list checked when the owning entity is a Player. For example, Stun blocks talking
    /// for other entities but not for the player.
    /// </summary>
    public static readonly LinkedList<EnchantmentType> k_preventTalkPlayerEnchantments = new LinkedList<EnchantmentType>(new EnchantmentType[]
    {
        EnchantmentType.Ignite,
        EnchantmentType.Mute,
        EnchantmentType.Panic,
        EnchantmentType.Melting,
        EnchantmentType.Stone
    });

    /// <summary>
    /// Empty as declared. A type added here gets its applied duration randomized between 26% of the
    /// requested value and the full value.
    /// </summary>
    public static readonly LinkedList<EnchantmentType> k_unstableEnchantments = new LinkedList<EnchantmentType>(new EnchantmentType[]
    {
    });

    /// <summary>
    /// Tile coordinates passed to SimpleSprite.SetAtlasTile, indexed by type value. The None row is
    /// shown once the list becomes empty, because the status display child is kept rather than
    /// destroyed.
    /// </summary>
    public static readonly IVector2[] k_statusDisplayAtlasCoords = new IVector2[]
    {
        new IVector2(7, 7), // None
        new IVector2(7, 1), // Infection
        new IVector2(0, 3), // EVD Down
        new IVector2(0, 2), // Distrust
        new IVector2(0, 0), // ACC Down
        new IVector2(3, 3), // Stun
        new IVector2(0, 4), // EVD Up
        new IVector2(5, 0), // Chill
        new IVector2(2, 3), // Shock
        new IVector2(1, 0), // ACC Up
        new IVector2(2, 2), // Poison
        new IVector2(6, 2), // OFF Up
        new IVector2(5, 2), // OFF Down
        new IVector2(0, 1), // DEF Up
        new IVector2(7, 0), // DEF Down
        new IVector2(7, 2), // Regen
        new IVector2(0, 6), // Guilt
        new IVector2(1, 7), // Pariah
        new IVector2(2, 4), // Sleep
        new IVector2(1, 5), // Panic
        new IVector2(3, 2), // Poison+
        new IVector2(4, 2), // Poison++
        new IVector2(2, 6), // SPD Up
        new IVector2(2, 5), // SPD Down
        new IVector2(1, 3), // Mended
        new IVector2(2, 0), // Agony
        new IVector2(4, 1), // Heroism
        new IVector2(4, 0), // Charm
        new IVector2(1, 4), // Mute
        new IVector2(1, 6), // Paralyze
        new IVector2(6, 1), // Ignite
        new IVector2(5, 1), // Hex
        new IVector2(1, 1), // Held
        new IVector2(2, 1), // Held+
        new IVector2(3, 1), // Held++
        new IVector2(3, 0), // Blind
        new IVector2(1, 2), // Melting
        new IVector2(0, 7), // Harden
        new IVector2(2, 7) // Stone
    };

    public const int k_buffEffectiveness = 25;
    public const int k_debuffEffectiveness = 20;

    public const int k_chilledEffectiveness = 12;
    public const int k_chilledMoveSpeedDecrease = 25;

    public const int k_guiltHealingPercentage = 10;

    public const int k_infectionHealReduction = 100;
    public const int k_infectionRefreshReduction = 100;

    public const int k_igniteDegenerationMultiplier = 600;

    public const int k_poisonDegenerationMultiplier = 600;
    public const int k_poisonPlusDegenerationMultiplier = 1200;
    public const int k_poisonPlusPlusDegenerationMultiplier = 1800;
    public const int k_poisonStackChance = 50;
    /// <summary>
    /// Equals the highest value poisonLevel returns, which is for PoisonPlusPlus.
    /// </summary>
    public const int k_maximumPoisonLevel = 3;

    public const int k_pariahDamagePercentage = 5;

    public const int k_paralyzeActivatePercentage = 50;

    public const int k_regenRegenerationMultiplier = 1000;
    public const int k_speedBuffEffectiveness = 33;
    public const int k_speedDebuffEffectiveness = 33;

    public const int k_hexEffectiveness = 50;

    public const int k_heldAccuracyDecrease = 10;
    public const int k_heldPlusAccuracyDecrease = 20;
    public const int k_heldPlusPlusAccuracyDecrease = 30;
    public const int k_heldEvasionDecrease = 25;
    public const int k_heldMoveSpeedDecrease = 50;
    public const int k_heldStackChance = 66;
    /// <summary>
    /// Equals the highest value heldLevel returns, which is for HeldPlusPlus.
    /// </summary>
    public const int k_maximumHeldLevel = 3;

    public const int k_blindAccuracyAndEvasionDecrease = 50;

    public const int k_meltingDegenerationMultiplier = 600;

    /// <summary>
    /// Percentage floor used in ApplyEnchantment. For example, duration 50 gives (50 * 26) / 100 =
    /// 13, and Random.Range(13, 51) picks an int from 13 to 50.
    /// </summary>
    public const int k_unstableMinimumDuration = 26;

    /// <summary>
    /// Sentinel for a duration that never runs out. ElapseGameTick and
    /// ReduceEnchantmentDurationByType leave it untouched, ReduceBadEnchantmentDurations skips it
    /// through its below-1 check, and a resettable reapply with this value always takes effect.
    /// </summary>
    public const int k_permanentDuration = -1;

    protected const int k_secondsBetweenTextUpdates = 1;
    protected const int k_secondsBetweenStatusBarUpdates = 2;

    /// <summary>
    /// Type whose tile the StatusDisplay child currently shows. Starting at None means an entity
    /// with no enchantments returns early in UpdateDisplayedEnchantment, so no display child is
    /// created for it.
    /// </summary>
    protected EnchantmentType m_displayedEnchantment = EnchantmentType.None;

    /// <summary>
    /// Newest first, because ApplyEnchantment inserts at index 0. ApplyEnchantment keeps at most
    /// one record per type, since any type already present returns before the insert. The starting
    /// capacity equals the number of rows in the lookup tables.
    /// </summary>
    protected List<EnchantmentData> m_activeEnchantments = new List<EnchantmentData>(39);
    #endregion

    #region Properties

    /// <summary>
    /// Read-only view of the type last pushed to the status display sprite.
    /// </summary>
    public EnchantmentType displayedEnchantment
    {
        get
        {
            return m_displayedEnchantment;
        }
    }

    /// <summary>
    /// The three Held tiers are separate types, checked from lowest to highest, so the first one
    /// found wins. If Held and HeldPlusPlus were both present, this returns 1. It returns 0 when
    /// none of them is present.
    /// </summary>
    public int heldLevel
    {
        get
        {
            // Get the held level.
            if (HasEnchantment(EnchantmentType.Held))
            {
                return 1;
            }
            else if (HasEnchantment(EnchantmentType.HeldPlus))
            {
                return 2;
            }
            else if (HasEnchantment(EnchantmentType.HeldPlusPlus))
            {
                return 3;
            }
            else
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// Same pattern for the poison tiers: Poison gives 1, PoisonPlus gives 2 and PoisonPlusPlus
    /// gives 3, with the lowest present tier winning. It returns 0 when none is present.
    /// </summary>
    public int poisonLevel
    {
        get
        {
            // Get the poison level.
            if (HasEnchantment(EnchantmentType.Poison))
            {
                return 1;
            }
            else if (HasEnchantment(EnchantmentType.PoisonPlus))
            {
                return 2;
            }
            else if (HasEnchantment(EnchantmentType.PoisonPlusPlus))
            {
                return 3;
            }
            else
            {
                return 0;
            }
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Walks the static list and calls HasEnchantment for each entry, so the cost is the list
    /// length times the number of active records. It stops at the first match.
    /// </summary>
    public bool AnyBadEnchantment()
    {
        foreach (EnchantmentType enchantmentType in k_badEnchantments)
        {
            if (HasEnchantment(enchantmentType))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// True when any poison tier, Ignite or Melting is active.
    /// </summary>
    public bool AnyDamagingEnchantment()
    {
        foreach (EnchantmentType enchantmentType in k_damagingEnchantments)
        {
            if (HasEnchantment(enchantmentType))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Gate used by ApplyEnchantment, RemoveEnchantment, Relink and IsAbilityAllowedByEnchantments.
    /// </summary>
    public bool AnyDisablingEnchantment()
    {
        foreach (EnchantmentType enchantmentType in k_disablingEnchantments)
        {
            if (HasEnchantment(enchantmentType))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Scans the active records rather than a static list, looking up each record's category by its
    /// type value. For example, an active Chill matches ResistanceType.Ice.
    /// </summary>
    public bool AnyEnchantmentOfType(ResistanceType resistanceType)
    {
        foreach (EnchantmentData enchantmentData in m_activeEnchantments)
        {
            if (k_enchantmentResistanceTypes[(int)enchantmentData.type] == resistanceType)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// True when any type is active that is held at duration 1 instead of expiring while its entity
    /// is in the active level.
    /// </summary>
    public bool AnyEndOnTurnStartEnchantment()
    {
        foreach (EnchantmentType enchantmentType in k_endOnTurnStartEnchantments)
        {
            if (HasEnchantment(enchantmentType))
            {
                return true;
            }
        }

        return false;
    }

    public bool AnyEvasionCompromisingEnchantment()
    {
        foreach (EnchantmentType enchantmentType in k_evasionCompromisingEnchantments)
        {
            if (HasEnchantment(enchantmentType))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// True while Stun or Shock is active. ApplyEnchantment uses this to bounce a second one.
    /// </summary>
    public bool AnyLoseATurnEnchantment()
    {
        foreach (EnchantmentType enchantmentType in k_loseATurnEnchantments)
        {
            if (HasEnchantment(enchantmentType))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Picks the list by the runtime type of the owning entity: the shorter player list, or the
    /// target list for everyone else.
    /// </summary>
    public bool AnyNoTalkEnchantment()
    {
        if (entity is Player)
        {
            foreach (EnchantmentType enchantmentType in k_preventTalkPlayerEnchantments)
            {
                if (HasEnchantment(enchantmentType))
                {
                    return true;
                }
            }
        }
        else
        {
            foreach (EnchantmentType enchantmentType in k_preventTalkTargetEnchantments)
            {
                if (HasEnchantment(enchantmentType))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Checks the core disabling set first, so Stun, Shock, Sleep or Stone also count. It then
    /// checks the passive-only list.
    /// </summary>
    public bool AnyPassiveDisablingEnchantment()
    {
        if (AnyDisablingEnchantment())
            return true;

        foreach (EnchantmentType enchantmentType in k_passiveDisablingEnchantments)
        {
            if (HasEnchantment(enchantmentType))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Same structure as the passive check, but with the reactive list;
    /// IsAbilityAllowedByEnchantments applies it only to abilities that have reaction triggers.
    /// </summary>
    public bool AnyReactiveDisablingEnchantment()
    {
        if (AnyDisablingEnchantment())
            return true;

        foreach (EnchantmentType enchantmentType in k_reactiveDisablingEnchantments)
        {
            if (HasEnchantment(enchantmentType))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Tests in order and returns false at the first failure. Active abilities are blocked by
    /// disabling types, and those with reaction triggers also by reactive-disabling types, unless
    /// usableWhileDisabled is set. Passive abilities are blocked only when they carry a
    /// PassiveBenefit with turnOffIfDisabled. Mute and Held++ then apply to every ability, but
    /// their helpers let non-active abilities through. For example, under Panic an active ability
    /// with reaction triggers is refused, while one without triggers passes.
    /// </summary>
    public bool IsAbilityAllowedByEnchantments(Ability ability)
    {
        if (ability is ActiveAbility)
        {
            ActiveAbility activeAbility = ability as ActiveAbility;

            // Determine if the ability is suitable based on enchantments.
            if (AnyDisablingEnchantment())
            {
                if (!activeAbility.usableWhileDisabled)
                {
                    return false;
                }
            }

            // Determine if the ability is suitable based on enchantments.
            if (activeAbility.reactionTriggers.Count > 0 && AnyReactiveDisablingEnchantment())
            {
                if (!activeAbility.usableWhileDisabled)
                {
                    return false;
                }
            }
        }
        else if (ability is PassiveAbility)
        {
            // A passive ability without a PassiveBenefit component skips the disabling check
            // entirely.
            PassiveBenefit passiveBenefit = ability.GetComponent<PassiveBenefit>();

            if (passiveBenefit != null)
            {
                if (AnyDisablingEnchantment() || AnyPassiveDisablingEnchantment())
                {
                    if (passiveBenefit.turnOffIfDisabled)
                    {
                        return false;
                    }
                }
            }
        }

        // Determine if the ability is suitable based on Mute.
        if (HasEnchantment(EnchantmentType.Mute))
        {
            if (!CanUseAbilityWhileMuted(ability))
            {
                return false;
            }
        }

        // Determine if the ability is suitable based on Held++.
        if (HasEnchantment(EnchantmentType.HeldPlusPlus))
        {
            if (!CanUseAbilityWhileMaximallyHeld(ability))
            {
                return false;
            }
        }

        // The ability is allowed.
        return true;
    }

    /// <summary>
    /// Returns NotApplied for None and Bounced for a second lose-a-turn type. An existing type is
    /// bounced, extended or logged by its stacking group. Otherwise a new record goes to the front
    /// of the list, and side effects run: lost turns, action cancelling, Charm target clearing,
    /// ability re-evaluation and energy draining.
    /// </summary>
    public EnchantmentResult ApplyEnchantment(EnchantmentType enchantmentType, Entity source, int duration)
    {
        if (enchantmentType == EnchantmentType.None)
        {
            return EnchantmentResult.NotApplied;
        }
        else if (AnyLoseATurnEnchantment() && k_loseATurnEnchantments.Contains(enchantmentType))
        {
            // This check runs before the stacking check, so Shock bounces off an active Stun even
            // though Shock itself is not yet present.
            return EnchantmentResult.Bounced;
        }

        // The requested duration, which changes only for unstable types; lose-a-turn types later
        // overwrite it on the new record.
        int trueDuration = duration;

        // Change the duration when dealing with unstable enchantments.
        if (k_unstableEnchantments.Contains(enchantmentType))
        {
            trueDuration = Random.Range((duration * k_unstableMinimumDuration) / 100, duration + 1);
        }

        // If the enchantable already has this enchant...
        if (HasEnchantment(enchantmentType))
        {
            // Check if it's an enchant that doesn't stack.
            if (k_nonStackingEnchantments.Contains(enchantmentType))
            {
                return EnchantmentResult.Bounced;
            }
            // Check if it's an enchant that resets or has a different stacking mechanic.
            else if (k_resettableEnchantments.Contains(enchantmentType))
            {
                // Refresh the duration of the effect if the new duration is longer.
                // The permanent duration is also treated like the max duration.
                if ((GetEnchantmentDuration(enchantmentType) != k_permanentDuration && GetEnchantmentDuration(enchantmentType) < trueDuration) || trueDuration == k_permanentDuration)
                {
                    // Extends only when the current duration is finite and shorter, or when the
                    // new one is permanent. Example: current 30, new 50 gives 50 and
                    // DurationExtended. Current 50, new 30 gives Bounced. A current -1 is bounced
                    // unless the new value is also -1. The new value replaces the old one; it is
                    // not added to it.
                    foreach (EnchantmentData enchantmentData in m_activeEnchantments)
                    {
                        if (enchantmentData.type == enchantmentType)
                        {
                            enchantmentData.duration = trueDuration;

                            return EnchantmentResult.DurationExtended;
                        }
                    }
                }

                return EnchantmentResult.Bounced;
            }
            else
            {
                // Reached by a type that is already present but belongs to neither stacking group.
                Debug.LogError("Enchantable.ApplyEnchantment: No stacking mechanic set for " + enchantmentType.ToString() + ".");
                return EnchantmentResult.NotApplied;
            }
        }

        // Add the enchantment to the list.
        m_activeEnchantments.Insert(0, new EnchantmentData(enchantmentType, source, trueDuration));

        // Determine if the enchantment makes the entity lose a turn.
        if (k_loseATurnEnchantments.Contains(enchantmentType))
        {
            // Ensure that the actor's energy doesn't go above TicksToAct.
            if (entity.actor != null)
            {
                // Assuming AdjustEnergy adds its argument, as RemoveEnchantment's clamp relies on,
                // adjusting by -(energy) - 1 brings any non-negative energy to -1; for example 600
                // becomes -1. The record just inserted is at index 0, and its duration is then
                // replaced with TicksToAct() + 1.
                if (entity.actor.energy >= 0)
                {
                    entity.actor.AdjustEnergy(-(entity.actor.energy) - 1);
                }

                // Assign a new duration for the purposes of removing energy.
                m_activeEnchantments[0].duration = entity.actor.TicksToAct() + 1;
            }

            // Cancel any selected actions.
            if (entity.abilitySet != null)
            {
                // Replacing the last used ability with BasicPass cancels whatever action the
                // entity had queued.
                entity.abilitySet.lastUsedAbility = CommonAbilitySet.Get(CommonAbilityId.BasicPass);
            }
        }

        // Cancel Charm target
        if (enchantmentType == EnchantmentType.Charm)
        {
            // A charmed AI drops its current kill order target.
            if (entity.aiController != null)
            {
                entity.aiController.killOrderTarget = null;
            }
        }

        // Evaluate the ability set if there is one.
        if (entity.abilitySet != null)
        {
            // A newly disabled entity also has its selected action replaced with BasicPass.
            // EvaluateAbilitySet runs for every new enchantment, so abilities blocked by
            // IsAbilityAllowedByEnchantments are re-checked at once.
            if (AnyDisablingEnchantment())
            {
                entity.abilitySet.lastUsedAbility = CommonAbilitySet.Get(CommonAbilityId.BasicPass);
            }

            entity.abilitySet.EvaluateAbilitySet();
        }

        // The icon is refreshed immediately only for the first enchantment on an empty list.
        // Otherwise the next Update call picks up the change.
        if (m_activeEnchantments.Count == 1)
        {
            UpdateDisplayedEnchantment();
        }

        // Drain the actor's energy for Sleep and Stone.
        if (enchantmentType == EnchantmentType.Sleep || enchantmentType == EnchantmentType.Stone)
        {
            // The two adjustments leave energy at 0 from either sign. For example, 300 goes to 0
            // in the first step and the second adjusts by 0; -200 skips the first step and the
            // second adds 200.
            if (entity.actor.energy >= 0)
            {
                entity.actor.AdjustEnergy(-1 * entity.actor.energy);
            }

            entity.actor.AdjustEnergy(-1 * entity.actor.energy);
        }

        // Only the path that inserts a new record reaches this return.
        return EnchantmentResult.Applied;
    }

    /// <summary>
    /// Counts distinct bad types present. Since ApplyEnchantment keeps one record per type, this is
    /// also the number of bad records added that way.
    /// </summary>
    public int BadEnchantmentCount()
    {
        int count = 0;

        foreach (EnchantmentType enchantmentType in k_badEnchantments)
        {
            if (HasEnchantment(enchantmentType))
            {
                count++;
            }
        }
        
        return count;
    }

    /// <summary>
    /// True only for abilities whose resistanceType is Slash, Impact or Pierce; a null ability
    /// gives false.
    /// </summary>
    public static bool AbilityHinderedByHex(ActiveAbility ability)
    {
        if (ability != null)
        {
            if
            (
                ability.resistanceType == ResistanceType.Slash ||
                ability.resistanceType == ResistanceType.Impact ||
                ability.resistanceType == ResistanceType.Pierce
            )
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Dispatches on runtime type. Casting to ActiveAbility makes the compiler pick the
    /// ActiveAbility overload. Anything else, including null, is allowed.
    /// </summary>
    public static bool CanUseAbilityWhileMuted(Ability ability)
    {
        if (ability is ActiveAbility)
            return CanUseAbilityWhileMuted(ability as ActiveAbility);
        else
            return true;
    }

    /// <summary>
    /// Mute permits abilities flagged usableWhenMuted, any reaction ability, and abilities whose
    /// resistanceType is None, Slash, Impact, Pierce or Defense. A null ability gives false here.
    /// </summary>
    public static bool CanUseAbilityWhileMuted(ActiveAbility ability)
    {
        if (ability != null)
        {
            if
            (
                ability.usableWhenMuted ||
                ability.reactionTriggers.Count > 0 ||
                ability.resistanceType == ResistanceType.None ||
                ability.resistanceType == ResistanceType.Slash ||
                ability.resistanceType == ResistanceType.Impact ||
                ability.resistanceType == ResistanceType.Pierce ||
                ability.resistanceType == ResistanceType.Defense
            )
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Same dispatch as the Mute helper: non-active abilities, and null, pass.
    /// </summary>
    public static bool CanUseAbilityWhileMaximallyHeld(Ability ability)
    {
        if (ability is ActiveAbility)
            return CanUseAbilityWhileMaximallyHeld(ability as ActiveAbility);
        else
            return true;
    }

    /// <summary>
    /// Under Held++ only abilities whose movement flag is false are usable. A null ability gives
    /// false.
    /// </summary>
    public static bool CanUseAbilityWhileMaximallyHeld(ActiveAbility ability)
    {
        if (ability != null)
        {
            if (ability.movement == false)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Each call counts finite, positive durations down by one; permanent records and records
    /// already at 0 keep their value. Example: Poison at 2 goes to 1, then to 0, and a
    /// DisenchantResult is queued. The removal goes through Demon.QueueResult rather than a direct
    /// RemoveEnchantment call, which would change m_activeEnchantments inside this foreach and make
    /// the enumerator throw.
    /// </summary>
    public void ElapseGameTick(bool negativeEnchantmentsOnly)
    {
        foreach (EnchantmentData enchantmentData in m_activeEnchantments)
        {
            // With the flag set, only types in k_badEnchantments tick, so positive effects keep
            // their remaining time.
            if (negativeEnchantmentsOnly == true)
            {
                if (!k_badEnchantments.Contains(enchantmentData.type))
                {
                    // Skip over non-negative enchantments.
                    continue;
                }
            }
                
            if (enchantmentData.duration != k_permanentDuration)
            {
                if (enchantmentData.duration > 0)
                {
                    enchantmentData.duration -= 1;
                }
            }

            if (enchantmentData.duration == 0)
            {
                // Determine if the enchantment is one that specifically ends at the target's turn.
                if (k_endOnTurnStartEnchantments.Contains(enchantmentData.type))
                {
                    if (Demon.activeLevel.Contains(entity))
                    {
                        // Holding the duration at 1 makes the record reach zero again on the next
                        // tick, so it is checked again then.
                        enchantmentData.duration = 1;
                        continue;
                    }
                }
                // Determine if the enchantment is one that changes on expiration.
                if (enchantmentData.type == EnchantmentType.Harden)
                {
                    // Harden turns into Stone with Stone's standard duration rather than just
                    // ending. The continue skips queuing Harden's own DisenchantResult here.
                    Demon.QueueResult(new EnchantResult(null, entity, k_enchantmentStandardDurations[(int)EnchantmentType.Stone], EnchantmentType.Stone));
                    continue;
                }

                // Remove the enchant.
                Demon.QueueResult(new DisenchantResult(null, entity, enchantmentData.type));
            }
        }
    }

    /// <summary>
    /// Returns 0 for an absent type, the same value as an expired one. ApplyEnchantment calls
    /// HasEnchantment before relying on this value.
    /// </summary>
    public int GetEnchantmentDuration(EnchantmentType enchantmentType)
    {
        foreach (EnchantmentData enchantmentData in m_activeEnchantments)
        {
            if (enchantmentData.type == enchantmentType)
            {
                return enchantmentData.duration;
            }
        }

        return 0;
    }

    /// <summary>
    /// Result is in list order, newest first, holding every active type whose category matches.
    /// </summary>
    public List<EnchantmentType> GetEnchantmentsOfType(ResistanceType resistanceType)
    {
        List<EnchantmentType> returnList = new List<EnchantmentType>(8);

        foreach (EnchantmentData enchantmentData in m_activeEnchantments)
        {
            if (k_enchantmentResistanceTypes[(int)enchantmentData.type] == resistanceType)
            {
                returnList.Add(enchantmentData.type);
            }
        }

        return returnList;
    }

    /// <summary>
    /// Linear scan by type; the Any* methods and the level properties all build on it.
    /// </summary>
    public bool HasEnchantment(EnchantmentType enchantmentType)
    {
        foreach (EnchantmentData enchantmentData in m_activeEnchantments)
        {
            if (enchantmentData.type == enchantmentType)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Appends each EnchantmentData child in document order and ignores children with any other
    /// name. Records are added without a duplicate check and after whatever the list already holds.
    /// Entity references inside them are resolved later by Relink.
    /// </summary>
    public override void LoadFromXmlNode(XmlNode node)
    {
        foreach (XmlNode childNode in node.ChildNodes)
        {
            switch (childNode.Name)
            {
                case "EnchantmentData":
                    EnchantmentData enchantmentData = new EnchantmentData();
                    enchantmentData.LoadFromXmlNode(childNode);
                    m_activeEnchantments.Add(enchantmentData);
                    break;
            }
        }
    }

    /// <summary>
    /// Second pass after loading. Each record resolves its stored references through the
    /// id-to-entity map. The ability set is re-evaluated only when a disabling type was restored.
    /// </summary>
    public void Relink(Dictionary<int, Entity> linkData)
    {
        foreach (EnchantmentData enchantmentData in m_activeEnchantments)
        {
            enchantmentData.Relink(linkData);
        }

        if (AnyDisablingEnchantment())
        {
            if (entity.abilitySet != null)
            {
                entity.abilitySet.EvaluateAbilitySet();
            }
        }
    }

    /// <summary>
    /// Iterates the static list rather than m_activeEnchantments. That way the RemoveAt inside
    /// RemoveEnchantment never modifies the collection being enumerated.
    /// </summary>
    public void RemoveAllBadEnchantments()
    {
        // Remove all bad enchantments.
        foreach (EnchantmentType enchantmentType in k_badEnchantments)
        {
            // Remove the enchant if the actor has it.
            if (HasEnchantment(enchantmentType))
            {
                RemoveEnchantment(enchantmentType);
            }
        }
    }

    /// <summary>
    /// Iterates every enum value from Enum.GetValues, for the same reason, and runs
    /// RemoveEnchantment's side effects once per removed type.
    /// </summary>
    public void RemoveAllEnchantments()
    {
        // Remove all enchantments.
        foreach (EnchantmentType enchantmentType in (EnchantmentType[])System.Enum.GetValues(typeof(EnchantmentType)))
        {
            // Remove the enchant if the actor has it.
            if (HasEnchantment(enchantmentType))
            {
                RemoveEnchantment(enchantmentType);
            }
        }
    }

    /// <summary>
    /// Deletes the record, then runs follow-ups in order: ability re-evaluation, energy restoration
    /// after a lost turn, an extra actor tick when sleep or stone fully ends, and a display refresh
    /// if this type was shown. It does nothing when the type is absent.
    /// </summary>
    public void RemoveEnchantment(EnchantmentType enchantmentType)
    {
        // Check if the actor has the enchant.
        int enchantmentIndex = -1;
        bool currentlyDisplayed = false;
        // The loop does not break, so it keeps the last matching index. With one record per type,
        // that is the only match.
        for (int i = 0; i < m_activeEnchantments.Count; i++)
        {
            // Get the enchantment index.
            if (m_activeEnchantments[i].type == enchantmentType)
            {
                enchantmentIndex = i;

                if (m_activeEnchantments[i].type == m_displayedEnchantment)
                {
                    currentlyDisplayed = true;
                }
            }
        }

        // Proceed if the actor has the enchantment.
        if (enchantmentIndex != -1)
        {
            // Remove the enchantment.
            m_activeEnchantments.RemoveAt(enchantmentIndex);


            // Evaluate the ability set if there is one.
            if (entity.abilitySet != null)
            {
                entity.abilitySet.EvaluateAbilitySet();
            }

            // If ending the Stun or Shock enchant, regain energy if sufficient.
            if (k_loseATurnEnchantments.Contains(enchantmentType) && !AnyDisablingEnchantment() && entity.actor != null && entity.actor.energy < 1000)
            {
                // Adds 1000, then trims any excess back to 1000. For example, energy -1 becomes
                // 999. Energy 500 becomes 1500, and the clamp subtracts 500 to leave 1000.
                entity.actor.AdjustEnergy(1000);
                
                // Ensure the regained energy is not more than standard.
                if (entity.actor.energy > 1000)
                {
                    entity.actor.AdjustEnergy((entity.actor.energy - 1000) * -1);
                }
            }

            // If ending the Sleep or Stone enchant, and none of the other is applied, elapse a tick.
            if ((enchantmentType == EnchantmentType.Sleep && !HasEnchantment(EnchantmentType.Stone)) || (enchantmentType == EnchantmentType.Stone && !HasEnchantment(EnchantmentType.Sleep)))
            {
                // Runs only when neither Sleep nor Stone remains and energy is below 1000,
                // advancing the actor by one tick of its own.
                if (entity.actor != null && entity.actor.energy < 1000)
                {
                    entity.actor.ElapseGameTick();
                }
            }

            // If the removed enchantment was the displayed one, update the display.
            if (currentlyDisplayed)
            {
                // Any other removal leaves the icon alone until the next Update rotation.
                UpdateDisplayedEnchantment();
            }
        }
    }

    /// <summary>
    /// Subtracts a flat amount from every record in the given category, except Stun, Shock and
    /// Harden. When a finite duration reaches zero or below, it is set to 0 and a DisenchantResult
    /// carrying the given source is queued. Example: Chill at 25 with Ice and reduction 10 becomes
    /// 15; with reduction 30 it reaches -5, then 0, and is queued. End-on-turn-start types are held
    /// at 1 instead of being queued.
    /// </summary>
    public void ReduceEnchantmentDurationByType(Entity source, ResistanceType targetType, int reduction)
    {
        foreach (EnchantmentData enchantmentData in m_activeEnchantments)
        {
            if (k_enchantmentResistanceTypes[(int)enchantmentData.type] == targetType)
            {
                if (k_loseATurnEnchantments.Contains(enchantmentData.type) || enchantmentData.type == EnchantmentType.Harden)
                {
                    continue;
                }

                // Reduce the duration unless it is permanent.
                if (enchantmentData.duration != k_permanentDuration)
                {
                    enchantmentData.duration -= reduction;
                }
                if (enchantmentData.duration != k_permanentDuration && enchantmentData.duration <= 0)
                {
                    // Determine if the enchantment is one that specifically ends at the target's turn.
                    if (k_endOnTurnStartEnchantments.Contains(enchantmentData.type))
                    {
                        if (Demon.activeLevel.Contains(entity))
                        {
                            enchantmentData.duration = 1;
                            continue;
                        }
                    }

                    enchantmentData.duration = 0;
                    Demon.QueueResult(new DisenchantResult(source, entity, enchantmentData.type));
                }
            }
        }
    }

    /// <summary>
    /// Shrinks each finite bad duration by a percentage using integer math, with a floor of 1, so
    /// removal is left to ElapseGameTick. Example: Poison 50 at 30% gives 50 * 70 / 100 = 35.
    /// Poison 2 at 60% gives 0, which is raised to 1. Stun, Shock, Harden and durations below 1 are
    /// skipped. The result is true once any eligible record was processed, even if the floor left
    /// its value unchanged.
    /// </summary>
    public bool ReduceBadEnchantmentDurations(int reductionPercentage)
    {
        bool reduced = false;

        foreach (EnchantmentData enchantmentData in m_activeEnchantments)
        {
            if (k_badEnchantments.Contains(enchantmentData.type))
            {
                // Determine if the enchantment should be irreducible.
                if (k_loseATurnEnchantments.Contains(enchantmentData.type) || enchantmentData.type == EnchantmentType.Harden)
                {
                    continue;
                }

                // Determine if the enchantment was already expired.
                if (enchantmentData.duration < 1)
                {
                    continue;
                }

                enchantmentData.duration = (enchantmentData.duration * (100 - reductionPercentage)) / 100;
                reduced = true;
                if (enchantmentData.duration <= 1)
                {
                    enchantmentData.duration = 1;
                }
            }
        }

        return reduced;
    }

    /// <summary>
    /// Writes one child per record in list order. LoadFromXmlNode appends in document order, so the
    /// newest-first order survives a save and load.
    /// </summary>
    public override XmlNode SaveToXmlNode(XmlDocument document)
    {
        XmlNode node = document.CreateElement("Enchantable");

        foreach (EnchantmentData enchantmentData in m_activeEnchantments)
        {
            node.AppendChild(enchantmentData.SaveToXmlNode(document));
        }

        return node;
    }

    /// <summary>
    /// Runs every frame so the icon keeps rotating through the active types.
    /// </summary>
    protected void Update()
    {
        UpdateDisplayedEnchantment();
    }

    #region Display

    /// <summary>
    /// Copies up to number records, beginning at the first record of firstType and following list
    /// order. Example: [Stun, Poison, Chill, Regen] with Poison and 2 gives [Poison, Chill]. The
    /// result is empty when number is 0 or less or the type is absent, and shorter when the list
    /// ends first.
    /// </summary>
    public List<EnchantmentData> GetEnchantmentsStartingWith(EnchantmentType firstType, int number)
    {
        List<EnchantmentData> returnList = new List<EnchantmentData>(Mathf.Max(0, number));

        if (number <= 0)
        {
            return returnList;
        }

        bool found = false;

        // Only take number amount of elements starting with the given type
        foreach (EnchantmentData enchantmentData in m_activeEnchantments)
        {
            if (!found && enchantmentData.type == firstType)
            {
                found = true;
                returnList.Add(enchantmentData);
                if (returnList.Count == number)
                {
                    break;
                }
                else
                {
                    // continue the foreach loop
                    continue;
                }
            }

            if (found)
            {
                returnList.Add(enchantmentData);
                if (returnList.Count == number)
                {
                    break;
                }
            }
        }

        return returnList;
    }

    /// <summary>
    /// Pages through the list in groups of displaySize, holding each page for two seconds and
    /// returning the page's first type; displaySize must be at least 1. Example: 5 active with size
    /// 2 gives 3 pages. At time 9, 9 % 6 = 3 and 3 / 2 = 1, so index 2 is returned; at time 10,
    /// index 4.
    /// </summary>
    public EnchantmentType GetStatusDisplayEnchantment(int displaySize)
    {
        // Stop this method if there are no enchants active.
        if (m_activeEnchantments.Count == 0)
        {
            return EnchantmentType.None;
        }

        // Calculate subset number to know how long each effect displays.
        int enchantmentsSize = m_activeEnchantments.Count;
        // Ceiling division, so a partial last page still counts: (5 + 1) / 2 = 3.
        int subsetNumber = (enchantmentsSize + (displaySize - 1)) / displaySize;

        // Now, time to show the next (subset) of effects.
        int subsetId = (int)Time.time % (subsetNumber * 2) / 2;

        // Finally, display the next effect if there are multiple active;
        return m_activeEnchantments[subsetId * displaySize].type;
    }

    /// <summary>
    /// Picks one active type per whole second and pushes its tile to a StatusDisplay child,
    /// creating that child the first time it is needed. Returning early when the choice is
    /// unchanged avoids a Find and SetAtlasTile call on every frame.
    /// </summary>
    protected void UpdateDisplayedEnchantment()
    {
        EnchantmentType nextEnchantment;

        if (m_activeEnchantments.Count > 0)
        {
            // Cycles one record per second. For example, with 3 active at time 4.2, 4 % 3 = 1
            // selects the second record.
            nextEnchantment = m_activeEnchantments[(int)Time.time % m_activeEnchantments.Count].type;
        }
        else
        {
            nextEnchantment = EnchantmentType.None;
        }

        // Ensure that the enchantmentDisplay is showing the latest enchant.
        if (nextEnchantment == m_displayedEnchantment)
        {
            // Nothing to update;
            return;
        }

        m_displayedEnchantment = nextEnchantment;

        // Unity appends "(Clone)" to instantiated objects, so this finds the child that the branch
        // below created on an earlier call.
        Transform statusDisplayTransform = transform.Find("StatusDisplay(Clone)");

        // The new child is placed at the entity's position shifted 0.5 along -z and parented to
        // the entity. Its renderer copies the entity's visibility only at creation.
        if (statusDisplayTransform == null)
        {
            // Create the prefab.
            GameObject statusDisplayInstance = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Entity/StatusDisplay"));
            Vector3 statusDisplayPosition = transform.position;
            statusDisplayPosition.z = statusDisplayPosition.z - 0.5f;
            statusDisplayInstance.transform.position = statusDisplayPosition;
            statusDisplayInstance.transform.parent = transform;
            statusDisplayTransform = statusDisplayInstance.transform;

            // Match the status display's visibility to the entity's.
            statusDisplayInstance.GetComponent<Renderer>().enabled = GetComponent<Renderer>().enabled;
        }

        // Get the status display component.
        SimpleSprite statusDisplaySimpleSprite = statusDisplayTransform.GetComponent<SimpleSprite>();

        // Indexes by the type's integer value, so None shows its own tile when the list is empty.
        statusDisplaySimpleSprite.SetAtlasTile(k_statusDisplayAtlasCoords[(int)m_displayedEnchantment]);
    }

    #endregion

    #region UI

    /// <summary>
    /// Sets the colour from k_enchantmentColors, then writes the tag padded to 10 characters. Left
    /// justification pads on the right; otherwise the tag is right-aligned.
    /// </summary>
    public static void WriteEnchantmentTag(TextArea textArea, EnchantmentType enchantmentType, bool justifyLeft = true)
    {
        // Set the text color.
        textArea.SetTextColor(k_enchantmentColors[(int)enchantmentType]);

        string tag = k_enchantmentTags[(int)enchantmentType];

        // Write the tag based on the justification.
        if (justifyLeft)
        {
            textArea.Write(tag.PadRight(10));
        }
        else
        {
            textArea.Write(tag.PadLeft(10));
        }
    }

    #endregion

    #endregion
}
