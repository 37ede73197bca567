/*
 * Holds the tooltip text for each modifier name in a static dictionary shared by all callers.
 * GetModifierDescription fills the table on its first call and then answers every lookup from it,
 * returning a fixed placeholder for names it lacks. The class derives from MonoBehaviour, but
 * every member is static, so no instance or scene object is needed to use it. The text is display
 * only; nothing here parses it or links it to stats.
 */
using System.Collections.Generic;
using UnityEngine;

public class ModifierDescriptions : MonoBehaviour
{
    /// <summary>
    /// Empty until the first lookup; the table counts as unfilled exactly while Count is zero.
    /// </summary>
    protected static Dictionary<string, string> m_descriptions = new Dictionary<string, string>();

    /// <summary>
    /// Returns the text stored under name using the default ordinal, case-sensitive string
    /// comparison. "Violent" finds its entry, but "violent" or " Violent" returns the placeholder.
    /// A null name makes ContainsKey throw ArgumentNullException rather than falling back to the
    /// placeholder.
    /// </summary>
    public static string GetModifierDescription(string name)
    {
        // Lazy fill: the first call pays for building the whole table, and later calls skip it
        // because Count stays above zero.
        if (m_descriptions.Count <= 0)
            GenerateDescriptionDictionary();
        // The indexer is reached only after ContainsKey confirms the key, so a missing name never
        // raises KeyNotFoundException.
        if (m_descriptions.ContainsKey(name))
            return m_descriptions[name];
        else
            return "-no description available-";
    }

    protected static void GenerateDescriptionDictionary()
    {
        // Each key below must appear only once. Add throws ArgumentException on a duplicate, which
        // would abort the fill partway. Count would then be above zero, so later calls would never
        // retry and the remaining entries would stay missing.
        m_descriptions.Clear();
        // Weapon-type tiers come in threes. The first two names of each type describe the same
        // effect, and the third also adds Slash, Impact, and Pierce resistance; Vorpal, for
        // example, is the third Slash tier.
        m_descriptions.Add("Violent", "Prioritizes Strength. Adds Slash abilities.");
        m_descriptions.Add("Frenzied", "Prioritizes Strength. Adds Slash abilities.");
        m_descriptions.Add("Vorpal", "Prioritizes Strength. Adds Slash, Impact, and Pierce resistance, and Slash abilities.");
        m_descriptions.Add("Brutal", "Prioritizes Strength. Adds Impact abilities.");
        m_descriptions.Add("Hulking", "Priorizites Strength. Adds Impact abilities.");
        m_descriptions.Add("Titanic", "Priorizites Strength. Adds Slash, Impact, and Pierce resistance, and Impact abilities.");
        m_descriptions.Add("Deadly", "Prioritizes Strength. Adds Pierce abilities.");
        m_descriptions.Add("Lethal", "Prioritizes Strength. Adds Pierce abilities.");
        m_descriptions.Add("Eradicator", "Prioritizes Strength. Adds Slash, Impact, and Pierce resistance, and Pierce abilities.");
        // In the hybrid elemental tiers, the "-sworn" name adds resistance to its element, while
        // "-kin" and "-born" add immunity with matching text. Each group pairs its element with
        // one weapon type: Fire with Slash, Ice with Impact, Electricity with Pierce.
        m_descriptions.Add("Firesworn", "Prioritizes balancing stats. Adds Fire resistance, and Slash and Fire abilities.");
        m_descriptions.Add("Firekin", "Prioritizes balancing stats. Adds Fire immunity, and Slash and Fire abilities.");
        m_descriptions.Add("Fireborn", "Prioritizes balancing stats. Adds Fire immunity, and Slash and Fire abilities.");
        m_descriptions.Add("Icesworn", "Prioritizes balancing stats, neglecting Cunning. Adds Ice resistance, and Impact and Ice abilities.");
        m_descriptions.Add("Icekin", "Prioritizes balancing stats, neglecting Cunning. Adds Ice immunity, and Impact and Ice abilities.");
        m_descriptions.Add("Iceborn", "Prioritizes balancing stats, neglecting Cunning. Adds Ice immunity, and Impact and Ice abilities.");
        m_descriptions.Add("Stormsworn", "Prioritizes balancing stats. Adds Electricity resistance, and Pierce and Electricity abilities.");
        m_descriptions.Add("Stormkin", "Prioritizes balancing stats. Adds Electricity immunity, and Pierce and Electricity abilities.");
        m_descriptions.Add("Stormborn", "Prioritizes balancing stats. Adds Electricity immunity, and Pierce and Electricity abilities.");
        // The Magic-focused elemental tiers follow the same three-step shape: one resistance name,
        // then two immunity names.
        m_descriptions.Add("Fiery", "Prioritizes Magic. Adds Fire resistance and Fire abilities.");
        m_descriptions.Add("Sulfuric", "Prioritizes Magic. Adds Fire immunity and Fire abilities.");
        // Igneus repeats Sulfuric's text word for word, as Gelidus and Fulgur do with Polar and
        // Ionic.
        m_descriptions.Add("Igneus", "Prioritizes Magic. Adds Fire immunity and Fire abilities.");
        m_descriptions.Add("Frigid", "Prioritizes Magic. Adds Ice resistance and Ice abilities.");
        m_descriptions.Add("Polar", "Prioritizes Magic. Adds Ice immunity and Ice abilities.");
        m_descriptions.Add("Gelidus", "Prioritizes Magic. Adds Ice immunity and Ice abilities.");
        m_descriptions.Add("Charged", "Prioritizes Magic. Adds Electricity resistance and Electricity abilities.");
        m_descriptions.Add("Ionic", "Prioritizes Magic. Adds Electricity immunity and Electricity abilities.");
        m_descriptions.Add("Fulgur", "Prioritizes Magic. Adds Electricity immunity and Electricity abilities.");
        // The Body, Mind, Matter, Light, and Dark groups repeat that shape; only the Mind group
        // prioritizes Cunning alone.
        m_descriptions.Add("Vile", "Prioritizes Magic and Cunning. Adds Body resistance and Body abilities.");
        m_descriptions.Add("Corrupt", "Prioritizes Magic and Cunning. Adds Body immunity and Body abilities.");
        m_descriptions.Add("Defiler", "Prioritizes Magic and Cunning. Adds Body immunity and Body abilities.");
        m_descriptions.Add("Psychic", "Prioritizes Cunning. Adds Mind resistance and Mind abilities.");
        m_descriptions.Add("Mindbender", "Prioritizes Cunning. Adds Mind immunity and Mind abilities.");
        m_descriptions.Add("Archon", "Prioritizes Cunning. Adds Mind immunity and Mind abilities.");
        m_descriptions.Add("Culler", "Prioritizes Magic and Cunning. Adds Matter resistance and Matter abilities.");
        m_descriptions.Add("Destroyer", "Prioritizes Magic and Cunning. Adds Matter immunity and Matter abilities.");
        m_descriptions.Add("Eliminator", "Prioritizes Magic and Cunning. Adds Matter immunity and Matter abilities.");
        m_descriptions.Add("Holy", "Prioritizes Magic and Cunning. Adds Light resistance and Light abilities.");
        m_descriptions.Add("Sainted", "Prioritizes Magic and Cunning. Adds Light immunity and Light abilities.");
        m_descriptions.Add("Sacred", "Prioritizes Magic and Cunning. Adds Light immunity and Light abilities.");
        m_descriptions.Add("Profane", "Prioritizes Magic and Cunning. Adds Dark resistance and Dark abilities.");
        m_descriptions.Add("Baleful", "Prioritizes Magic and Cunning. Adds Dark immunity and Dark abilities.");
        m_descriptions.Add("Fel", "Prioritizes Magic and Cunning. Adds Dark immunity and Dark abilities.");
        // In the support groups, the Buff names state no stat priority, and Immortal, the third
        // Defense name, is the only one that adds resistances.
        m_descriptions.Add("Blessed", "Adds Buff abilities.");
        m_descriptions.Add("Imbued", "Adds Buff abilities.");
        m_descriptions.Add("Destined", "Adds Buff abilities.");
        m_descriptions.Add("Cursed", "Prioritizes Cunning. Adds Debuff abilities.");
        m_descriptions.Add("Foul", "Prioritizes Cunning. Adds Debuff abilities.");
        m_descriptions.Add("Fatewarper", "Prioritizes Cunning. Adds Debuff abilities.");
        m_descriptions.Add("Lifegiver", "Prioritizes Magic and Vitality. Adds Healing abilities.");
        m_descriptions.Add("Lifebender", "Prioritizes Magic and Vitality. Adds Healing abilities.");
        m_descriptions.Add("Savior", "Prioritizes Magic and Vitality. Adds Healing abilities.");
        m_descriptions.Add("Solid", "Prioritizes Vitality. Adds Defense abilities.");
        m_descriptions.Add("Warded", "Prioritizes Vitality. Adds Defense abilities.");
        m_descriptions.Add("Immortal", "Prioritizes Vitality. Adds Slash, Impact, and Pierce resistance, and Defense abilities.");

        // Demon unique modifiers
        m_descriptions.Add("Artificial", "Homunculus' modifier. Prioritizes even distribution of Strength, Magic, Vitality, Agility, and Cunning. Adds Body and Mind resistance, and fundamentally useful abilities.");
        // Demon-specific keys may contain spaces or punctuation, as in "High Witch", "Maj." and
        // "Well Fed", so callers must pass them exactly; "Maj" without the period returns the
        // placeholder.
        m_descriptions.Add("Boarish", "Kamapua'a's modifier. Prioritizes Strength and Vitality. Add Body resistance and a mix of Impact and survival abilities.");
        // This block runs in alphabetical key order, but lookups do not depend on insertion order.
        m_descriptions.Add("Brewmaster", "Ninkasi's modifier. Prioritizes Magic and Cunning. Adds Body and Mind resistance, and a variety of abilities.");
        m_descriptions.Add("Chthonic", "Python's modifier. Prioritizes Vitality. Adds Slash and Impact resistance, and melee abilities.");
        m_descriptions.Add("Dancing", "Turdak's modifier. Prioritizes Agility, Cunning. Adds Speed and dancing related abilities.");
        m_descriptions.Add("Fearsome", "Anzu's modifier. Prioritizes Magic to an extreme degree. Adds elemental abilities.");
        m_descriptions.Add("Forged", "Ogun's modifier. Prioritizes Strength and Magic. Adds Slash, Impact, and Pierce resistance, and melee abilities.");
        m_descriptions.Add("Furious", "Medusa's modifier. Prioritizes Cunning. Adds Mind and Matter resistance, and strong control abilities.");
        m_descriptions.Add("Gluttonous", "Friar Rush's modifier. Prioritizes Magic and Vitality. Adds Body and Dark resistance, and draining abilities.");
        m_descriptions.Add("High Witch", "Hecate's modifier. Prioritizes Magic and Cunning. Adds Fire and Mind resistance, and incredibly powerful magic abilities.");
        m_descriptions.Add("Hunter", "Artemis' modifier. Prioritizes Agility and Cunning. Adds ranged Pierce and physical offense supporting abilities.");
        m_descriptions.Add("Maj.", "Headless' modifier. Prioritizies Strength and Agility. Adds Mind resistance and supportive melee abilities.");
        m_descriptions.Add("Mighty", "Miodchaoin's modifier. Prioritizes Strength and Vitality. Adds Body resistance and melee abilities.");
        m_descriptions.Add("Mysterious", "Baphomet's modifier. Prioritizes Magic and Cunning. Adds Fire and Dark resistance, and esoteric Fire, Dark, and support abilities.");
        m_descriptions.Add("Radiant", "Phoenix's modifier. Prioritizes Magic and Vitality. Adds Fire and Light resistance and abilities.");
        m_descriptions.Add("Reclusive", "Bigfoot's modifier. Prioritizes Strength to an extreme degree. Adds Speed and a mix of physical attack and movement abilities.");
        m_descriptions.Add("Redeemed", "Reprobus' modifier. Prioritizes Vitality. Adds Light immunity and supportive abilities.");
        m_descriptions.Add("Rime Witch", "Baba Yaga's modifier. Prioritizes Magic and Cunning. Adds Ice, Dark, and Mind resistance, and esoteric magical abilities.");
        m_descriptions.Add("Sinister", "Slenderman's modifier. Prioritizes Agility and Cunning. Adds Speed, Mind and Dark resistance, and disturbing abilities.");
        m_descriptions.Add("Stormy", "Ccoa's modifier. Prioritizes Magic. Adds Ice and Electricity resistance, and Ice and Electricity abilities.");
        m_descriptions.Add("Subtle", "Charlie's modifier. Prioritizes Cunning. Adds Mind resistance and Panic-related abilities.");
        m_descriptions.Add("Turbulent", "Tlaloc's modifier. Prioritizes Magic. Adds Electricity and Ice resistance, and area effect abilities.");
        m_descriptions.Add("Volcanic", "Pele's modifier. Prioritizes Magic significantly. Adds Fire immunity and Fire abilities.");
        // Within this block, only Well Fed's text describes a drawback, a Speed reduction.
        m_descriptions.Add("Well Fed", "Actaeon's modifier. Prioritizes Vitality to an extreme degree. Adds Health and resource boosting abilities, but reduces Speed.");
        m_descriptions.Add("Whirling", "Vihkor's modifier. Prioritizes Agility. Adds Speed and melee abilities.");
        // Last entry; any key added after it must be unique across the whole table, not just
        // within this block.
        m_descriptions.Add("Wise", "Anansi's modifier. Prioritizes Cunning. Adds Speed, Mind immunity, and a variety of hindering abilities.");
    }
}
