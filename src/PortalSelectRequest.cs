using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A SelectRequest with PortalListings
/// </summary>
[AddComponentMenu("UI/Portal Select Request")]
public class PortalSelectRequest : SelectRequest
{
    /// <summary>
    /// Prepare the request with a list of portals, assigning each portal to a listing
    /// </summary>
	public void Initialize(List<Portal> portals, string footerText)
	{
		// One listing is requested per portal and filled by position, so the returned list needs
		// at least portals.Count entries.
		List<PortalListing> listings = ListingManager.RequestPortalListings(portals.Count);
        int index = -1;
        List<Listing> baseListings = new List<Listing>(listings.Count);
        foreach (Portal portal in portals)
        {
			index++;
            // Each row is lettered by its index and followed by ")", so the first portal reads as
            // IndexToChar(0) plus ")".
            listings[index].Assign(portal, string.Empty + IndexToChar(index) + ")");
            listings[index].Enable();
			baseListings.Add(listings[index]);
        }
        // The header comes from the first listing, which requires at least one portal.
        _Initialize(baseListings, listings[0].GenerateHeader(), footerText);
	}
}
