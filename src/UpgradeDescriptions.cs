/*
 * Maps upgrade names to the tooltip text shown for them, using the same lazy static dictionary as
 * the other description tables. The first lookup fills it, later lookups read it, and unknown
 * names return a placeholder. Several texts embed counts or percentages that climb by tier, and a
 * few integers are concatenated into the strings rather than typed inline. Keys are matched
 * exactly and case-sensitively, including roman numerals, spaces and periods.
 */
using System.Collections.Generic;
using UnityEngine;

public class UpgradeDescriptions
{
    protected static Dictionary<string, string> m_descriptions = new Dictionary<string, string>();

    /// <summary>
    /// A null name throws ArgumentNullException from ContainsKey. "Capacity Up 3" misses because
    /// tiers are spelled with roman numerals, so it returns the placeholder.
    /// </summary>
    public static string GetUpgradeDescription(string name)
    {
        // Filled on first use only; after that, Count staying above zero skips the rebuild.
        if (m_descriptions.Count <= 0)
            GenerateDescriptionDictionary();
        if (m_descriptions.ContainsKey(name))
            return m_descriptions[name];
        else
            return "-no description available-";
    }

    protected static void GenerateDescriptionDictionary()
    {
        // Any duplicate key below would make Add throw partway, leaving Count above zero so later
        // calls never refill the missing entries.
        m_descriptions.Clear();

        m_descriptions.Add("Alter Self", "Unlocks the Alter Self transmutation, which allows you to reallocate your stat points.");
        // The Aux Guard caps rise 17, 34 and 50% by tier, at 17% per empty summon slot; with three
        // empty slots, tier II reads as 3 × 17 = 51%, held to its 34% cap.
        m_descriptions.Add("Aux Guard I", "Reduces incoming damage and increases status resistance by 17% per empty summon slot, up to 17%. No effect when Heroic.");
        m_descriptions.Add("Aux Guard II", "Reduces incoming damage and increases status resistance by 17% per empty summon slot, up to 34%. No effect when Heroic.");
        m_descriptions.Add("Aux Guard III", "Reduces incoming damage and increases status resistance by 17% per empty summon slot, up to 50%. No effect when Heroic.");
        // The Aux Power tiers cap the damage increase at 34, 67 and 100%, and the cost and
        // cooldown cut at 17, 34 and 50%, roughly thirds of 100% and of 50%.
        m_descriptions.Add("Aux Power I", "Increases damage and healing dealt by 34% and reduces SP costs and cooldowns by 17% per empty summon slot, up to a 34% increase and 17% reduction respectively. No effect when Heroic.");
        m_descriptions.Add("Aux Power II", "Increases damage and healing dealt by 34% and reduces SP costs and cooldowns by 17% per empty summon slot, up to a 67% increase and 34% reduction respectively. No effect when Heroic.");
        m_descriptions.Add("Aux Power III", "Increases damage and healing dealt by 34% and reduces SP costs and cooldowns by 17% per empty summon slot, up to a 100% increase and 50% reduction respectively. No effect when Heroic.");
        // The integer literal is concatenated into the text when the table is filled; nothing here
        // reads it from a capacity setting.
        m_descriptions.Add("Brand Capacity", "Grants additional storage capacity for Brands, allowing for a total of " + 24 + " at once.");
        m_descriptions.Add("Call Demon", "Unlocks the Call Demon transmuation, which calls forth a non-unique demon of your choice from among every variety you have successfully linked with. Demons called forth in this way are hostile, though not Distrustful.");
        m_descriptions.Add("Capacity Up I", "Grants additional storage capacity for demon allies, allowing for a total of " + 4 + " at once.");
        m_descriptions.Add("Capacity Up II", "Grants additional storage capacity for demon allies, allowing for a total of " + 5 + " at once.");
        m_descriptions.Add("Capacity Up III", "Grants additional storage capacity for demon allies, allowing for a total of " + 6 + " at once.");
        m_descriptions.Add("Capacity Up IV", "Grants additional storage capacity for demon allies, allowing for a total of " + 7 + " at once.");
        m_descriptions.Add("Capacity Up V", "Grants additional storage capacity for demon allies, allowing for a total of " + 8 + " at once.");
        m_descriptions.Add("Capacity Up VI", "Grants additional storage capacity for demon allies, allowing for a total of " + 9 + " at once.");
        m_descriptions.Add("Capacity Up VII", "Grants additional storage capacity for demon allies, allowing for a total of " + 10 + " at once.");
        m_descriptions.Add("Capacity Up VIII", "Grants additional storage capacity for demon allies, allowing for a total of " + 11 + " at once.");
        m_descriptions.Add("Capacity Up IX", "Grants additional storage capacity for demon allies, allowing for a total of " + 12 + " at once.");
        m_descriptions.Add("Capacity Up X", "Grants additional storage capacity for demon allies, allowing for a total of " + 13 + " at once.");
        m_descriptions.Add("Capacity Up XI", "Grants additional storage capacity for demon allies, allowing for a total of " + 14 + " at once.");
        m_descriptions.Add("Capacity Up XII", "Grants additional storage capacity for demon allies, allowing for a total of " + 15 + " at once.");
        m_descriptions.Add("Consume Demon", "Unlocks the Consume Demon transmuation, which lets you reduce an allied demon's MaxHP to 1 to restore your own HP, SP, and MaxHP as a free action. Results are based on the demon's current MaxHP.");
        // Copy Saver's general 25% cut is a separate entry from Translator's 50% cut for
        // self-targeted Copy Ability.
        m_descriptions.Add("Copy Saver", "Reduces the cost of Copy Ability by 25%.");
        m_descriptions.Add("Create Brand", "Unlocks the Create Brand transmutation (available in the Brand menu), which lets you sacrifice a demon to create a new Brand based on its modifier. The new Brand's level will be equal to the sacrificed demon's level.");
        // Death March and Lifeguard both describe Demon Preservation effects, and their texts are
        // stored independently of each other.
        m_descriptions.Add("Death March", "When your demon allies are saved by Demon Preservation, their HP is restored (to their new MaxHP) and all their negative status effects are removed.");
        m_descriptions.Add("Enemy Lure", "Unlocks the Enemy Lure transmutation, which allows you to reveal hidden demons in your surroundings. Some demons are very hard to find without this technique, but using it is not without risk...");
        m_descriptions.Add("Enemy Sense", "Shows the positions of roaming enemies on the map, even if you have not fully explored the level. Also warns you about summoner corpses whose Relics still contain active demons.");
        // The Fast and Quick variants differ: Fast halves the action's time on every use, while
        // Quick makes only the first use each turn free.
        m_descriptions.Add("Fast Dismiss", "Changes Dismiss to a fast action: it only takes half the time most actions do.");
        m_descriptions.Add("Fast Summon", "Changes Summon to a fast action: it only takes half the time most actions do.");
        m_descriptions.Add("Far Summon I", "Increases the range of Summon by 2.");
        m_descriptions.Add("Far Summon II", "Increases the range of Summon by 4.");
        m_descriptions.Add("Far Summon III", "Increases the range of Summon by 6.");
        m_descriptions.Add("Fusion Saver", "Reduces the cost of Fuse Demons by 25%.");
        m_descriptions.Add("Lifeguard", "Reduces the MaxHP damage allied demons take from Demon Preservation by 50%. (This does not change the MaxHP required to be saved by Demon Preservation.)");
        // Item Sense follows Lifeguard here; entries need not be alphabetical because the
        // dictionary ignores insertion order.
        m_descriptions.Add("Item Sense", "Shows the positions of unattended items on the map. May also reveal additional items when searching corpses, or once a level is fully explored.");
        m_descriptions.Add("Nightingale", "Doubles the rate of HP and negative effect recovery for inactive demons.");
        m_descriptions.Add("Quick Dismiss", "Your first Dismiss each turn is a free action.");
        m_descriptions.Add("Quick Summon", "Your first Summon each turn is a free action.");
        m_descriptions.Add("Recycle", "Delete Demon now grants Credits based on the number of levels the demon has gained (more levels = more Credits).");
        m_descriptions.Add("Refine Brand", "Unlocks the Refine Brand transmuation (available in the Brand menu), which raises the level of a Brand in your stock to match your own level. Does not change previously Applied copies of the Brand.");
        m_descriptions.Add("Revive Demon", "Unlocks the Revive Demon transmuation, which allows you to restore recently killed demons to life, though their MaxHP will be temporarily reduced.");
        m_descriptions.Add("Revelation", "Unlocks the Revelation transmutation, which grants a demon a random ability based on the modifier it would pass if used with Fuse Demons.");
        m_descriptions.Add("Scan Brand", "Unlocks the Scan Brand transmuation (available in the Brand menu), which creates a copy of the target's applied Brand and adds it to your stock of Brands.");
        // The key "S.E.P.I." must be passed with its periods to match.
        m_descriptions.Add("S.E.P.I.", "Generates a small amount of Credits each time you fully explore a level.");
        m_descriptions.Add("Soul Armor", "Unlocks the Soul Armor transmutation, which lets you sacrifice a demon to copy its MaxHP modifier, Speed, immunities, resistances, and weaknesses to yourself.");
        m_descriptions.Add("Translator", "Reduces the cost of using Copy Ability on yourself by 50%.");
        // Last entry; Revelation and Transpose Soul both refer to the modifier a demon would pass
        // with Fuse Demons.
        m_descriptions.Add("Transpose Soul", "Unlocks the Transpose Soul transmutation, which lets you sacrifice a demon to choose and learn one of the bonus abilities from the modifier it would pass if used with Fuse Demons.");
    }
}
