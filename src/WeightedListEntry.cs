/*
 * Serializable WeightedList slot pairing a game object with an integer weight, 100 unless changed;
 * weight 0 means always included.
 */
using System;
using UnityEngine;

[System.Serializable]
public class WeightedListEntry
{
	[SerializeField]
	protected GameObject m_content;
	[SerializeField]
	protected int m_weight = 100;

	public GameObject content
	{
		get
		{
			return m_content;
		}
		set
		{
			m_content = value;
		}
	}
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
