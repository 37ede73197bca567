/*
 * Maps each status effect, by its EnchantmentType value, to the tooltip text shown for it. The
 * table is a static dictionary that is filled on the first lookup and then reused. A type with no
 * entry, including any enum value never added below, gets the fixed placeholder. Because the key
 * is an enum, there is no null or case-matching concern.
 */
using System.Collections.Generic;
using UnityEngine;

public class StatusDescriptions
{
    /// <summary>
    /// Keyed by the enum value itself, so renaming a member keeps its entry, while removing one
    /// breaks compilation here.
    /// </summary>
    protected static Dictionary<EnchantmentType, string> m_descriptions = new Dictionary<EnchantmentType, string>();

    /// <summary>
    /// Uses the same lazy pattern as the other description tables. A type missing from the Add
    /// calls below, or an integer cast to EnchantmentType that names no member, falls through to
    /// the placeholder.
    /// </summary>
    public static string GetStatusDescription(EnchantmentType type)
    {
        if (m_descriptions.Count <= 0)
            GenerateDescriptionDictionary();
        if (m_descriptions.ContainsKey(type))
            return m_descriptions[type];
        else
            return "-no description available-";
    }

    protected static void GenerateDescriptionDictionary()
    {
        // Clearing guards against a duplicate-key ArgumentException from Add. An exception partway
        // through would leave Count above zero and the remaining types permanently unfilled.
        m_descriptions.Clear();
        // The Up and Down texts pair a 25% rise with a 20% cut; as factors, 1.25 × 0.8 = 1.0, so
        // the two described changes undo each other. The percentages are literal text only, not
        // values read here.
        m_descriptions.Add(EnchantmentType.AccuracyDown, "Reduces accuracy by 20%. Can cancel out and is cancelled out by ACC Up.");
        m_descriptions.Add(EnchantmentType.AccuracyUp, "Increases accuracy 25%. Can cancel out and is cancelled out by ACC Down.");
        // The Agony, Distrust and Mended texts describe the status as blocking further application
        // rather than as a combat effect.
        m_descriptions.Add(EnchantmentType.Agony, "Cannot be affected by abilities which cause Agony.");
        m_descriptions.Add(EnchantmentType.Blind, "Reduces sight radius to 1 and reduces accuracy and evasion by 50%.");
        m_descriptions.Add(EnchantmentType.Charm, "Causes uncontrollable actions that benefit enemies and/or harm allies.");
        m_descriptions.Add(EnchantmentType.Chill, "Reduces accuracy and evasion by 12% and also slows movement by 25%.");
        m_descriptions.Add(EnchantmentType.DefenseDown, "Reduces defense by 20%. Can cancel out and is cancelled out by DEF Up.");
        m_descriptions.Add(EnchantmentType.DefenseUp, "Increases defense by 25%. Can cancel out and is cancelled out by DEF Down.");
        m_descriptions.Add(EnchantmentType.Distrust, "Cannot be affected by Activate Link.");
        m_descriptions.Add(EnchantmentType.EvasionDown, "Reduces evasion by 20%. Can cancel out and is cancelled out by EVD Up.");
        m_descriptions.Add(EnchantmentType.EvasionUp, "Increases evasion by 25%. Can cancel out and is cancelled out by EVD Down.");
        m_descriptions.Add(EnchantmentType.Guilt, "Heals characters who damage the target (excluding reactions and status effects) for 10% of their maximum HP.");
        m_descriptions.Add(EnchantmentType.Harden, "No immediate effect, but will quickly turn the target to Stone.");
        // The Held tiers scale the described penalties stepwise: accuracy by 10, 20 and 30%,
        // evasion by 25 then 50%, and movement by 50 then 100%. Held++ is described as preventing
        // movement entirely.
        m_descriptions.Add(EnchantmentType.Held, "Reduces accuracy by 10%, reduces evasion by 25%, and slows movement by 50%. Being Held again may upgrade this to Held+.");
        m_descriptions.Add(EnchantmentType.HeldPlus, "Reduces accuracy by 20%, reduces evasion by 50%, and slows movement by 100%. Being Held again may upgrade this to Held++.");
        m_descriptions.Add(EnchantmentType.HeldPlusPlus, "Reduces accuracy by 30%, compromises ability to avoid enemy attacks, and prevents movement entirely.");
        m_descriptions.Add(EnchantmentType.Heroism, "Vastly improves overall combat performance.");
        m_descriptions.Add(EnchantmentType.Hex, "Reduces Slash, Impact, and Pierce damage dealt by 50% and also reduces Slash, Impact, and Pierce resistance levels (if not Immune) by one level.");
        // Ignite and Melting share identical text, as do Shock and Stun; each is a separate
        // string, so editing one leaves its twin unchanged.
        m_descriptions.Add(EnchantmentType.Ignite, "Deals damage over time, equal to 6% of maximum HP per turn, and prevents HP regeneration. (Effects that restore or drain HP still work.)");
        m_descriptions.Add(EnchantmentType.Infection, "Prevents HP and SP regeneration and recovery. (Effects that drain HP and SP from enemies still work.)");
        m_descriptions.Add(EnchantmentType.Melting, "Deals damage over time, equal to 6% of maximum HP per turn, and prevents HP regeneration. (Effects that restore or drain HP still work.)");
        m_descriptions.Add(EnchantmentType.Mended, "Cannot be affected by abilities which cause Mended.");
        m_descriptions.Add(EnchantmentType.Mute, "Prevents the use of most Fire, Ice, Electricity, Body, Mind, Matter, Light, Dark, Buff, Debuff, and Healing abilities.");
        m_descriptions.Add(EnchantmentType.OffenseDown, "Reduces damage dealt by 20%. Can cancel out and is cancelled out by OFF Up.");
        m_descriptions.Add(EnchantmentType.OffenseUp, "Increases damage dealt by 25%. Can cancel out and is cancelled out by OFF Down.");
        m_descriptions.Add(EnchantmentType.Panic, "Interferes with action and target choices and compromises ability to avoid enemy attacks.");
        m_descriptions.Add(EnchantmentType.Paralyze, "Frequently prevents actions from being executed and compromises ability to avoid enemy attacks.");
        m_descriptions.Add(EnchantmentType.Pariah, "Deals damage to the target's allies (equal to 5% of their maximum HP) when the target is damaged (excluding reactions and status effects).");
        // The Poison tiers describe 6, 12 and 18% of maximum HP per turn, a 6% step per tier; at
        // 200 MaxHP that reads as 12, 24 and 36 damage.
        m_descriptions.Add(EnchantmentType.Poison, "Deals damage over time, equal to 6% of maximum HP per turn. Being Poisoned again may upgrade this to Poison+.");
        m_descriptions.Add(EnchantmentType.PoisonPlus, "Deals damage over time, equal to 12% of maximum HP per turn. Being Poisoned again may upgrade this to Poison++.");
        m_descriptions.Add(EnchantmentType.PoisonPlusPlus, "Deals damage over time, equal to 18% of maximum HP per turn.");
        m_descriptions.Add(EnchantmentType.Regen, "Restores health over time, equal to 10% of maximum HP per turn.");
        m_descriptions.Add(EnchantmentType.Shock, "Delays the target's next turn and compromises ability to avoid enemy attacks.");
        m_descriptions.Add(EnchantmentType.Sleep, "Significantly delays the target's next turn and compromises ability to avoid enemy attacks. Ends early if the target is attacked.");
        // Speed uses a different pair than the other Up and Down effects, a 50% rise and a 33%
        // cut; 1.5 × 0.67 ≈ 1.0 keeps them near inverse.
        m_descriptions.Add(EnchantmentType.SpeedDown, "Reduces action speed by 33%. Can cancel out and is cancelled out by SPD Up.");
        m_descriptions.Add(EnchantmentType.SpeedUp, "Increases action speed by 50%. Can cancel out and is cancelled out by SPD Down.");
        m_descriptions.Add(EnchantmentType.Stone, "Significantly delays the target's next turn, compromises ability to avoid enemy attacks, and negates many Resistances and Immunities.");
        m_descriptions.Add(EnchantmentType.Stun, "Delays the target's next turn and compromises ability to avoid enemy attacks.");
    }
}
