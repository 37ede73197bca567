/*
 * Slides an entity's transform toward a grid cell over time while the level already holds the
 * entity at that cell. LoadEntity must run first, since Show, ProcessFrame and OnDestroy all use
 * the entity it stores. Show updates the level and detaches the renderer grid. ProcessFrame moves
 * the transform each frame and destroys this object when the time runs out. OnDestroy then
 * reattaches the grid and resets the entity's world position.
 */
using UnityEngine;

[AddComponentMenu("Vfx/Entity Mover")]
public class EntityMover : Vfx
{
	protected Entity m_entity;

	protected IVector2 m_destination2d = new IVector2( 0, 0 );
	protected Vector3 m_destination3d = new Vector3( 0, 0, 0 );

	protected LegoRendererGrid m_legoRendererGrid;
	protected Transform m_legoRendererGridParent;

	[SerializeField] protected float m_velocity = 0.4f;

	protected float m_timeRemaining;

	public override bool Blocking()
	{
		return true;
	}

	public override void Hide()
	{
	}

	public void LoadEntity( Entity entity, IVector2 destination )
	{
		m_destination2d = destination;
		m_destination3d = new Vector3( destination.x, destination.y, drawHeight );

		m_entity = entity;

		// Travel time is distance over speed; a two-unit move at 0.4 takes 5 seconds.
		m_timeRemaining = Vector3.Distance( new Vector3( entity.position.x, entity.position.y, drawHeight ), m_destination3d ) / m_velocity;
	}

	public override void ProcessFrame()
	{
		m_entity.transform.position = Vector3.MoveTowards( m_entity.transform.position, m_destination3d, m_velocity * Time.deltaTime );

		m_timeRemaining -= Time.deltaTime;
		if( m_timeRemaining <= 0 )
		{
			DestroyImmediate( base.gameObject );
		}
	}

	public override void Show()
	{
		// The transform position is saved across the level move and restored, so the slide starts
		// from where the entity was drawn.
		var backupPosition = m_entity.transform.position;

		Demon.activeLevel.MoveEntity( m_entity, m_destination2d );

		m_entity.transform.position = backupPosition;
		m_entity.transform.position = new Vector3( m_entity.transform.position.x, m_entity.transform.position.y, drawHeight );

		// Flatten out only the rendering part so it doesn't screw up the draw order.
		m_legoRendererGrid = m_entity.GetComponentInChildren<LegoRendererGrid>();
		if( m_legoRendererGrid != null )
		{
			m_legoRendererGridParent = m_legoRendererGrid.transform.parent;
			m_legoRendererGrid.transform.parent = null;
		}
	}

	public void OnDestroy()
	{
		// The level move is repeated only when the entity's grid position differs from the
		// destination.
		if( m_entity.position.x != m_destination2d.x || m_entity.position.y != m_destination3d.y )
		{
			Demon.activeLevel.MoveEntity( m_entity, m_destination2d );
		}

		if( m_legoRendererGrid != null )
		{
			// The grid is set one unit lower in z than its parent before it is reattached.
			m_legoRendererGrid.transform.position = new Vector3( m_legoRendererGridParent.transform.position.x,
			                                                     m_legoRendererGridParent.transform.position.y,
			                                                     m_legoRendererGridParent.transform.position.z - 1.0f );
			m_legoRendererGrid.transform.parent = m_legoRendererGridParent;
			if( m_entity is Player )
			{
				m_legoRendererGrid.RenderLevel( Demon.activeLevel, m_destination2d );
				m_legoRendererGrid.ClearLastRenderPosition();
			}
		}

		// Since the EntityMover will be showing the lingering position, set the real one to the real position.
		m_entity.ResetWorldPosition();
	}
}
