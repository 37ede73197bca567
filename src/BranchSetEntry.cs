using UnityEngine;

/// <summary>
/// One weighted option in a BranchSet. minimumFloor and maximumFloor are stored here but not read
/// by BranchSet.
/// </summary>
[System.Serializable]
public class BranchSetEntry 
{
    [SerializeField]
    protected Branch m_branch;
    [SerializeField]
    protected int m_minimumFloor = 1;
    [SerializeField]
    protected int m_maximumFloor = 1;

    /// <summary>
    /// Relative weight in the BranchSet roll. An entry with weight 20 next to one with weight 60 is
    /// picked 25% of the time.
    /// </summary>
    [SerializeField]
    protected int m_weight = 20;

    /// <summary>
    /// Gets or sets the branch.
    /// </summary>
    /// <value>The branch.</value>
    public Branch branch
    {
        get
        {
            return m_branch;
        }
        set
        {
            m_branch = value;
        }
    }

    /// <summary>
    /// Gets or sets the minimum floor.
    /// </summary>
    /// <value>The minimum floor.</value>
    public int minimumFloor
    {
        get
        {
            return m_minimumFloor;
        }
        set
        {
            m_minimumFloor = value;
        }
    }

    /// <summary>
    /// Gets or sets the maximum floor.
    /// </summary>
    /// <value>The maximum floor.</value>
    public int maximumFloor
    {
        get
        {
            return m_maximumFloor;
        }
        set
        {
            m_maximumFloor = value;
        }
    }

    /// <summary>
    /// Gets or sets the weight.
    /// </summary>
    /// <value>The weight.</value>
    public int weight
    {
        get
        {
            return m_weight;
        }
        set
        {
            m_weight = value;
        }
    }
}
