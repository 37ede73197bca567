/*
 * Builds an option select request with one OptionListing per option, each labelled with
 * IndexToChar of its index plus ')' and enabled, then passes them to _Initialize.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System;

/// <summary>
///  Select request that presents a list of options, one OptionListing per option.
/// </summary>
[AddComponentMenu( "UI/Option Request" )]
public class OptionRequest : SelectRequest
{
  public void Initialize( List<Option> options, string footerText )
  {
    List<OptionListing> requestedListings = ListingManager.RequestOptionListings( options.Count );
    // Starts at -1 because the loop increments first, so the first option gets index 0.
    int index = -1;
    List<Listing> listingList = new List<Listing>( requestedListings.Count );
    foreach ( Option option in options )
    {
      ++index;
      requestedListings[ index ].Assign( option, string.Empty + IndexToChar(index) + ')' );
      requestedListings[ index ].Enable();
      listingList.Add( requestedListings[ index ] );
    }

    // Options must not be empty, since the header comes from the first listing.
    _Initialize( listingList, requestedListings[ 0 ].GenerateHeader(), footerText );
  }
}
