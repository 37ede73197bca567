using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A SelectRequest with RelicListings
/// </summary>
[AddComponentMenu("UI/Relic Select Request")]
public class RelicSelectRequest : SelectRequest
{
    /// <summary>
    /// Prepare the request with a list of relics, assigning each relic to a listing
    /// </summary>
	public void Initialize(List<Relic> relics, string footerText)
	{
		// Listings are filled in the order of the relics, one per relic, lettered from the first.
		List<RelicListing> listings = ListingManager.RequestRelicListings(relics.Count);
        int index = -1;
        List<Listing> baseListings = new List<Listing>(listings.Count);
        foreach (Relic relic in relics)
        {
			index++;
            listings[index].Assign(relic, string.Empty + IndexToChar(index) + ")");
            listings[index].Enable();
			baseListings.Add(listings[index]);
        }
        // The header is taken from the first listing, so the list of relics must not be empty.
        _Initialize(baseListings, listings[0].GenerateHeader(), footerText);
	}
}
