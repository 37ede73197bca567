using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A SelectRequest with ResponseListings
/// </summary>
[AddComponentMenu("UI/Response Request")]
public class ResponseRequest : SelectRequest
{
    /// <summary>
    /// Response rows are laid out 0.5 units apart.
    /// </summary>
    public override float listingHeight
    {
        get { return 0.5f; }
    }

    /// <summary>
    /// Prepare the request with a list of strings and flags, assigning each string to a listing
    /// </summary>
	public void Initialize(List<string> responses, List<bool> validityFlags)
	{
		List<ResponseListing> listings = ListingManager.RequestResponseListings(responses.Count);
        List<Listing> baseListings = new List<Listing>(listings.Count);

        // Listings are filled by index, so the request must return at least responses.Count of
        // them.
        for (int i = 0; i < responses.Count; i++)
        {
            listings[i].Assign(responses[i], string.Empty + IndexToChar(i) + ")");
            // A response with no matching flag, because the flag list is shorter, counts as valid
            // and stays enabled.
            if (validityFlags.Count <= i
                || validityFlags[i])
                listings[i].Enable();
            else
                listings[i].Disable();
			baseListings.Add(listings[i]);
        }
        // Responses are shown with no header and no footer.
        _Initialize(baseListings, string.Empty, string.Empty);
	}
}
