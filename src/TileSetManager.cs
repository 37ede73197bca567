/*
 * Swaps the textures of a tile set onto the character materials and the interactable material.
 * Because the materials are shared, every renderer that uses them changes together.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
	public class TileSetDefinition
	{
		public Texture		m_characterTexture;
		public Texture		m_interactableTexture;
	}

[AddComponentMenu("Framework/Tile Set Manager")]
public class TileSetManager : MonoBehaviour
{
	public enum			TileSet
	{
		Original,
		Jalderia
	}

	public Material		m_interactableMaterial;
	public List<TileSetDefinition>
						m_tileSetDefinitions = new List<TileSetDefinition>();
	public List<Material>
						m_characterMaterials = new List<Material>();

	/// <summary>
	/// Looked up once on demand and then cached in the static field.
	/// </summary>
	public static TileSetManager instance
	{ 
		get 
		{
			if (m_instance == null) 
				m_instance = FindObjectOfType(typeof(TileSetManager)) as TileSetManager;
			return m_instance; 
		} 
	}

	/// <summary>
	/// The index must be within m_tileSetDefinitions, and the interactable material must be
	/// assigned.
	/// </summary>
	public static void SetTileSet(int newTileSetIndex)
	{
		TileSetDefinition tileSetDef = instance.m_tileSetDefinitions[newTileSetIndex];
		foreach (Material material in instance.m_characterMaterials)
			material.mainTexture = tileSetDef.m_characterTexture;
		instance.m_interactableMaterial.mainTexture = tileSetDef.m_interactableTexture;
	}

	protected static TileSetManager m_instance = null;
}
