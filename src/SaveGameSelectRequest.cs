using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A SelectRequest with SaveGameListings
/// </summary>
[AddComponentMenu("UI/Save Game Select Request")]
public class SaveGameSelectRequest : SelectRequest
{
    /// <summary>
    /// Prepare the request with a list of save game summaries, assigning each summary to a listing
    /// </summary>
	public void Initialize(List<SaveGameSummary> savedGames, string footerText)
	{
		// One listing per saved game, lettered in the order the summaries arrive.
		List<SaveGameListing> listings = ListingManager.RequestSaveGameListings(savedGames.Count);
        int index = -1;
        List<Listing> baseListings = new List<Listing>(listings.Count);

        foreach (SaveGameSummary summary in savedGames)
        {
			index++;
            listings[index].Assign(summary, string.Empty + IndexToChar(index) + ")");
            listings[index].Enable();
			baseListings.Add(listings[index]);
        }
        // An empty list is allowed here: it gets an empty header instead of reading the first
        // listing.
        if (listings.Count != 0)
            _Initialize(baseListings, listings[0].GenerateHeader(), footerText);
        else
            _Initialize(baseListings, string.Empty, footerText);
	}
}
