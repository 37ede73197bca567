/*
 * Base for components placed on the map: setting position stores the IVector2 and moves the
 * transform to its x and y, with z taken from the subclass's drawHeight.
 */
using UnityEngine;

public abstract class MapWidget : MonoBehaviour
{
	protected IVector2 m_position = default(IVector2);
	public IVector2 position
	{
		get
		{
			return m_position;
		}
		set
		{
			m_position = value;

			Vector3 newTransformPosition = new Vector3(m_position.x, m_position.y, drawHeight);
			transform.position = newTransformPosition;
		}
	}

	protected abstract float drawHeight { get; }
}
