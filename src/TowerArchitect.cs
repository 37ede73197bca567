using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Grows a tower layout. Block-stepping builders carve corridors and square rooms until the target
/// share of cells is open.
/// </summary>
[AddComponentMenu("Dungeon/Architects/Tower Architect")]
public class TowerArchitect : Architect 
{
	protected const int k_roomAttempts = 50;
	
#region Inspector

	[SerializeField]
	protected int m_cloneChance = 0;
	
	[SerializeField]
	protected int m_roomChance = 20;
	
	[SerializeField]
	protected int m_turnChance = 250;
	
	[SerializeField]
	protected int m_blockSize = 2;
	
	[SerializeField]
	protected int m_targetOpenPercentage = 25;
	
	[SerializeField]
	protected int m_roomMinSize = 4;
	
	[SerializeField]
	protected int m_roomMaxSize = 8;

#endregion

	protected int m_openCells = 0;
	protected int m_totalCells = 0;
	protected List<TowerBuilder> m_towerBuilders = new List<TowerBuilder>(10);

	protected override void _Setup ()
	{
		m_openCells = 0;
		m_totalCells = m_blueprintSize.x * m_blueprintSize.y;
		m_towerBuilders = new List<TowerBuilder>(10);
		
		TowerBuilder tb = new TowerBuilder();
		// Unlike the forest layout, the start can be anywhere in the blueprint. The loop below
		// pulls it toward the centre if no room fits.
		tb.position = new IVector2(Random.Range(0, m_blueprintSize.x), Random.Range(0, m_blueprintSize.y));
		tb.size = m_blockSize;
		tb.heading = GridUtility.GetCardinalDirectionTo(tb.position, new IVector2(m_blueprintSize.x / 2, m_blueprintSize.y / 2));
		if(tb.heading == GridDirection.None)
		{
			tb.heading = GridUtility.RandomCardinalDirection();
		}
		
		int i = 0;
		for (; i <= 10; ++i) 
        {
			bool created = CreateRoomUsing(tb);
			if(created == true)
			{
				break;
			}
			else
			{
				// Creation failed, move closer to the center
				IVector2 moved = tb.position;
				moved.x = (moved.x + m_blueprintSize.x / 2) / 2;
				moved.y = (moved.y + m_blueprintSize.y / 2) / 2;
				tb.position = moved;
			}	
		}
		
		// The loop runs up to 11 attempts, so i reaches 11 only when all of them fail.
		if(i >= 10)
		{
			// Fall back to a fully open blueprint
			base._Process();
			return;
		}
		
		m_towerBuilders.Add(tb);
	}

	/// <summary>
	/// Runs to completion in a single call, with the same endless-loop risk as the forest layout if
	/// the target cannot be reached.
	/// </summary>
	protected override void _Process()
	{
		// Create each room until the map is as explored as it needs to be
		int exploredScore = m_openCells * 100 / m_totalCells;
		
		
		TowerBuilder 	newBuilder 	= null;
		
		while(exploredScore < m_targetOpenPercentage)
		{
			// Process each tower builder
			foreach(TowerBuilder builder in m_towerBuilders)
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
					}
					else
					{
						builder.TurnRight();
					}
				}

				if(Random.Range(1, 1001) <= m_roomChance)
				{
					// Attempt to create a room at the current position
					CreateRoomUsing( builder );
				}
				
				if(Random.Range(1, 1001) <= m_turnChance)
				{
					if(Random.Range(1, 101) <= k_roomAttempts)
					{
						builder.TurnLeft();
					}
					else
					{
						builder.TurnRight();
					}
				}

				// m_cloneChance defaults to 0, so by default only the first builder carves.
				if(Random.Range(1, 1001) <= m_cloneChance && m_towerBuilders.Count <= 5)
				{
					newBuilder = builder;
				}
			}

			if(newBuilder != null)
			{
				TowerBuilder nb = new TowerBuilder();
				nb.position = newBuilder.position;
				nb.heading = newBuilder.heading;
				nb.size = newBuilder.size;
				if(Random.Range(0, 2) <= 0)
				{
					nb.TurnLeft();
				}
				else
				{
					nb.TurnRight();
				}

				m_towerBuilders.Add(nb);
				newBuilder = null;
			}

			exploredScore = m_openCells * 100 / m_totalCells;
		}

		
		if(exploredScore >= m_targetOpenPercentage)
		{
			// Create rooms out of any tower builders still existing.
			foreach(TowerBuilder builder in m_towerBuilders)
			{
				CreateRoomUsing( builder );
			}
			
			m_completed = true;
		}
	}	

	/// <summary>
	/// Same sizing maths as the forest layout, but the room is filled as a square. It makes up to
	/// 51 attempts.
	/// </summary>
	protected bool CreateRoomUsing(TowerBuilder builder)
	{
		for (int i = 0; i <= k_roomAttempts; ++i) 
		{
			// Try for a  random area size that's divisible by blocksize
			int width 	= Random.Range(m_roomMinSize, m_roomMaxSize+1);
			int height 	= Random.Range(m_roomMinSize, m_roomMaxSize+1);
			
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
			m_openCells += FillBlueprintArea(square, 1, RoomShape.Square);
			
			return true;
		}
		
		return false;
	}
}
