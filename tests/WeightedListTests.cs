/*
 * Builds a weighted list holding a zero-weight object, a nested weighted list and a second object
 * of equal weight, then expects SelectFromList to return the zero-weight object followed by the
 * nested list's only entry.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class WeightedListTests
{
  private static WeightedListEntry Entry(GameObject content, int weight) => new WeightedListEntry { content = content, weight = weight };

  [Fact]
  public void ZeroWeightEntriesAlwaysComeAndOneWeightedEntryIsRolledThroughNestedLists()
  {
    GameObject always = new GameObject("Always");
    GameObject never = new GameObject("Never");
    GameObject inner = new GameObject("Inner");
    WeightedList nested = new GameObject("Nested").AddComponent<WeightedList>();
    nested.entries = new List<WeightedListEntry> { Entry(inner, 10) };
    WeightedList list = new GameObject("List").AddComponent<WeightedList>();
    list.entries = new List<WeightedListEntry> { Entry(always, 0), Entry(nested.gameObject, 50), Entry(never, 50) };

    // Twenty rolls make a random pick of Never unlikely to go unnoticed.
    for (int i = 0; i < 20; i++)
    {
      List<GameObject> picked = list.SelectFromList(new List<GameObject> { never });
      Assert.Equal(new[] { always, inner }, picked);
    }
  }
}
