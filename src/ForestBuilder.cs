/*
 * Acts as a walker that carves a forest: it holds a grid position, an eight-way heading and a
 * square footprint size, GetAdvanceArea reports the size-by-size square one step ahead, and
 * Advance moves one step. Each Advance also updates a tilt state (counter, velocity, accumulating
 * flag, tilt side) that sometimes turns the stored heading for good. While the counter is 100 or
 * more, the heading getter reports a heading one 45° step toward the tilt side without changing
 * the stored one. TurnLeft and TurnRight rotate the stored heading 45° counterclockwise and
 * clockwise.
 */
using UnityEngine;

public class ForestBuilder 
{
    /// <summary>
    /// Velocity grows by 15 on each Advance and is added to or subtracted from the counter; a
    /// counter of 100 or more makes the heading getter tilt.
    /// </summary>
    protected int m_tiltCounter = 0;
    protected int m_tiltVelocity = 0;

    protected GridDirection m_heading = GridDirection.None;
    protected IVector2 m_position = new IVector2(0, 0);
    protected int m_size = 2;
    /// <summary>
    /// Cycles among West (tilt left), East (tilt right) and None (no tilt and no permanent tilt
    /// turns).
    /// </summary>
    protected GridDirection m_tiltHeading = GridDirection.West;
    /// <summary>
    /// Chooses whether Advance adds velocity to the counter or subtracts it.
    /// </summary>
    protected bool m_tiltAccumulating = true;

    /// <summary>
    /// Gets or sets the heading.
    /// </summary>
    /// <value>The heading.</value>
    public GridDirection heading
    {
        get
        { 
            // Deviation code
            // Causes an erratic, continuous curve to appear in the forest
            if(m_tiltHeading != GridDirection.None && m_tiltCounter >= 100)
            {
                if(m_tiltHeading == GridDirection.West)
                {
                    TurnLeft();
                }
                else
                {
                    TurnRight();
                }
            }

            GridDirection du = m_heading;

            if(m_tiltHeading != GridDirection.None && m_tiltCounter >= 100)
            {
                if(m_tiltHeading == GridDirection.West)
                {
                    TurnRight();
                }
                else
                {
                    TurnLeft();
                }
            }

            return du; 
        }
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
        // From zero, seven calls give velocity 15, 30, 45, 60, 75, 90, 105 and counter 15, 45, 90,
        // 150, 125, 115, 120; the counter drops by 100 before adding once it passes 100, and at
        // velocity 105 the turn below fires.
        m_tiltVelocity += 15;

        if(m_tiltCounter > 100)
        {
            m_tiltCounter -= 100;
        }

        if(m_tiltAccumulating)
        {
            m_tiltCounter += m_tiltVelocity;
        }
        else
        {
            m_tiltCounter -= m_tiltVelocity;
        }
        

        if(m_tiltVelocity > 100)
        {
            // Turns the stored heading for good, toward the tilt side.
            if(m_tiltHeading == GridDirection.West)
            {
                TurnLeft();
            }
            else if(m_tiltHeading == GridDirection.East)
            {
                TurnRight();
            }

            // One time in three, velocity keeps its excess over 100; otherwise it resets to 0 and
            // the counter starts draining.
            if(Random.Range(0, 3) <= 0)
            {
                m_tiltVelocity -= 100;
            }
            else
            {
                m_tiltVelocity = 0;
                m_tiltAccumulating = false;
            }
        }

        // Draining ends once the counter goes below zero: with half chance the tilt side cycles
        // West or East to None, or None to a random side, then the counter gains 100 and
        // accumulating resumes.
        if(m_tiltCounter < 0)
        {
            if(Random.Range(0, 2) <= 0)
            {
                switch(m_tiltHeading)
                {
                    case GridDirection.West:
                        m_tiltHeading = GridDirection.None;
                        break;
                    case GridDirection.None:
                        if(Random.Range(0, 2) <= 0)
                        {
                            m_tiltHeading = GridDirection.East;
                        }
                        else
                        {
                            m_tiltHeading = GridDirection.West;
                        }
                        break;
                    case GridDirection.East:
                        m_tiltHeading = GridDirection.None;
                        break;
                }
            }

            m_tiltCounter += 100;
            m_tiltAccumulating = true;
        }

        // The move reads heading after the tilt update above, so it uses the tilt as it stands
        // now.
        IVector2 v2 = position;
        v2.ApplyDirection(heading);
        position = v2;
    }

    /// <summary>
    /// Gets the next grid area this builder will advance into (if eligible.)
    /// </summary>
    public IRect GetAdvanceArea()
    {
        // Position (10,10), heading North, size 2: if ApplyDirection moves one cell north, the
        // corner is (10,11) and the area covers x 10 to 11, y 11 to 12.
        IRect squareArea = new IRect();
        IVector2 v2 = position;
        v2.ApplyDirection(heading);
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
        // Works on the field, not the tilted getter, so a tilt in effect is not folded into the
        // stored heading.
        switch(m_heading)
        {
            case GridDirection.Northwest:
            {
                m_heading = GridDirection.West;
                break;
            }        
            case GridDirection.North:
            {
                m_heading = GridDirection.Northwest;
                break;
            }      
            case GridDirection.Northeast:
            {
                m_heading = GridDirection.North;
                break;
            }        
            case GridDirection.East:
            {
                m_heading = GridDirection.Northeast;
                break;
            }        
            case GridDirection.Southwest:
            {
                m_heading = GridDirection.South;
                break;
            }        
            case GridDirection.South:
            {
                m_heading = GridDirection.Southeast;
                break;
            }        
            case GridDirection.Southeast:
            {
                m_heading = GridDirection.East;
                break;
            }        
            case GridDirection.West:
            {
                m_heading = GridDirection.Southwest;
                break;
            }
        }
    }

    /// <summary>
    /// Turns the current heading right.
    /// </summary>
    public void TurnRight()
    {
        // Exact inverse of TurnLeft for each direction, which the heading getter depends on to
        // undo its temporary turn.
        switch(m_heading)
        {
            case GridDirection.Northwest:
            {
                m_heading = GridDirection.North;
                break;
            }        
            case GridDirection.North:
            {
                m_heading = GridDirection.Northeast;
                break;
            }     
            case GridDirection.Northeast:
            {
                m_heading = GridDirection.East;
                break;
            }        
            case GridDirection.East:
            {
                m_heading = GridDirection.Southeast;
                break;
            }        
            case GridDirection.Southwest:
            {
                m_heading = GridDirection.West;
                break;
            }        
            case GridDirection.South:
            {
                m_heading = GridDirection.Southwest;
                break;
            }        
            case GridDirection.Southeast:
            {
                m_heading = GridDirection.South;
                break;
            }        
            case GridDirection.West:
            {
                m_heading = GridDirection.Northwest;
                break;
            }
        }
    }
}
