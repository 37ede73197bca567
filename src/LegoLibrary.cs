using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Manages instances of Lego definitions.
/// </summary>
[AddComponentMenu("Lego/Lego Library")]
public class LegoLibrary : MonoBehaviour
{
	/// <summary>
	/// A reference to ease in calling this class' static methods.
	/// </summary>
	protected static LegoLibrary m_instance = null;

	/// <summary>
	/// A list of all the static Lego definition prefabs.
	/// </summary>
	protected static List<LegoDefinition> m_legoDefinitions = new List<LegoDefinition>();

	/// <summary>
	/// A recorded list of copies of static Lego definitions, used to assist performance when referencing a Lego
	/// that is already in use. Uses index as a reference.
	/// </summary>
	protected static Dictionary<int, LegoDefinition> m_legoCopies = new Dictionary<int, LegoDefinition>();

	/// <summary>
	/// Establishes the singleton reference, and popuates the Lego definitions list from the prefab directory.
	/// </summary>
	protected void Awake()
	{
		m_instance = this;
		// The indices of this list are the lego indices used everywhere else. Changing the prefab
		// set or the load order shifts every stored index.
		m_legoDefinitions = new List<LegoDefinition>(Resources.LoadAll<LegoDefinition>("Prefabs/Lego"));
	}

	/// <summary>
	/// Instantiates a deep copy of a Lego definition and parents it to this object for easier organization and clearing.
	/// </summary>
	/// <param name="index">Index.</param>
	public static void CreateLivingCopy(int index)
	{
		if (m_legoCopies.ContainsKey(index) == false)
		{
			// Living copies are parked far off-screen under this object. They only serve as sprite
			// and material references.
			LegoDefinition livingLego = GameObject.Instantiate(m_legoDefinitions[index]);
			livingLego.transform.parent = m_instance.transform;
			livingLego.transform.localPosition = new Vector3(-1000, -1000, 0);

			m_legoCopies.Add(index, livingLego);
		}
	}

	/// <summary>
	/// Creates living copies when there is already an index with all the copies necessary.
	/// </summary>
	/// <param name="indicies">The list of indicies of Lego definitions to establish living copies for.</param>
	public static void CreateLivingCopies(LinkedList<int> indicies)
	{
		foreach (int index in indicies)
		{
			CreateLivingCopy(index);
		}
	}

	/// <summary>
	/// Searches the definition list for a matching Lego definition.
	/// </summary>
	/// <returns>The index of the matching Lego definition, or -1 if it is not in the library.</returns>
	/// <param name="target">Target.</param>
	public static int FindIndexOf(LegoDefinition target)
	{
		for (int i = 0; i < m_legoDefinitions.Count; i++)
		{
			if (m_legoDefinitions[i] == target)
			{
				return i;
			}
		}

		Debug.LogError("LegoLibrary.FindIndexOf: " + target.name + " not found in the lego library.");
		// Returns -1 for anything not in the library, including null. With null, target.name would
		// throw first.
		return -1;
	}

	/// <summary>
	/// Gets the GameObject reference for a Lego definition by index.
	/// </summary>
	/// <returns>The object reference.</returns>
	/// <param name="index">Index.</param>
	public static GameObject GetObjectReference(int index)
	{
		if (m_legoCopies.ContainsKey(index))
		{
			return m_legoCopies[index].gameObject;
		}
		else
		{
			// Index 0 is never created on demand here and returns null unless a copy already
			// exists. Negative indices also return null.
			if (index > 0)
			{
				CreateLivingCopy(index);

				if (m_legoCopies.ContainsKey(index))
				{
					return m_legoCopies[index].gameObject;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Determines whether the Lego has collision for a specific index using its definition.
	/// </summary>
	/// <returns><c>true</c> if this Lego has collision by the specified index; otherwise, <c>false</c>.</returns>
	/// <param name="index">Index.</param>
	public static bool HasCollision(int index)
	{
		if (index >= 0)
		{
			return m_legoDefinitions[index].collision;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Initializes the Lego from its Lego Definition dynamically until a static Lego is arrived at.
	/// </summary>
	/// <returns>The index of the resulting, static Lego.</returns>
	/// <param name="index">Index of the Lego.</param>
	/// <param name="level">Level in which this Lego is being placed.</param>
	/// <param name="position">Position of where this Lego is being placed.</param>
	public static int Initialize(int index, Level level, IVector2 position)
	{
		// A -1 from FindIndexOf is passed on to CreateLivingCopy, where indexing the list with -1
		// throws.
		int foundLegoIndex = FindIndexOf(m_legoDefinitions[index].Initialize(level, position));

		if (m_legoCopies.ContainsKey(foundLegoIndex) == false)
		{
			CreateLivingCopy(foundLegoIndex);
		}

		return foundLegoIndex;
	}

	/// <summary>
	/// Determines whether the Lego is solid (used for line of sight calculations) by the provided index using its definition.
	/// </summary>
	/// <returns><c>true</c> if this Lego is solid by the specified index; otherwise, <c>false</c>.</returns>
	/// <param name="index">Index.</param>
	public static bool IsSolid(int index)
	{
		if (index >= 0)
		{
			return m_legoDefinitions[index].solid;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Removes the unused living copies to improve loading speeds of updated levels.
	/// </summary>
	/// <param name="usedIndicies">A list of Lego used to maintain live copies.</param>
	public static void RemoveUnusedLivingCopies(LinkedList<int> usedIndicies)
	{
		// Copies the keys first, because removing entries while enumerating the dictionary would
		// throw.
		LinkedList<int> livingCopyReferences = new LinkedList<int>(m_legoCopies.Keys);

		foreach (int index in livingCopyReferences)
		{
			if (usedIndicies.Contains(index) == false)
			{
				// DestroyImmediate frees the copy within this call instead of at the end of the
				// frame.
				GameObject.DestroyImmediate(m_legoCopies[index].gameObject);
				m_legoCopies.Remove(index);
			}
		}
	}
}
