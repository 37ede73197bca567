using UnityEngine;

/// <summary>
/// Builder for tower maps. It moves a whole block of size cells per step, in cardinal directions
/// only.
/// </summary>
public class TowerBuilder 
{
    protected GridDirection m_heading = GridDirection.None;
    protected IVector2 m_position = new IVector2(0, 0);
    protected int m_size = 2;

    /// <summary>
    /// Gets or sets the heading.
    /// </summary>
    /// <value>The heading.</value>
    public GridDirection heading
    {
        get{ return m_heading; }
        set{ m_heading = value; }
    }

    /// <summary>
    /// Gets or sets the position.
    /// </summary>
    /// <value>The position.</value>
    public IVector2 position
    { 
        get{ return m_position; }
        set{ m_position = value; }
    }

    /// <summary>
    /// Gets or sets the size.
    /// </summary>
    /// <value>The size.</value>
    public int size
    {
        get{ return m_size; }
        set{ m_size = value; }
    }   

    /// <summary>
    /// Updates the position of this builder.
    /// </summary>
    public void Advance()
    {
        IVector2 v2 = position;
        // Steps size cells, so blocks are laid edge to edge on a grid aligned to the start
        // position.
        for(int i=0; i<size; ++i)
        {
            v2.ApplyDirection(heading);
        }
        position = v2;
    }

    /// <summary>
    /// Gets the next grid area this builder will advance into (if eligible.)
    /// </summary>
    public IRect GetAdvanceArea()
    {
        // Returns the block of cells the next Advance would land on. For size 2 at (4,4) heading
        // North, the block is (4,6) to (5,7).
        IRect squareArea = new IRect();
        IVector2 v2 = position;

        for(int i=0; i<size; ++i)
        {
            v2.ApplyDirection(heading);
        }

        squareArea.leftX = v2.x;
        squareArea.bottomY = v2.y;
        squareArea.rightX = v2.x + (size - 1);   // Minus on to account for (position), (position + 1), (position + 2) is the two above, not three
        squareArea.topY = v2.y + (size - 1); // ^
        return squareArea;
    }

    /// <summary>
    /// Turns the current heading left.
    /// </summary>
    public void TurnLeft()
    {
        // Rotates 90 degrees counter-clockwise. Diagonals and None are left unchanged.
        switch(heading)
        {
            case GridDirection.North:
            {
                m_heading = GridDirection.West;
                break;
            }        
            case GridDirection.East:
            {
                m_heading = GridDirection.North;
                break;
            }      
            case GridDirection.South:
            {
                m_heading = GridDirection.East;
                break;
            }        
            case GridDirection.West:
            {
                m_heading = GridDirection.South;
                break;
            }

        }
    }

    /// <summary>
    /// Turns the current heading right.
    /// </summary>
    public void TurnRight()
    {
        // Rotates 90 degrees clockwise. Diagonals and None are left unchanged.
        switch(heading)
        {
            case GridDirection.North:
            {
                m_heading = GridDirection.East;
                break;
            }        
            case GridDirection.East:
            {
                m_heading = GridDirection.South;
                break;
            }    
            case GridDirection.South:
            {
                m_heading = GridDirection.West;
                break;
            }        
            case GridDirection.West:
            {
                m_heading = GridDirection.North;
                break;
            }
        }
    }
}
