/*
 * Fills a selection request with one upgrade listing per upgrade, labelled by IndexToChar plus
 * ")", enabling only those the player can afford.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("UI/Upgrade Select Request")]
public class UpgradeSelectRequest : SelectRequest
{
	public void Initialize(List<Upgrade> upgrades, string footerText)
	{
		List<UpgradeListing> listings = ListingManager.RequestUpgradeListings(upgrades.Count);

		int index = -1;
		List<Listing> _listings = new List<Listing>(listings.Count);

		foreach (Upgrade upgrade in upgrades)
		{
			index++;

			listings[index].Assign(upgrade, string.Empty + IndexToChar(index) + ')');

			if (upgrade.upgradeCost <= Demon.player.upgradePoints)
				listings[index].Enable();
			else
				listings[index].Disable();

			_listings.Add(listings[index]);
		}

		// The header comes from the first listing, so the upgrade list must not be empty.
		_Initialize(_listings, listings[0].GenerateHeader(), footerText);
	}
}
