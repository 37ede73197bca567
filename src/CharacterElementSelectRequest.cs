/*
 * Builds a character element selection menu. Each pooled listing is keyed by IndexToChar of its
 * position plus ')' and shows the Key prefix, the name and the first ability. The listings are
 * then handed to the base SelectRequest.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[AddComponentMenu("UI/Character Element Select Request")]
public class CharacterElementSelectRequest : SelectRequest
{
    public void Initialize (List<CharacterElement> elements, string footerText, int invalid = -1)
    {
        List<CharacterElementListing> listings = ListingManager.RequestCharacterElementListings (elements.Count);
        int index = -1;
        List<Listing> returnListings = new List<Listing> (listings.Count);
        #region Populate Listings
        foreach (CharacterElement element in elements) {
            index ++;
            listings[ index ].Assign( element, string.Empty + IndexToChar(index) + ')' );
            if ( invalid == -1 )
                listings[ index ].ReconfigureDisplay( 3, "Key", true, true, false );
            else
                listings[ index ].ReconfigureDisplay( 3, "Key", true, true, false );
            // Only the listing at position invalid is disabled; the default -1 matches no index,
            // so every listing stays enabled.
            if ( index != invalid )
                listings[ index ].Enable();
            else
                listings[ index ].Disable();
            returnListings.Add( listings[ index ] );
        }
        #endregion		
        _Initialize (returnListings, listings[ 0 ].GenerateHeader (), footerText);
    }
}
