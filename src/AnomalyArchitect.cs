/*
 * Lays out a dungeon blueprint as a grid of hallways with optional rooms at their crossings.
 * _Process fills a border frame of hallway-wide strips, then evenly spaced interior strips, then
 * rolls for a room centred on every crossing, frame lines included. Every area goes through the
 * inherited FillBlueprintArea with value 1 and a square shape, and the inherited completion flag
 * is set last.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[AddComponentMenu("Dungeon/Architects/Anomaly Architect")]
public class AnomalyArchitect : Architect {
[SerializeField]
	protected int m_hallwayWidth = 2;
	
	[SerializeField]
	protected int m_horizontialLines = 4;
		[SerializeField]
	protected int m_verticalLines = 4;
		[SerializeField]
	protected int m_roomChance = 20;
	
			[SerializeField]
	protected int m_roomLengthMinMultiple = 3;
			[SerializeField]
	protected int m_roomLengthMaxMultiple = 5;
		[SerializeField]
	protected int m_roomHeightMinMultiple = 3;
		[SerializeField]
	protected int m_roomHeightMaxMultiple = 5;	
	
	protected override void _Process() {
		// Corners are inclusive, so the -1 on the upper values makes each border strip exactly
		// m_hallwayWidth cells thick; this one is the top edge.
		IRect outerRoomHorizontal = new IRect( 0, m_blueprintSize.y - m_hallwayWidth, m_blueprintSize.x - 1, m_blueprintSize.y - 1 );
		IRect outerRoomLeftVertical = new IRect( 0, 0, m_hallwayWidth - 1, m_blueprintSize.y - 1 );
		IRect outerRoomRightVertical = new IRect( m_blueprintSize.x - m_hallwayWidth, 0, m_blueprintSize.x - 1, m_blueprintSize.y - 1 );
		IRect outerRoomBottomHorizontal = new IRect( 0, 0, m_blueprintSize.x - 1, m_hallwayWidth - 1 );
		
		FillBlueprintArea( outerRoomHorizontal, 1, Architect.RoomShape.Square );
		FillBlueprintArea( outerRoomLeftVertical, 1, Architect.RoomShape.Square );
		FillBlueprintArea( outerRoomRightVertical, 1, Architect.RoomShape.Square );
		FillBlueprintArea( outerRoomBottomHorizontal, 1, Architect.RoomShape.Square );

		List< int > horizontalLine = new List< int >( m_horizontialLines );
		List< int > verticalLine = new List< int >( m_verticalLines );
		
		int height = m_blueprintSize.y - m_hallwayWidth;
		int width = m_blueprintSize.x - m_hallwayWidth;
		
		float heightOffset = 0;
		
		for ( int i = 0; i < m_horizontialLines; i++ ) {
			// The division is done on ints before adding to the float, so each step is truncated:
			// blueprint height 50 and hallway width 2 give height 48, step 48/5 = 9, and lines at
			// rows 9, 18, 27 and 36.
			heightOffset += height / ( m_horizontialLines + 1 );
			horizontalLine.Add( ( int ) heightOffset );
		}
		
		float widthOffset = 0;
		
		for ( int i = 0; i < m_verticalLines; i++ ) {
			widthOffset += width / ( m_verticalLines + 1 );
			verticalLine.Add( ( int ) widthOffset );
		}
		
		foreach ( int i in horizontalLine ) {
			IRect innerHorizontal = new IRect( 0, i, m_blueprintSize.x - 1, i + ( m_hallwayWidth - 1 ) );
			FillBlueprintArea( innerHorizontal, 1, Architect.RoomShape.Square );
		}
		
		foreach ( int i in verticalLine ) {
			IRect innerVertical = new IRect( i, 0, i + ( m_hallwayWidth - 1 ), m_blueprintSize.y - 1 );
			FillBlueprintArea( innerVertical, 1, Architect.RoomShape.Square );
		}
		
		// The frame positions are appended only after the strip loops, so those loops draw only
		// interior lines while the room pass also visits frame crossings.
		horizontalLine.Add( 0 );
		horizontalLine.Add( m_blueprintSize.y - m_hallwayWidth );
		
		verticalLine.Add( 0 );
		verticalLine.Add( m_blueprintSize.x - m_hallwayWidth );
		
		foreach ( int h in horizontalLine ) {
			foreach ( int v in verticalLine ) {
				// Int Range excludes its upper bound, so the roll is 1 to 100 and passes only
				// below m_roomChance; with 20 that is 19 of 100 outcomes.
				if ( UnityEngine.Random.Range( 1, 101 ) < m_roomChance ) {
					// The +1 makes the maximum multiple reachable; room sizes are always whole
					// multiples of the hallway width.
					int width2 = UnityEngine.Random.Range( m_roomLengthMinMultiple, m_roomLengthMaxMultiple + 1 ) * m_hallwayWidth;
					int height2 = UnityEngine.Random.Range( m_roomHeightMinMultiple, m_roomHeightMaxMultiple + 1 ) * m_hallwayWidth;

					// Centres the room on the hallway strip: hallway width 2 and multiple 3 give
					// height2 6, so heightMin is h - 2 and the room spans h-2 to h+3 around rows h
					// and h+1.
					int heightMin = h - ( height2 / 2 - 1 );
					int widthMin = v - ( width2 / 2 - 1 );
					
					IRect innerRoom = new IRect( widthMin, heightMin, widthMin + ( width2 - 1 ), heightMin + ( height2 - 1 ) );
					FillBlueprintArea( innerRoom, 1, Architect.RoomShape.Square );
				}
			}
		}
		
		m_completed = true;
	}
}
