using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base map generator. Call Setup once per level, then call Process until complete is true. The
/// blueprint is row-major, with index x + y * width; 0 means closed and 1 means open.
/// </summary>
public class Architect : MonoBehaviour 
{
	protected bool 	  m_completed 		= false;
	protected IVector2 m_blueprintSize 	= new IVector2(0, 0);
	protected int[] 	  m_blueprint 		= new int[0];

	public IVector2 blueprintSize
	{
		get{ return m_blueprintSize; }
	}
	
	public int[] blueprint
	{
		get{ return m_blueprint; }
	}

	public bool complete
	{
		get { return m_completed; }
	}

	public enum RoomShape
	{
		Square,
		Circular,
		Count
	};

	/// <summary>
	/// Setup this arm of the map generation.
	/// </summary>
	/// <param name="levelSize">Size of the level that is to be generated.</param>
	public void Setup(IVector2 levelSize)
	{
		// Store the blueprint size, minus the two column/rows on the edge of the map.
		// this is to ensure it's safe to generate a room in the edge cells
		m_completed = false;
		// A 40x30 level gives a 38x28 blueprint. A level 2 or fewer cells wide or tall gives a
		// zero or negative size, so the blueprint cannot be allocated.
		m_blueprintSize = new IVector2(levelSize.x - 2, levelSize.y - 2);
		m_blueprint = new int[m_blueprintSize.x * m_blueprintSize.y];
		
		for(int y=0; y<m_blueprintSize.y; ++y)
		{
			for(int x=0; x<m_blueprintSize.x; ++x)
			{
				m_blueprint[x + y * m_blueprintSize.x] = 0;
			}
		}

		// Subclasses run their setup after the blueprint is allocated and zeroed, so they can read
		// blueprintSize and write cells.
		_Setup();
	}
	
	protected virtual void _Setup() 
	{
	}

	/// <summary>
	/// Does nothing once complete. OnComplete runs only on the call that sets m_completed, so the
	/// diagonal pass happens once.
	/// </summary>
	public void Process()
	{
		if(m_completed == true)
		{
			return;
		}

		_Process();

		if(m_completed == true)
		{
			OnComplete();
		}
	}
	
	/// <summary>
	/// Default layout: every cell open, finished in a single call.
	/// </summary>
	protected virtual void _Process() 
	{
		// By default take all cells and make them open rooms
		for(int y=0; y<m_blueprintSize.y; ++y)
		{
			for(int x=0; x<m_blueprintSize.x; ++x)
			{
				m_blueprint[x + y * m_blueprintSize.x] = 1;
			}
		}
		
		m_completed = true;
	}

	/// <summary>
	/// Bounds are inclusive on all four sides. The whole rectangle must lie inside the blueprint,
	/// otherwise the result is false.
	/// </summary>
	protected bool CheckBlueprintArea(IRect rectangle)
	{
		// Ensure the area does not leak outside of the blueprint's area
		// if 2x2 go from bottom left x0,y0 to top right x1,y1
		if(	rectangle.leftX < 0 			||
			rectangle.rightX >= m_blueprintSize.x ||
			rectangle.bottomY < 0 			||
			rectangle.topY >= m_blueprintSize.y )
		{
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Returns how many cells changed value. RoomShape.Count and any unknown shape fill nothing and
	/// return 0.
	/// </summary>
	protected int FillBlueprintArea(IRect area, int newValue, RoomShape shape)
	{
		switch(shape)
		{
		case RoomShape.Square:
			return FillSquareArea(area, newValue);
		case RoomShape.Circular:
			return FillCircularArea(area, newValue);
		}

		return 0;
	}

	/// <summary>
	/// Cells outside the blueprint are skipped rather than rejected. Only cells that actually
	/// change are counted, so refilling open ground adds 0 to open-cell totals.
	/// </summary>
	protected int FillSquareArea(IRect area, int newValue)
	{
		int hitCounter = 0;
		for(int y=area.bottomY; y<=area.topY; ++y)
		{	
			if(y < 0 || y >= m_blueprintSize.y)
			{
				continue;
			}
			
			for(int x=area.leftX; x<=area.rightX; ++x)
			{
				if(x < 0 || x >= m_blueprintSize.x)
				{
					continue;
				}

				if(m_blueprint[x + y * m_blueprintSize.x] != newValue)
				{
					hitCounter ++;
				}

				m_blueprint[x + y * m_blueprintSize.x] = newValue;
			}
		}

		return hitCounter;
	}

	protected int FillCircularArea(IRect area, int newValue)
	{
		List<IVector2> guidePoints = new List<IVector2>(4);
		List<int> 	 xGuidePoints = new List<int>(2);
		List<int> 	 yGuidePoints = new List<int>(2);

		// The centre is found on doubled coordinates to stay in integers. For leftX 2 and rightX 5
		// the sum is 7, so the guide columns are 3 and 4. For 2 and 6 the sum is 8, so the single
		// guide column is 4.
		int xAxis = area.leftX + area.rightX;
		if(xAxis % 2 == 0)
		{
			// Whole number, add it
			xGuidePoints.Add(xAxis / 2);
		}
		else
		{
			// Fraction
			xGuidePoints.Add(xAxis / 2);
			xGuidePoints.Add((xAxis / 2) + 1);
		}

		int yAxis = area.bottomY + area.topY;
		if(yAxis % 2 == 0)
		{
			// Whole number, add it
			yGuidePoints.Add(yAxis / 2);
		}
		else
		{
			// Fraction
			yGuidePoints.Add(yAxis / 2);
			yGuidePoints.Add((yAxis / 2) + 1);
		}

		foreach(int guideY in yGuidePoints)
		{
			foreach (int guideX in xGuidePoints)
			{
				guidePoints.Add( new IVector2(guideX, guideY) );
			}
		}

		int rectWidth 	= area.rightX - area.leftX;
		int rectHeight 	= area.topY - area.bottomY;
		// The span is the inclusive extent minus one. For a 6-wide (span 5) by 4-tall (span 3)
		// area, the radius is 5/2-1 = 1. A span of 1 or less gives a radius of -1 or less, so no
		// cell is filled.
		int radius		= (Mathf.Max(rectWidth, rectHeight) / 2) - 1;
		int hitCounter	= 0;

		for(int y=area.bottomY; y<=area.topY; ++y)
		{	
			if(y < 0 || y >= m_blueprintSize.y)
			{
				continue;
			}
			
			for(int x=area.leftX; x<=area.rightX; ++x)
			{
				if(x < 0 || x >= m_blueprintSize.x)
				{
					continue;
				}

				// check each guide point to see if we're in the circular hull
				bool inCircle = false;
				// A cell is inside the room if it is within the radius of any of the 1, 2 or 4
				// guide points. This keeps even-sized rooms symmetric.
				foreach(IVector2 point in guidePoints)
				{
					int howFar = GridUtility.GetSightDistanceTo(new IVector2(x, y), point);
					if(howFar <= radius)
					{
						inCircle = true;
						break;
					}
				}

				if(inCircle == false)
				{
					continue;
				}

				if(m_blueprint[x + y * m_blueprintSize.x] != newValue)
				{
					hitCounter ++;
				}
				
				m_blueprint[x + y * m_blueprintSize.x] = newValue;
			}
		}

		return hitCounter;
	}

	/// <summary>
	/// Scans every 2x2 window whose bottom-left corner is at (x, y). Opened cells feed into the
	/// windows checked after them.
	/// </summary>
	protected void OnComplete()
	{
		// Wherever two open cells of a 2x2 block only touch diagonally,
		// open the whole block so no diagonal-only connections remain.
		bool reset = false;
		for(int y=0; y<m_blueprintSize.y-1; ++y)
		{
			for(int x=0; x<m_blueprintSize.x-1; ++x)
			{
				if(m_blueprint[x + y * m_blueprintSize.x] == 0 			&&
				   m_blueprint[(x+1) + y * m_blueprintSize.x] == 1		&&
				   m_blueprint[x +(y+1) * m_blueprintSize.x] == 1		&&
				   m_blueprint[(x+1)+(y+1) * m_blueprintSize.x] == 0 )
				{
					m_blueprint[x + y * m_blueprintSize.x] = 1;
					m_blueprint[(x+1) + y * m_blueprintSize.x] = 1;
					m_blueprint[x +(y+1) * m_blueprintSize.x] = 1;
					m_blueprint[(x+1)+(y+1) * m_blueprintSize.x] = 1;
					reset = true;
				}

				// This test runs after the first one may already have opened the block. The opened
				// block then matches neither pattern.
				if(m_blueprint[x + y * m_blueprintSize.x] == 1 			&&
				   m_blueprint[(x+1) + y * m_blueprintSize.x] == 0		&&
				   m_blueprint[x +(y+1) * m_blueprintSize.x] == 0		&&
				   m_blueprint[(x+1)+(y+1) * m_blueprintSize.x] == 1 )
				{
					m_blueprint[x + y * m_blueprintSize.x] = 1;
					m_blueprint[(x+1) + y * m_blueprintSize.x] = 1;
					m_blueprint[x +(y+1) * m_blueprintSize.x] = 1;
					m_blueprint[(x+1)+(y+1) * m_blueprintSize.x] = 1;
					reset = true;
				}

				if(reset == true)
				{
					reset = false;
				}
			}
		}
	}
}
