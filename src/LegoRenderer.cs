using UnityEngine;

/// <summary>
/// A Renderer for legos that fits in the Lego Renderer Grid.
/// </summary>
[AddComponentMenu("Lego/Lego Renderer")]
public class LegoRenderer : MonoBehaviour
{
	/// <summary>
	/// The last visibility level requested to be rendered.
	/// </summary>
	protected VisibilityLevel m_lastVisibilityLevel;

	/// <summary>
	/// The last lego rendered (-1 if awaiting an update).
	/// </summary>
	protected int m_lastRendered = -1;

	/// <summary>
	/// The position of this cell in the grid.
	/// </summary>
	protected IVector2 m_position = new IVector2();

	/// <summary>
	/// A quick reference for the tinted sprite component.
	/// </summary>
	protected TintedSprite m_tintedSprite;

	/// <summary>
	/// The position of this cell in the grid on a scale of [(0,0), (size.x, size.y)] -1 indicates Unspecified.
	/// </summary>
	public IVector2 position
	{
		get
		{
			return m_position;
		}

		set
		{
			m_position = value;

			// A z of 20 places the tiles behind objects closer to the camera.
			Vector3 worldPosition = new Vector3((float)m_position.x, (float)m_position.y, 20f);
			transform.position = worldPosition;
		}
	}
	
	/// <summary>
	/// This pulls the tinted sprite component automatically.
	/// </summary>
	public void Awake()
	{
		m_tintedSprite = GetComponent<TintedSprite>();
	}

	/// <summary>
	/// Hides this lego and makes it available for more efficient re-rending.
	/// </summary>
	public void Hide()
	{
		GetComponent<Renderer>().enabled = false;

		m_lastVisibilityLevel = VisibilityLevel.OutOfSight;
	}

	public void ReRenderLego()
	{
		// Refreshes the sprite from the library copy every frame, so animated library copies show
		// their current atlas tile.
		if (m_lastRendered != -1)
		{
			GameObject spriteReference = LegoLibrary.GetObjectReference(m_lastRendered);
			GetComponent<Renderer>().sharedMaterial = spriteReference.GetComponent<Renderer>().sharedMaterial;
			
			TintedSprite spriteTileReference = spriteReference.GetComponent<TintedSprite>();
			m_tintedSprite.SetAtlasTileAndRecompute(new IVector2(spriteTileReference.x, spriteTileReference.y));
			m_tintedSprite.tint = spriteTileReference.tint;
		}
	}

	/// <summary>
	/// Renders a new instance of a Lego with a specified visibility level.
	/// </summary>
	/// <param name="index">The Lego library index for the Lego to render.</param>
	/// <param name="visibilityLevel">The visibility level to reference when rendering this cell.</param>
	public void RenderLego(int index, VisibilityLevel visibilityLevel)
	{
		// If we're being instructed to render what we already have, don't be silly!
		if (index == m_lastRendered && visibilityLevel == m_lastVisibilityLevel)
		{
			return;
		}

		// Sloppy Optimizations: Minimize the number of reference trails to keep a clean list and to avoid constant Null Ref checks.
		if (index != m_lastRendered)
		{
			// GetObjectReference can return null, for example for index 0. In that case the next
			// line throws.
			GameObject spriteReference = LegoLibrary.GetObjectReference(index);
			GetComponent<Renderer>().sharedMaterial = spriteReference.GetComponent<Renderer>().sharedMaterial;
			
			TintedSprite spriteTileReference = spriteReference.GetComponent<TintedSprite>();
			m_tintedSprite.SetAtlasTileAndRecompute(new IVector2(spriteTileReference.x, spriteTileReference.y));
			m_tintedSprite.tint = spriteTileReference.tint;
		}
		

		// Change settings based on whether or not we're updating the renderer, or dim lego here and there, otherwise show everything.
		if (index != m_lastRendered || visibilityLevel != m_lastVisibilityLevel)
		{
			switch (visibilityLevel)
			{
			case VisibilityLevel.OutOfSight:
				GetComponent<Renderer>().enabled = false;
				break;
			case VisibilityLevel.Remembered:
				GetComponent<Renderer>().enabled = true;
				// Remembered cells are shown at 0.1875 of their stored tint.
				m_tintedSprite.ApplyStoredTintWithModifier(0.1875f);
				break;
			case VisibilityLevel.InSight:
				GetComponent<Renderer>().enabled = true;
				m_tintedSprite.ResetToStoredTint();
				break;
			default:
				break;
			}
		}

		// Recorded even when the cell ends up hidden, so a repeat call with the same values is
		// skipped.
		m_lastRendered = index;
		m_lastVisibilityLevel = visibilityLevel;
	}
}
