/*
 * Exposes a list of character materials, set in the inspector, through static lookups. Whichever
 * instance ran Awake last answers every call, so an Awake must have run before any lookup.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Entity/Other/Character Material Set")]
public class CharacterMaterialSet : MonoBehaviour
{
	[SerializeField]
	protected List<Material> m_characterMaterials = new List<Material>();

	protected static CharacterMaterialSet m_instance;

	public void Awake()
	{
		m_instance = this;
	}

	public static Material GetMaterial(int index)
	{
		return m_instance.m_characterMaterials[index];
	}

	public static int GetMaterialCount()
	{
		return m_instance.m_characterMaterials.Count;
	}
}
