using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Grows a forest layout. Several builders wander and carve square blocks and round rooms until the
/// target share of cells is open, then noise is scattered over the open area.
/// </summary>
[AddComponentMenu("Dungeon/Architects/Forest Architect")]
public class ForestArchitect : Architect 
{
#region Inspector Vars
	[SerializeField]
	protected int m_cloneChance             = 10;
	
	[SerializeField]
	protected int m_roomChance            = 20; // The likelihood of spawning a room each step (/1000)
	
	[SerializeField]
	protected int m_turnChance              = 125;
	
	[SerializeField]
	protected int m_blockSize             = 2;
	
	[SerializeField]
	protected int m_targetOpenPercentage    = 25;   // How much percentage of the map must be open to stop
	
	[SerializeField]
	protected int m_roomMinSize           = 4;
	
	[SerializeField]
	protected int m_roomMaxSize           = 6;
#endregion

	protected const int k_roomAttempts  = 50; // How many attempts to make a room before failing
	protected int m_openCells             = 0;  // How many cells are open
	protected int m_totalCells            = 0;  // How many cells there are in total
	protected List<ForestBuilder> m_forestBuilders   = new List<ForestBuilder>(10);

	protected override void _Setup ()
	{
		m_openCells         = 0;
		m_totalCells        = m_blueprintSize.x * m_blueprintSize.y;
		m_forestBuilders    = new List<ForestBuilder>(10);

		ForestBuilder fb = new ForestBuilder();
		// The start is picked in the middle half of each axis, then the builder heads toward the
		// centre.
		fb.position = new IVector2(Random.Range(m_blueprintSize.x / 4, m_blueprintSize.x * 3 / 4), Random.Range(m_blueprintSize.y / 4, m_blueprintSize.y * 3 / 4));
		fb.size = m_blockSize;
		fb.heading = GridUtility.GetCardinalDirectionTo(fb.position, new IVector2(m_blueprintSize.x / 2, m_blueprintSize.y / 2));
		if(fb.heading == GridDirection.None)
		{
			fb.heading = GridUtility.RandomCardinalDirection();
		}

		int i = 0;
		// Each failed room attempt halves the distance to the centre. If all attempts fail, i ends
		// at 11, which is caught below.
		for (; i <= 10; ++i) 
		{
			bool created = CreateRoomUsing(fb);
			if(created == true)
			{
				break;
			}
			else
			{
				// Creation failed, move closer to the center
				IVector2 moved = fb.position;
				moved.x = (moved.x + m_blueprintSize.x / 2) / 2;
				moved.y = (moved.y + m_blueprintSize.y / 2) / 2;
				fb.position = moved;
			}	
		}

		if(i >= 10)
		{
			// Fall back to a fully open blueprint
			base._Process();
			return;
		}
		
		m_forestBuilders.Add(fb);
	}

	/// <summary>
	/// Runs to completion in a single call. The loop exits only once the open share reaches the
	/// target, so a target above what builders can reach never ends.
	/// </summary>
	protected override void _Process ()
	{
		// Create each room until the map is as explored as it needs to be
		int exploredScore = m_openCells * 100 / m_totalCells;
		
		
		ForestBuilder 	newBuilder 	= null;
		
		while(exploredScore < m_targetOpenPercentage)
		{
			// Process each forest builder
			foreach(ForestBuilder builder in m_forestBuilders)
			{
				// Attempt to progress
				IRect area = builder.GetAdvanceArea();
				if(CheckBlueprintArea(area) == true)
				{
					// Forward progress is clear
					builder.Advance();
					m_openCells += FillBlueprintArea(area, 1, RoomShape.Square);
				}
				else
				{
					// Forward progress is blocked
                    if(Random.Range(1, 101) <= k_roomAttempts)
                    {
                        builder.TurnLeft();
                        if(Random.Range(1, 101) <= k_roomAttempts)
                        {
                            builder.TurnLeft();
                        }
                    }
                    else
                    {
                        builder.TurnRight();
                        if(Random.Range(1, 101) <= k_roomAttempts)
                        {
                            builder.TurnRight();
                        }
                    }
				}
				
				// The roll is 1 to 1000, so m_roomChance 20 gives a 2% chance per builder per
				// step.
				if(Random.Range(1, 1001) <= m_roomChance)
				{
					// Attempt to create a room at the current position
					CreateRoomUsing( builder );
				}
				
                // Should the builder turn?
				if(Random.Range(1, 1001) <= m_turnChance)
				{
                    if(Random.Range(1, 101) <= k_roomAttempts)
                    {
                        builder.TurnLeft();
                        if(Random.Range(1, 101) <= k_roomAttempts)
                        {
                            builder.TurnLeft();
                        }
                    }
                    else
                    {
                        builder.TurnRight();
                        if(Random.Range(1, 101) <= k_roomAttempts)
                        {
                            builder.TurnRight();
                        }
                    }
				}
				// Should the builder clone itself?
				if(Random.Range(1, 1001) <= m_cloneChance && m_forestBuilders.Count <= 5)
				{
					// Only the last builder to pass the clone roll in this pass is cloned. At most
					// one builder is added per pass, up to 6 builders in total.
					newBuilder = builder;
				}
			}

			// Clone the builder if decided
			if(newBuilder != null)
			{
				ForestBuilder nb = new ForestBuilder();
				nb.position = newBuilder.position;
				nb.heading = newBuilder.heading;
				nb.size = newBuilder.size;

				if(Random.Range(0, 2) <= 0)
				{
					// The clone starts turned 90 degrees away from its parent.
					nb.TurnLeft();
                    nb.TurnLeft();
				}
				else
				{
					nb.TurnRight();
                    nb.TurnRight();
				}
					
				m_forestBuilders.Add(nb);
				newBuilder = null; // accidental infinite clone protection.
			}

			// Is the level pretty full?
			exploredScore = m_openCells * 100 / m_totalCells;
			if(exploredScore >= m_targetOpenPercentage)
			{
				// Create rooms out of any forest builders still existing.
				foreach(ForestBuilder builder in m_forestBuilders)
				{
					CreateRoomUsing( builder );
				}

				ApplyNoise();

				m_completed = true;
			}
		}
	}

	protected void ApplyNoise()
	{
		LinkedList<IVector2> noisePoints = new LinkedList<IVector2>();
		// The border row and column are skipped, so the x and y plus or minus 1 neighbour writes
		// below stay in bounds.
		for(int y=1; y<m_blueprintSize.y-1; ++y)
		{
			for(int x=1; x<m_blueprintSize.x-1; ++x)
			{
				if(	m_blueprint[x + y * m_blueprintSize.x] == 1 && 
					Random.Range(0, 101) <= 10)
				{
					noisePoints.AddLast(new IVector2(x, y));
				}
			}
		}

		foreach (IVector2 iv2 in noisePoints) 
		{
			// A roll of 0 to 100 with 66 or less (about 66%) punches a hole with an open plus
			// shape around it. Otherwise the hole is surrounded by all eight neighbours opened.
			int roll = Random.Range(0, 101);
			if(roll <= 66)
			{
				m_blueprint[iv2.x + iv2.y * m_blueprintSize.x] = 0;
				m_blueprint[(iv2.x + 1) + iv2.y * m_blueprintSize.x] = 1;
				m_blueprint[(iv2.x - 1) + iv2.y * m_blueprintSize.x] = 1;
				m_blueprint[iv2.x + (iv2.y + 1) * m_blueprintSize.x] = 1;
				m_blueprint[iv2.x + (iv2.y - 1) * m_blueprintSize.x] = 1;
			}
			else
			{
				m_blueprint[iv2.x + iv2.y * m_blueprintSize.x] = 0;
				m_blueprint[(iv2.x + 1) + iv2.y * m_blueprintSize.x] = 1;
				m_blueprint[(iv2.x - 1) + iv2.y * m_blueprintSize.x] = 1;
				m_blueprint[iv2.x + (iv2.y + 1) * m_blueprintSize.x] = 1;
				m_blueprint[iv2.x + (iv2.y - 1) * m_blueprintSize.x] = 1;
				m_blueprint[(iv2.x + 1) + (iv2.y + 1) * m_blueprintSize.x] = 1;
				m_blueprint[(iv2.x - 1) + (iv2.y - 1) * m_blueprintSize.x] = 1;
				m_blueprint[(iv2.x + 1) + (iv2.y - 1) * m_blueprintSize.x] = 1;
				m_blueprint[(iv2.x - 1) + (iv2.y + 1) * m_blueprintSize.x] = 1;
			}
		}
	}

	/// <summary>
	/// Tries up to 51 random room sizes around the builder and fills the first that fits as a
	/// circle. Returns false if none fit, with nothing changed.
	/// </summary>
	protected bool CreateRoomUsing(ForestBuilder builder)
	{
		for (int i = 0; i <= k_roomAttempts; ++i) 
		{
			// Try for a  random area size that's divisible by blocksize
			int width = Random.Range(m_roomMinSize, m_roomMaxSize+1);
			int height = Random.Range(m_roomMinSize, m_roomMaxSize+1);
			
			// The size is counted in blocks, rounding up. With block 2, a rolled 5 becomes 3
			// blocks, or 6 cells.
			width  = (width + (m_blockSize - 1)) / m_blockSize;
			height = (height + (m_blockSize - 1))/ m_blockSize;
			
			// Build random weights to spread the room out from the block
			int heightWeight = Random.Range(25, 76);
			int widthWeight = Random.Range(25, 76);
			
			// Calculate the amount of space inside the block for the expansion to take place
			int leftOver2 = width * (100 - widthWeight) / 100 * m_blockSize;
			int leftOver1 = width * m_blockSize - leftOver2;
			
			int leftOver4 = height * (100 - heightWeight) / 100 * m_blockSize;
			int leftOver3 = height * m_blockSize - leftOver4;
			
			IRect square = new IRect();
			square.leftX = builder.position.x - leftOver2;
			square.bottomY = builder.position.y - leftOver4;
			square.rightX = builder.position.x + leftOver1;
			square.topY = builder.position.y + leftOver3;
			square.topY -= 1;
			square.rightX -= 1;
			
			// Failed to fit room into blueprint?
			if(!CheckBlueprintArea(square))
			{
				continue;
			}
			
			// Did fit the room into the blueprint!
			m_openCells += FillBlueprintArea(square, 1, RoomShape.Circular);
			
			return true;
		}
		
		return false;
	}
}
