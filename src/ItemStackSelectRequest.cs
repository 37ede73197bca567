/*
 * Builds an item stack menu. It requests one pooled listing per stack, labels each with a letter
 * from its index followed by ')', enables it, and passes all rows to the base setup. The header is
 * read from listings[0], so at least one stack is expected.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("UI/Item Stack Select Request")]
public
class ItemStackSelectRequest : SelectRequest
{
  public
  void
  Initialize(List<ItemStack> itemStacks,
             string          footerText)
  {
    List<ItemStackListing> listings =
      ListingManager.RequestItemStackListings(itemStacks.Count);

    // Incremented before use, so the first stack is labelled from IndexToChar(0).
    int i = -1;

    List<Listing> uiListings = new List<Listing>(listings.Count);

    foreach (ItemStack itemStack in itemStacks)
    {
      i++;
      listings[i].Assign(itemStack, string.Empty + IndexToChar(i) + ')');
      listings[i].Enable();
      uiListings.Add(listings[i]);
    }

    _Initialize(uiListings, listings[0].GenerateHeader(), footerText);
  }
}
