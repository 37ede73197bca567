using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A grid of LegoRenderers used to display the level.
/// </summary>
[AddComponentMenu("Lego/Lego Renderer Grid")]
public class LegoRendererGrid : MonoBehaviour
{
	/// <summary>
	/// The prefab used for a single lego.
	/// </summary>
	[SerializeField]
	protected GameObject m_gridCell;

	/// <summary>
	/// The width of the grid (create it in the inspector).
	/// </summary>
	[SerializeField]
	protected int m_width = 26;

	/// <summary>
	/// The height of the grid (create it in the inspector).
	/// </summary>
	[SerializeField]
	protected int m_height = 26;

	/// <summary>
	/// A mouse receiver to forward events to the player controller.
	/// </summary>
	[SerializeField]
	protected MouseReceiver m_mouseReceiver;

	/// <summary>
	/// The container holding the grid positions.
	/// </summary>
	protected List<LegoRenderer> m_grid;

	/// <summary>
	/// The last cell the grid has rendered, to dodge working on the grid when the player doesn't move.
	/// </summary>
	protected IVector2 m_lastRenderPosition = new IVector2(-1, -1);

	/// <summary>
	/// Prevents MouseClick from reading before MouseDown, or multiple clicks without releasing the mouse.
	/// </summary>
	protected IVector2 m_lastMouseDown = new IVector2(-1, -1);

	/// <summary>
	/// Whether or not the receiver was registered to the Mouse Receivers list.
	/// </summary>
	protected bool m_initialized;

	/// <summary>
	/// The size of the scene with x representing width, y representing height.
	/// </summary>
	protected IVector2 m_size = new IVector2(26, 26);

	/// <summary>
	/// The grid positions of animated legos that are in sight.
	/// </summary>
	protected List<IVector2> m_animatedPositions = new List<IVector2>();

	/// <summary>
	/// Gets the size.
	/// </summary>
	/// <value>The size.</value>
	public IVector2 size 
	{ 
		get 
		{ 
			return m_size; 
		} 
	}

	/// <summary>
	/// Preallocates the grid, and instances the individual cells.
	/// </summary>
	public void Awake()
	{
		m_size.x = m_width;
		m_size.y = m_height;

		m_grid = new List<LegoRenderer>(m_size.x * m_size.y);

		// Create the grid...
		for (int y = 0; y < m_size.y; y++)
		{
			for (int x = 0; x < m_size.x; x++)
			{
				LegoRenderer gridCell = GameObject.Instantiate<GameObject>(m_gridCell).GetComponent<LegoRenderer>();
				// Cells are centred on the origin. With the default 26 cells, x runs from -13 to
				// 12.
				gridCell.position = new IVector2(x - m_size.x / 2, y - m_size.y / 2);
				gridCell.transform.parent = transform;
				m_grid.Add(gridCell);
			}
		}
	}

	/// <summary>
	/// Clears all the cells of data.
	/// </summary>
	public void Clear()
	{
		foreach (LegoRenderer gridCell in m_grid)
		{
			gridCell.Hide();
		}
	}

	/// <summary>
	/// Invalidates the last render position to force a new update when RenderLevel is called.
	/// </summary>
	public void ClearLastRenderPosition()
	{
		m_lastRenderPosition.x = -1;
		m_lastRenderPosition.y = -1;
	}

	/// <summary>
	/// Hides the lego at the given cell position.
	/// </summary>
	/// <param name="position">Position.</param>
	public void HideAt(IVector2 position)
	{
		// The grid is stored row-major, so the index is x + y * width. The position must be inside
		// the grid.
		m_grid[position.x + position.y * m_size.x].Hide();
	}

	/// <summary>
	/// Registers relevant callbacks for mouse input.
	/// </summary>
	public void Initialize()
	{
		m_mouseReceiver.RegisterOnMouseDown(OnMouseDepress);
		m_mouseReceiver.RegisterOnMouseClick(OnMouseClick);
		m_mouseReceiver.RegisterOnMouseOver(OnMouseOver);
		m_mouseReceiver.RegisterOnMouseLeave(OnMouseLeave);

		m_mouseReceiver.Enable();
		m_initialized = true;
	}

	/// <summary>
	/// Forwards the middle man for mouse over, validating input first.
	/// </summary>
	/// <param name="receiver"></param>
	public void OnMouseOver(MouseReceiver receiver)
	{
		// If we have a level, and it's ready and we're not clicking the mouse...
		if (Demon.activeLevel != null && Demon.activeLevel.IsReady() && m_lastMouseDown.x == -1 && m_lastMouseDown.y == -1)
		{
			Demon.player.playerController.ProcessMapMouseOver();
		}
	}

	/// <summary>
	/// Forwards the middle man for mouse depress, validating input first.
	/// </summary>
	/// <param name="receiver"></param>
	/// <param name="clickEvent"></param>
	public void OnMouseDepress(MouseReceiver receiver, Event clickEvent)
	{
		// If we have a level, and it's ready, record the mouse was down at the given position, so we know if it's still down when we click.
		if (Demon.activeLevel != null && Demon.activeLevel.IsReady())
		{
			m_lastMouseDown = InputManager.Get2DMousePosition();
		}
	}

	/// <summary>
	/// Forwards the middle man for mouse clicks, validating input first.
	/// </summary>
	/// <param name="receiver">Receiver.</param>
	/// <param name="clickEvent">Click event.</param>
	public void OnMouseClick(MouseReceiver receiver, Event clickEvent)
	{
		// If we have a level, and it's ready and the mouse was pressed down on the same position, forward the event to the player controller.
		if (Demon.activeLevel != null && Demon.activeLevel.IsReady() && m_lastMouseDown.x == InputManager.Get2DMousePosition().x && m_lastMouseDown.y == InputManager.Get2DMousePosition().y)
		{
			Demon.player.playerController.ProcessMapClick(clickEvent);
		}

		// Clear the position to stop it from handling Click again improperly.
		m_lastMouseDown = new IVector2(-1, -1);
	}

	/// <summary>
	/// Resets the last mouse down position when leaving the grid.
	/// </summary>
	/// <param name="receiver">Receiver.</param>
	public void OnMouseLeave(MouseReceiver receiver)
	{
		// Releasing the button outside the grid can never produce a click.
		m_lastMouseDown = new IVector2(-1, -1);
	}

	/// <summary>
	/// Renders a lego at position with a specified visibility level.
	/// </summary>
	/// <param name="position">Position.</param>
	/// <param name="index">Index.</param>
	protected void RenderLegoAt(IVector2 position, int index, VisibilityLevel visibilityLevel)
	{
		m_grid[position.x + position.y * m_size.x].RenderLego(index, visibilityLevel);
	}

	/// <summary>
	/// Renders a portion of the level around the center position.
	/// </summary>
	/// <param name="level">Level.</param>
	/// <param name="centerPosition">Center position.</param>
	public void RenderLevel(Level level, IVector2 centerPosition)
	{
		if (m_initialized == false)
		{
			// Mouse callbacks are registered lazily on the first render, only once.
			Initialize();
		}

		// Don't re-render if the position was not updated.
		if (centerPosition.x == m_lastRenderPosition.x && centerPosition.y == m_lastRenderPosition.y)
		{
			return;
		}

		// Replaced rather than cleared, so Update never iterates a list that is being rebuilt.
		m_animatedPositions = new List<IVector2>();

		// Find the cell in the top left...
		int startX = centerPosition.x - Demon.legoRendererGrid.size.x / 2;
		int startY = centerPosition.y - Demon.legoRendererGrid.size.y / 2;

		// Set iterator variables outside of the loop to minimize allocations.
		IVector2 adjustedPosition = new IVector2(0, 0);
		IVector2 rendererPosition = new IVector2(0, 0);
		Cell cellToReference = null;

		// The main grid iteration. Note that it must be the full screen size, no matter how small the level is.
		for (int y = 0; y < m_size.y; y++)
		{
			for (int x = 0; x < m_size.x; x++)
			{
				adjustedPosition.x = startX + x;
				adjustedPosition.y = startY + y;
				rendererPosition.x = x;
				rendererPosition.y = y;

				// Missing cells, including those off the level edge, are hidden. Every renderer
				// cell is touched on each pass.
				cellToReference = level.GetCell(adjustedPosition);

				// If the cell does not exist, hide it and continue.
				if (cellToReference == null)
				{
					HideAt(rendererPosition);
					continue;
				}

				// Render the cell.
				RenderLegoAt(rendererPosition, cellToReference.legoIndex, cellToReference.visibilityLevel);

				// Record animatable cells if they're in sight.
				if (cellToReference.visibilityLevel == VisibilityLevel.InSight && LegoLibrary.GetObjectReference(cellToReference.legoIndex).GetComponent<AnimatedSprite>() != null)
				{
					m_animatedPositions.Add(rendererPosition);
				}
			}
		}

		// Stores the reference, so a later change to the caller's IVector2 struct copy does not
		// affect it.
		m_lastRenderPosition = centerPosition;
	}

	/// <summary>
	/// Updates all the animatable cells.
	/// </summary>
	public void Update()
	{
		foreach (IVector2 position in m_animatedPositions)
		{
			m_grid[position.x + position.y * m_size.x].ReRenderLego();
		}
	}
}
