/*
 * Mirrors another sprite object's look on this object's TintedSprite: its material, atlas tile and
 * tint, which can be darkened, plus an optional clone of its rank indicator. CopyAppearance caches
 * the last target and grey-out flag so that repeated calls do nothing, and ForceCopyAppearance
 * clears that cache.
 */
using UnityEngine;

[AddComponentMenu("Art/Icon")]
public class Icon : MonoBehaviour
{
	protected bool				m_lastGreyout = false;
	protected GameObject		m_lastObject = null;

	protected TintedSprite		m_tintedSprite;

	/// <summary>
	/// A TintedSprite is required on this object, and the icon starts hidden.
	/// </summary>
	public void				Awake()
	{
		m_tintedSprite = GetComponent<TintedSprite>();
		Hide();
	}

	public void				Clear()
	{
		m_lastObject = null;
		m_lastGreyout = false;
		GetComponent<Renderer>().sharedMaterial = null;
		m_tintedSprite.tint = new Color32(0, 0, 0, 0);
	}

	/// <summary>
	/// Forgetting the cached target makes the copy run again even when the arguments have not
	/// changed.
	/// </summary>
	public void				ForceCopyAppearance(GameObject target, bool greyedOut = false, bool deepCopy = false)
	{
		m_lastObject = null;
		CopyAppearance(target, greyedOut, deepCopy);
	}

	public void				CopyAppearance(GameObject target, bool greyedOut = false, bool deepCopy = false)
	{
		if (target == m_lastObject && greyedOut == m_lastGreyout)
			return;

		// Removes children from an earlier deep copy so that indicators don't pile up.
		foreach (Transform child in transform)
			DestroyImmediate(child.gameObject);

		GetComponent<Renderer>().sharedMaterial = target.GetComponent<Renderer>().sharedMaterial;
		SimpleSprite sprite = target.GetComponent<SimpleSprite>();
		// The target must have a SimpleSprite. The recomputing variant is used because SetUvs
		// caches by tile coordinates only, so a new material with the same coordinates would
		// otherwise keep stale UVs.
		m_tintedSprite.SetAtlasTileAndRecompute(new IVector2(sprite.x, sprite.y));
		
		TintedSprite tintedSprite = sprite as TintedSprite;
		if (tintedSprite != null)
		{
			if (greyedOut == false)
				m_tintedSprite.tint = tintedSprite.tint;
			else
			{
				// Greying divides each colour channel by three and keeps alpha, so 255 becomes 85.
				m_tintedSprite.tint = new Color32(
					(byte)(tintedSprite.tint.r / 3), 
					(byte)(tintedSprite.tint.g / 3), 
					(byte)(tintedSprite.tint.b / 3), 
					tintedSprite.tint.a);
			}
		}
		else
		{
			if (greyedOut == false)
				m_tintedSprite.tint = new Color32(255, 255, 255, 255);
			else
				m_tintedSprite.tint = new Color32(84, 84, 84, 255);
		}

		// The target's indicator is cloned only while it is in use. The clone is placed at this
		// icon's position, 0.25 lower on z, and its visibility matches this icon's renderer.
		if (deepCopy == true)
		{
			RankIndicator rankIndicator = target.GetComponentInChildren<RankIndicator>();
			if (rankIndicator != null && rankIndicator.inUse == true)
			{
				RankIndicator newIndicator = (Instantiate(rankIndicator.gameObject) as GameObject).GetComponent<RankIndicator>();
				Vector3 newPos = transform.position;
				newPos.z -= 0.25f;
				newIndicator.transform.position = newPos;
				newIndicator.transform.parent = transform;
				newIndicator.GetComponent<Renderer>().enabled = GetComponent<Renderer>().enabled;
			}
		}

		m_lastGreyout = greyedOut;
		m_lastObject = target;
	}

	/// <summary>
	/// Only this renderer and the renderers of direct children are switched off.
	/// </summary>
	public void				Hide()
	{
		GetComponent<Renderer>().enabled = false;
		foreach (Transform child in transform)
		{
			if (child.GetComponent<Renderer>() != null)
				child.GetComponent<Renderer>().enabled = false;
		}
	}

	public void				SetAtlasTile(IVector2 newTile)
	{
		m_tintedSprite.SetAtlasTile(newTile);
	}	

	public void				SetTint(Color32 newTint)
	{
		m_tintedSprite.tint = newTint;
	}

	public void				Show()
	{
		GetComponent<Renderer>().enabled = true;
		foreach (Transform child in transform)
		{
			if (child.GetComponent<Renderer>() != null)
				child.GetComponent<Renderer>().enabled = true;
		}
	}
}
