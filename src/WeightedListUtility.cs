/*
 * Rolls an index into a list of integer weights, with the chance of each index in proportion to
 * its weight.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeightedListUtility
{
	public static int GetIndexFromWeightList(List<int> weights)
	{
		// Empty and single-element lists return 0 without rolling.
		if (weights.Count <= 1)
		{
			return 0;
		}

		int total = 0;
		foreach (int weight in weights)
		{
			if (weight > 0)
			{
				total += weight;
			}
		}

		// Only positive weights form the total, but the walk subtracts every weight. For weights
		// 3, 0 and 2 a roll of 4 ends at index 2.
		int roll = Random.Range(1, total + 1);
		int index = 0;
		foreach (int weight in weights)
		{
			roll -= weight;
			if (roll <= 0)
			{
				return index;
			}
			index++;
		}

		Debug.LogError("WeightedList.GetIndexFromWeightList: A null result occured from a table with 2 or more entries!");
		return 0;
	}
}
