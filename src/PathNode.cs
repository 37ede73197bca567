/*
 * Holds one A* search node: a grid position, a link to the node it was reached from, and the two
 * costs the search sorts by. Each step from a parent costs 1000. The estimate to the destination
 * is the larger axis of the distance vector times 1000, and totalCost is the sum of the two. Both
 * costs are set in the constructor; changing parent or position later does not recompute them,
 * although the search adds penalties through the cost setters.
 */
using UnityEngine;

public class PathNode
{
   
    public PathNode (IVector2 initPosition, PathNode initParent, IVector2 destination)
    {
        m_position = initPosition;

        if (initParent != null)
        {
            // The cost is read from the parent now, so later changes to the parent's cost do not
            // reach this node.
            m_costFromStartToHere = initParent.costFromStartToHere + 1000;
            m_parent = initParent;
        }
        else
        {
            m_costFromStartToHere = 0;
            m_parent = null;
        }

        m_vectorDistance = GridUtility.GetVectorDistanceTo(initPosition, destination);

        // Using the larger axis prices a diagonal move the same as a straight one: a distance
        // vector of (3, 5) gives 5000.
        if (m_vectorDistance.x >= m_vectorDistance.y)
            m_costFromHereToDestination = m_vectorDistance.x * 1000;
        else
            m_costFromHereToDestination = m_vectorDistance.y * 1000;
    }

    public int costFromStartToHere
    {
        get { return m_costFromStartToHere;}
        set { m_costFromStartToHere = value;}
    }

    public int costFromHereToDestination
    {
        get { return m_costFromHereToDestination;}
        set { m_costFromHereToDestination = value;}
    }

    /// <summary>
    /// The larger axis in cells; PathingUtility uses it to stop Short and Medium searches that
    /// stray too far.
    /// </summary>
    public int distance
    {
        get
        {
            if (this.xDistance >= this.yDistance)
                return xDistance;
            else
                return yDistance;
        }
    }

    public PathNode parent
    {
        get { return m_parent;}
        set { m_parent = value;}
    }

    public IVector2 position
    {
        get { return m_position;}
        set { m_position = value;}
    }

    public int totalCost
    {
        get { return this.costFromStartToHere + this.costFromHereToDestination;}
    }

    public int xDistance
    {
        get { return m_vectorDistance.x;}
    }

    public int yDistance
    {
        get { return m_vectorDistance.y;}
    }

    protected int m_costFromStartToHere = 0;
    protected int m_costFromHereToDestination = 0;
    protected PathNode m_parent = null;
    /// <summary>
    /// (-1, -1) marks an unset position.
    /// </summary>
    protected IVector2 m_position = new IVector2(-1, -1);
    protected IVector2 m_vectorDistance = new IVector2 (-1, -1);
}
