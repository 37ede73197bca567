/*
 * Picks tiles from a 16-column grid, with rows counted down from 15. For example, index 65 gives
 * tile (1,11).
 */
using UnityEngine;

[AddComponentMenu("Art/Sprite/Text Sprite")]
public class TextSprite : TintedSprite
{
	protected int							m_lastIndexSet = 0;
	public int								lastIndexSet	{ get { return m_lastIndexSet; } }

	public void								SetAtlasTileByASCII(int index)
	{
		SetAtlasTile(new IVector2(index - (index/16)*16, 15 - (index/16)));
		m_lastIndexSet = index;
	}
}
