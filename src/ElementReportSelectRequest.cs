/*
 * Builds an element report menu with one row per element in the fixed list below, in that order.
 * It requests that many pooled listings, assigns each its element, enables it and passes the rows
 * to the base setup. The header comes from the first listing, or is empty if no listings come
 * back.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("UI/Element report Select Request")]
public
class ElementReportSelectRequest : SelectRequest
{
  /// <summary>
  /// The order of this list is the row order on screen.
  /// </summary>
  protected List<ResistanceType> m_reportedOnTypes =
    new List<ResistanceType>(new ResistanceType[]{
      ResistanceType.Slash,
      ResistanceType.Impact,
      ResistanceType.Pierce,
      ResistanceType.Fire,
      ResistanceType.Ice,
      ResistanceType.Electricity,
      ResistanceType.Body,
      ResistanceType.Mind,
      ResistanceType.Matter,
      ResistanceType.Light,
      ResistanceType.Dark});

  public
  void
  Initialize(Player player,
             string footerText)
  {
    List<ElementReportListing> listings =
      ListingManager.RequestElementReportListings(m_reportedOnTypes.Count);

    // Incremented before use, so the list and the listings are walked from index 0 together.
    int i = -1;

    List<Listing> uiListings = new List<Listing>(listings.Count);

    foreach (ResistanceType type in m_reportedOnTypes)
    {
      i++;
      listings[i].Assign(type);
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
