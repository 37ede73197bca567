/*
 * Turns a projectile's sprite toward its target by picking one of eight atlas tiles from the angle
 * of the shot. The base Projectile loads the flight plan first. The eight X/Y field pairs are tile
 * coordinates set in the Inspector.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Vfx/Directional Projectile")]
public class DirectionalProjectile : Projectile
{
	[SerializeField] protected int m_northX;
	[SerializeField] protected int m_northY;

	[SerializeField] protected int m_northeastX;
	[SerializeField] protected int m_northeastY;

	[SerializeField] protected int m_eastX;
	[SerializeField] protected int m_eastY;

	[SerializeField] protected int m_southeastX;
	[SerializeField] protected int m_southeastY;

	[SerializeField] protected int m_southX;
	[SerializeField] protected int m_southY;

	[SerializeField] protected int m_southwestX;
	[SerializeField] protected int m_southwestY;

	[SerializeField] protected int m_westX;
	[SerializeField] protected int m_westY;

	[SerializeField] protected int m_northwestX;
	[SerializeField] protected int m_northwestY;

	protected SimpleSprite m_simpleSprite;
	
	public override void LoadFlightPlan( LinkedList<IVector2> flightPlan, IVector2 sourcePosition, IVector2 aimPosition )
	{
		base.LoadFlightPlan( flightPlan, sourcePosition, aimPosition );

		// Without a SimpleSprite the method stops here, with the flight plan already loaded and no
		// tile changed.
		m_simpleSprite = GetComponent<SimpleSprite>();
		if( m_simpleSprite == null )
		{
			return;
		}

		// The third point lies on the shooter's row, offset to the right by the sight distance,
		// and serves as the horizontal reference for the angle.
		int lineAngle = GridUtility.AngleBetweenPoints( sourcePosition.x,
														sourcePosition.y,
														sourcePosition.x + GridUtility.GetSightDistanceTo( sourcePosition, aimPosition ),
														sourcePosition.y,
														aimPosition.x,
														aimPosition.y );

		// Sectors are 45 wide around 0, 45, 90, 135 and 180. Angles up to 22 pick east and angles
		// above 157 pick west, whichever row the aim point is on.
		if( lineAngle <= 22 )
		{
			m_simpleSprite.SetAtlasTile( new IVector2( m_eastX, m_eastY ) );
		}
		else if( lineAngle > 157 )
		{
			m_simpleSprite.SetAtlasTile( new IVector2( m_westX, m_westY ) );
		}
		else if( sourcePosition.y <= aimPosition.y )
		{
			if( lineAngle > 22 && lineAngle <= 67 )
			{
				m_simpleSprite.SetAtlasTile( new IVector2( m_northeastX, m_northeastY ) );
			}
			else if( lineAngle > 67 && lineAngle <= 112 )
			{
				m_simpleSprite.SetAtlasTile( new IVector2( m_northX, m_northY ) );
			}
			else if( lineAngle > 112 && lineAngle <= 157 )
			{
				m_simpleSprite.SetAtlasTile( new IVector2( m_northwestX, m_northwestY ) );
			}
		}
		else
		{
			if( lineAngle > 22 && lineAngle <= 67 )
			{
				m_simpleSprite.SetAtlasTile( new IVector2( m_southeastX, m_southeastY ) );
			}
			else if( lineAngle > 67 && lineAngle <= 112 )
			{
				m_simpleSprite.SetAtlasTile( new IVector2( m_southX, m_southY ) );
			}
			else if( lineAngle > 112 && lineAngle <= 157 )
			{
				m_simpleSprite.SetAtlasTile( new IVector2( m_southwestX, m_southwestY ) );
			}
		}
	}
}
