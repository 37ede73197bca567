/*
 * Looks up tooltip text for an interactable by exact, case-sensitive name. The shared table is
 * filled on first use, and unknown names get a placeholder.
 */
using System.Collections.Generic;
using UnityEngine;

public class InteractableDescriptions
{
    protected static Dictionary<string, string> m_descriptions = new Dictionary<string, string>();

    public static string GetInteractableDescription(string name)
    {
        if (m_descriptions.Count <= 0)
            GenerateDescriptionDictionary();
        if (m_descriptions.ContainsKey(name))
            return m_descriptions[name];
        else
            return "-no description available-";
    }

    protected static void GenerateDescriptionDictionary()
    {
        // Clearing first keeps a refill from throwing, since Dictionary.Add rejects a key that is
        // already present.
        m_descriptions.Clear();
        m_descriptions.Add("Corpse", "The corpse of a dead summoner. Searching it may yield something useful, but scavenging the dead is not without risk.");
    }
}
