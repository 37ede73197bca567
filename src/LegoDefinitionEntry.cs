using UnityEngine;
using System;

/// <summary>
/// An Entry for a Random Lego Definition with a Lego and weight.
/// </summary>
[Serializable]
public class LegoDefinitionEntry
{
	/// <summary>
	/// The Lego definition.
	/// </summary>
	[SerializeField]
	private LegoDefinition m_legoDefinition;

	/// <summary>
	/// The weight of this entry.
	/// </summary>
	[SerializeField]
	private int m_weight = 20;

	/// <summary>
	/// Gets or sets the lego definition.
	/// </summary>
	/// <value>The lego definition.</value>
	public LegoDefinition legoDefinition
	{
		get
		{
			return m_legoDefinition;
		}
		set
		{
			m_legoDefinition = value;
		}
	}

	/// <summary>
	/// Gets or sets the weight.
	/// </summary>
	/// <value>The weight.</value>
	public int weight
	{
		get
		{
			return m_weight;
		}
		set
		{
			m_weight = value;
		}
	}
}
