/*
 * Builds a brand selection menu. It takes one pooled BrandListing per brand, keys each by
 * IndexToChar of its position plus ')', and picks its columns by the request type. The listings
 * then go to the base SelectRequest with the first listing's header and the footer.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[AddComponentMenu("UI/Brand Select Request")]
public class BrandSelectRequest : SelectRequest
{
    public void Initialize (List<Brand> brands, string footerText, BrandSelectRequestType type)
    {
        List<BrandListing> listings = ListingManager.RequestBrandListings (brands.Count);
        int index = -1;
        List<Listing> returnListings = new List<Listing> (listings.Count);

        switch ( type ) {
        case BrandSelectRequestType.Select:
            foreach (Brand brand in brands) {
                index ++;
                // Select mode shows only the 3-wide Key prefix, the icon and the name; level and
                // refine cost stay off.
                listings[ index ].ReconfigureDisplay( 3, "Key", true, true, false, false );
                listings[ index ].Assign( brand, string.Empty + IndexToChar(index) + ')' );
                listings[ index ].Enable();
                returnListings.Add( listings[ index ] );
            }
            break;
        case BrandSelectRequestType.Refine :
            foreach (Brand brand in brands) {
                index ++;
                listings[ index ].ReconfigureDisplay( 3, "Key", true, true, true, true );
                listings[ index ].Assign( brand, string.Empty + IndexToChar(index) + ')' );
                // A brand is disabled when its refine cost is 0 or more than the player's
                // currency; with 50 currency, cost 60 is disabled and cost 40 enabled.
                if ( brand.GetRefineBrandCost( Demon.player ) == 0 
                    || brand.GetRefineBrandCost( Demon.player ) > Demon.player.currency ) //Do not let player "Refine to higher level" 
                    {
                    listings[ index ].Disable();
                } else
                    listings[ index ].Enable();
                returnListings.Add( listings[ index ] );
            }
            break;
        }
        
        _Initialize (returnListings, listings[ 0 ].GenerateHeader (), footerText);
    }
}
