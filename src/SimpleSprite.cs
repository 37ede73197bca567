/*
 * Shows one tile of a texture atlas on this object's mesh by rewriting the four UVs for the tile
 * coordinates. Fixed-size tiles are counted across the texture, and the last coordinates applied
 * are cached so that unchanged tiles are skipped.
 */
using UnityEngine;

[AddComponentMenu("Art/Sprite/Simple Sprite")]
public class SimpleSprite : MonoBehaviour
{
	[SerializeField]
	protected int		m_x;
	[SerializeField]
	protected int		m_y;
	[SerializeField]
	protected int		m_tileWidth				= 32;
	[SerializeField]
	protected int		m_tileHeight			= 32;

	/// <summary>
	/// (-1,-1) matches no valid tile, so the first SetUvs call is not skipped.
	/// </summary>
	protected IVector2	m_lastUvs = new IVector2(-1, -1);

	public int			x 	{ get { return m_x; } }
	public int			y	{ get { return m_y; } }

	// Use this for initialization
	public virtual void	Awake()
	{
		SetUvs();
	}

	public void			SetAtlasTile(IVector2 newTile)
	{
		m_x = newTile.x;
		m_y = newTile.y;
		SetUvs();
	}

	public void			SetAtlasTileAndRecompute(IVector2 newTile)
	{
		m_lastUvs = new IVector2(-1, -1);
		SetAtlasTile(newTile);
	}
	
	public void			SetUvs()
	{
		if (x == m_lastUvs.x && y == m_lastUvs.y)
			return;

		Mesh mesh = GetComponent<MeshFilter>().mesh;
		if (mesh == null)
		{
			return;
		}

		Material material = GetComponent<Renderer>().sharedMaterial;
		if (material == null)
		{
			return;
		}

		// A 256x128 texture with 32-pixel tiles gives 8x4 tiles, and tile (2,1) spans UVs
		// (0.25,0.25) to (0.375,0.5).
		IVector2 atlasDimensions = new IVector2(material.mainTexture.width, material.mainTexture.height);
		
		IVector2 numberOfTiles = new IVector2(atlasDimensions.x / m_tileWidth, atlasDimensions.y / m_tileHeight);
		
		// Coordinates out of range leave the existing UVs and the cache unchanged.
		if (x < 0 || x >= numberOfTiles.x)
		{
			return;
		}
		
		if (y < 0 || y >= numberOfTiles.y)
		{
			return;
		}
		
		Vector2 tileSetSize = new Vector2	(	1.0f / numberOfTiles.x,
												1.0f / numberOfTiles.y );
		
		Vector2[] meshUVs = new Vector2[4];
		Vector2	tileTopLeft = new Vector2(x * tileSetSize.x, y * tileSetSize.y);
		// The corners assume a four-vertex quad in this vertex order.
		meshUVs[0] = new Vector2(tileTopLeft.x + tileSetSize.x,	tileTopLeft.y + tileSetSize.y);
		meshUVs[1] = new Vector2(tileTopLeft.x + tileSetSize.x,	tileTopLeft.y);
		meshUVs[2] = new Vector2(tileTopLeft.x, 				tileTopLeft.y);
		meshUVs[3] = new Vector2(tileTopLeft.x, 				tileTopLeft.y + tileSetSize.y);
		
		mesh.uv = meshUVs;

		m_lastUvs.x = x;
		m_lastUvs.y = y;
	}
}
