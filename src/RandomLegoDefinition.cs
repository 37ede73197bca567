using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// An Lego with has different results when initialized.
/// </summary>
[AddComponentMenu("Lego/Random Lego Definition")]
public class RandomLegoDefinition : LegoDefinition
{
	/// <summary>
	/// The weighted list of possible initialized Legos.
	/// </summary>
	[SerializeField]
	protected List<LegoDefinitionEntry> m_legoDefinitionEntryTable = new List<LegoDefinitionEntry>();

	/// <summary>
	/// Initializes the specified lego from definition to definition, on the location given, based on the
	/// level information provided. It will randomize a substrate.
	/// </summary>
	/// <param name="level">Level.</param>
	/// <param name="position">Position.</param>
	public override LegoDefinition Initialize(Level level, IVector2 position)
	{
		// Build a weight list...
		List<int> weightTable = new List<int>(m_legoDefinitionEntryTable.Count);

		foreach (LegoDefinitionEntry legoDefinitionEntry in m_legoDefinitionEntryTable)
		{
			weightTable.Add(legoDefinitionEntry.weight);
		}

		// Choose a random Lego to apply...
		int randomChoice = WeightedListUtility.GetIndexFromWeightList(weightTable);
		LegoDefinition randomlyChosen = m_legoDefinitionEntryTable[randomChoice].legoDefinition;

		// Defensive code to avoid re-routing to itself indefinitely.
		if (this != randomlyChosen)
		{
			return randomlyChosen.Initialize(level, position);
		}

		// An entry that points back to this definition makes this definition the result.
		return this;
	}
}
