/*
 * Builds a ghost statistics menu. It requests one pooled listing per entry, assigns and enables
 * each in list order, and passes them to the base setup. The header is the first listing's, or
 * empty when no listings are returned.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("UI/Ghost Stats Select Request")]
public
class GhostStatsSelectRequest : SelectRequest
{
  public
  void
  Initialize(List<GhostStats> stats,
             string           footerText)
  {
    List<GhostStatsListing> listings =
      ListingManager.RequestGhostStatsListings(stats.Count);

    // Incremented before use, so entry n fills listings[n] from zero.
    int i = -1;

    List<Listing> uiListings = new List<Listing>(listings.Count);

    foreach (GhostStats value in stats)
    {
      i++;
      listings[i].Assign(value);
      listings[i].Enable();
      uiListings.Add(listings[i]);
    }

    if (listings.Count != 0)
    {
      _Initialize(uiListings, listings[0].GenerateHeader(), footerText);
    }
    else
    {
      _Initialize(uiListings, string.Empty, footerText);
    }
  }
}
