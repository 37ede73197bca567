/*
 * Builds a destination menu. It requests one pooled listing per destination, labels each with a
 * letter from its index followed by ')', enables it, and passes all rows to the base setup. The
 * header is read from listings[0], so at least one destination is expected.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("UI/Destination Select Request")]
public
class DestinationSelectRequest : SelectRequest
{
  public
  void
  Initialize(List<Entity> destinations,
             string       footerText)
  {
    List<DestinationListing> listings =
      ListingManager.RequestDestinationListings(destinations.Count);

    // Starts at -1 and is incremented before use, so the first destination gets index 0 and the
    // prefix IndexToChar(0) + ")".
    int i = -1;

    List<Listing> uiListings = new List<Listing>(listings.Count);

    foreach (Entity destination in destinations)
    {
      i++;
      listings[i].Assign(destination, string.Empty + IndexToChar(i) + ')');
      listings[i].Enable();
      uiListings.Add(listings[i]);
    }

    _Initialize(uiListings, listings[0].GenerateHeader(), footerText);
  }
}
