using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A pool of weighted side branches for a level. A random count between minimumEntries and
/// maximumEntries is drawn from it without repeats.
/// </summary>
[System.Serializable]
public class BranchSet 
{
    [SerializeField]
    protected int m_minimumEntries = 1;
    [SerializeField]
    protected int m_maximumEntries = 1;

    [SerializeField]
    protected List<BranchSetEntry> m_branchSetEntries = new List<BranchSetEntry>();

    public List<BranchSetEntry> entries
    {
        get{ return m_branchSetEntries; }
    }

    /// <summary>
    /// Gets or sets the minimum entries.
    /// </summary>
    /// <value>The minimum entries.</value>
    public int minimumEntries
    {
        get{ return m_minimumEntries; }
        set{ m_minimumEntries = value; }
    }

    /// <summary>
    /// Gets or sets the maximum entries.
    /// </summary>
    /// <value>The maximum entries.</value>
    public int maximumEntries
    {
        get{ return m_maximumEntries; }
        set{ m_maximumEntries = value; }
    }

    /// <summary>
    /// Builds this the branches to be generated.
    /// </summary>
    public LinkedList<BranchSetEntry> GenerateBranches()
    {
        LinkedList<BranchSetEntry> finalEntries = new LinkedList<BranchSetEntry>();

        // Decide on how many branches to generate this pass
        int numLeft = Random.Range(minimumEntries, maximumEntries + 1);

        if(numLeft <= 0)
        {
            return finalEntries;
        }

        // Create a list of all valid entries to generate
        LinkedList<BranchSetEntry> validOptions = new LinkedList<BranchSetEntry>();
        foreach (BranchSetEntry entry in m_branchSetEntries) 
        {
            // Ensure this generator isn't (say) hard limited to one stove, or somesuch.
            if(entry.branch == null || entry.branch.IsValidToGenerate() == true)
            {
                validOptions.AddLast(entry);
            }
        }

        // Pick entries by a weighted roll: roll 1 through totalWeight and subtract
        // each entry's weight until the roll drops below 1.
        // Entries without a branch may be picked, but add nothing.
        int totalWeight = 0;

        for (int i=1; i<=numLeft; ++i) 
        {
            if(validOptions.Count == 0)
            {
                return finalEntries;
            }

            totalWeight = 0;
            foreach(BranchSetEntry entry in validOptions)
            {
                totalWeight += entry.weight;
            }

            // If the weights sum to 0, Range(1, 1) returns 1, no entry brings the roll to 0 or
            // below, and the error path below is taken. Negative weights can trigger it too.
            int roll = Random.Range(1, totalWeight + 1);
            BranchSetEntry retained = null;
            foreach(BranchSetEntry entry in validOptions)
            {
                roll -= entry.weight;
                if(roll <= 0)
                {
                    retained = entry;
                    break;
                }
            }

            if(retained == null)
            {
                // This should never happen
                Debug.LogError("BranchSet.GenerateBranches(): Weight roll (somehow) failed!");
                return finalEntries;
            }

            if(retained.branch != null)
            {
                finalEntries.AddLast(retained);
            }
            // A picked entry is removed, so the same entry is never chosen twice. A pick with no
            // branch still uses up one of the numLeft draws.
            validOptions.Remove(retained);
        }

        return finalEntries;
    }
}
