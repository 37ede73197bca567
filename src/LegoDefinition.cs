using UnityEngine;

/// <summary>
/// Defines any GameObject in the game that does not move across grid cells, such as tiles, shleep, mana, doors, goalies, yeah!
/// </summary>
[AddComponentMenu("Lego/Lego Definition")]
public class LegoDefinition : MonoBehaviour
{
	/// <summary>
	/// Whether or not entities trying to move into this Lego's tile will be allowed to do so.
	/// </summary>
	public bool collision
	{
		get
		{
			return m_hasCollision;
		}
	}

	/// <summary>
	/// Whether or not the Lego will be used to obstruct line of sight.
	/// </summary>
	public bool solid
	{
		get
		{
			// Line of sight is blocked exactly when movement is blocked. The two properties cannot
			// differ.
			return collision;
		}
	}

	/// <summary>
	/// Used when a level is generated to dynamically determine the prefab used to render the tile.
	/// </summary>
	/// <param name="level">This - as it was called.</param>
	/// <param name="position">The position of this in the level.</param>
	public virtual LegoDefinition Initialize( Level level, IVector2 position )
	{
		// The base definition is already final. Subclasses return another definition to redirect
		// to.
		return this;
	}

	/// <summary>
	/// The value that is set to determine if collision is calculated when referencing this.
	/// This also uses an inspector-visible Prefab(it can be changed anymore).
	/// </summary>
	[SerializeField]
	protected bool m_hasCollision;
}
