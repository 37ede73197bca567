/*
 * Builds a keyed menu of abilities for one of several request types. It asks ListingManager for
 * ability listings and configures each with a three-character key prefix, an icon and a name. It
 * then decides whether each ability can be chosen, and hands the configured listings and a header
 * to the base request through _Initialize. The three Initialize overloads share this flow and
 * differ in their inputs and in the request types they accept. Any other type is logged as an
 * error and gives an empty menu. SuggestAbility can highlight an entry once the menu is built.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("UI/Ability Select Request")]
public class AbilitySelectRequest : SelectRequest {
  /// <summary>
  /// Highlights only the first listing whose ability matches and redraws it. If no listing matches,
  /// nothing changes.
  /// </summary>
  public void SuggestAbility(Ability ability) {
    foreach(Listing listing in m_listings) {
      AbilityListing typedListing = listing as AbilityListing;
      if (typedListing != null && typedListing.ability == ability) {
        typedListing.Suggest(true);
        typedListing.UpdateDisplay();
        break;
      }
    }
  }

  public void Initialize(AbilitySet          abilitySet, 
                         List<Ability>       abilities, 
                         string              footerText, 
                         AbilitySelectRequestType type) {
    // The menu's local z depends only on whether a CharacterSheet exists in the scene: 1 when one
    // does, 4 otherwise.
    if (FindObjectOfType<CharacterSheet>() != null) {
      transform.localPosition = new Vector3(transform.localPosition.x,
                                            transform.localPosition.y,
                                            1f);
    } else {
      transform.localPosition = new Vector3(transform.localPosition.x,
                                            transform.localPosition.y,
                                            4f);
    }
    // One listing is requested per ability (at least one), and the switch fills them in the same order.
    List<AbilityListing> listings = ListingManager.RequestAbilityListings(Mathf.Max(abilities.Count, 1));

    // Starts at -1 because each loop pass increments before it indexes, so the first ability uses
    // listing 0 and key index 0.
    int currentListing = -1;
    List<Listing> listingList = new List<Listing>(listings.Count);
    switch (type) {
      case AbilitySelectRequestType.Delete: {
        foreach(Ability ability in abilities) {
          currentListing++;
          // The arguments are a 3-column prefix headed "Key", a name column and an icon, with no
          // cooldown timer or "NA" overlay.
          listings[currentListing].ReconfigureDisplay(3, "Key", true, true, 
                                                      false, false);
          listings[currentListing].Assign(abilitySet, 
                                          ability, 
                                          string.Empty + IndexToChar(currentListing) + ')');
          bool killCooldownActive = false;
          // The ability is disabled when any of its cooldowns for this entity is kill-based and
          // still has an amount above zero with the set. Other cooldown types never block
          // deletion.
          foreach(CooldownData cooldown in ability.GetCooldownsForUser(abilitySet.entity)) {
            if(AbilitySet.k_killBasedCooldowns.Contains(cooldown.type) &&
              abilitySet.GetCooldownAmount(cooldown.type) > 0) {
              killCooldownActive = true;
            }
          }
          if (killCooldownActive == true) {
            listings[currentListing].Disable();
          } else {
            listings[currentListing].Enable();
          }
          listingList.Add(listings[currentListing]);
        }
        break;
      }
      case AbilitySelectRequestType.Transmutations: {
        foreach(Ability ability in abilities) {
          currentListing++;
          // Unlike the other cases, this one turns on both the cooldown timer and the "NA"
          // overlay, so blocked abilities appear greyed out but stay enabled.
          listings[currentListing].ReconfigureDisplay(3, "Key", true, true, 
                                                      true, true);
          listings[currentListing].Assign(abilitySet,
                                          ability,
                                          string.Empty + IndexToChar(currentListing) + ')');
          listings[currentListing].Enable();
          listingList.Add(listings[currentListing]);
        }
        break;
      }
      default: {
        // For an unsupported type, no listing is added to listingList. The header still comes from
        // listings[0], so the menu shows a header with no entries.
        Debug.LogError("AbilitySelectRequest.Initialize: A request of type " + type + 
                       " is not compatiable with this constructor.");
        break;
      }
    }

    // The header comes from the first listing, which is always requested.
    _Initialize(listingList, listings[0].GenerateHeader(), footerText);
  }

  public void Initialize(AbilitySet          abilitySet, 
                         List<Ability>       copyableAbilities, 
                         string              footerText, 
                         AbilitySelectRequestType type,
                         List<Ability>       alreadyKnownAbilities) {
    if (FindObjectOfType<CharacterSheet>() != null) {
      transform.localPosition = new Vector3(transform.localPosition.x,
                                            transform.localPosition.y,
                                            1f);
    } else {
      transform.localPosition = new Vector3(transform.localPosition.x,
                                            transform.localPosition.y,
                                            4f);
    }
    List<AbilityListing> listings = ListingManager.RequestAbilityListings(Mathf.Max(copyableAbilities.Count, 1));

    int currentListing = -1;
    List<Listing> listingList = new List<Listing>(listings.Count);
    switch (type) {
      case AbilitySelectRequestType.CopyAbility: {
        foreach(Ability ability in copyableAbilities) {
          currentListing++;
          listings[currentListing].ReconfigureDisplay(3, "Key", true, true, false, false);
          listings[currentListing].Assign(abilitySet,
                                          ability,
                                          string.Empty + IndexToChar(currentListing) + ')');
          // Abilities the user already knows are still listed but shown disabled.
          if (alreadyKnownAbilities.Contains(ability) == false) {
            listings[currentListing].Enable();
          } else {
            listings[currentListing].Disable();
          }
          listingList.Add(listings[currentListing]);
        }
        break;
      }
      default: {
        Debug.LogError("AbilitySelectRequest.Initialize: A request of type " + type + 
                       " is not compatiable with this constructor.");
        break;
      }
    }

    _Initialize(listingList, listings[0].GenerateHeader(), footerText);
  }

  public void Initialize(List<Ability> abilitiesToView,
                         string footerText,
                         AbilitySelectRequestType type) {
    if (FindObjectOfType<CharacterSheet>() != null) {
      transform.localPosition = new Vector3(transform.localPosition.x,
                                            transform.localPosition.y,
                                            1f);
    } else {
      transform.localPosition = new Vector3(transform.localPosition.x,
                                            transform.localPosition.y,
                                            4f);
    }
    List<AbilityListing> listings = ListingManager.RequestAbilityListings(Mathf.Max(abilitiesToView.Count, 1));

    int currentListing = -1;
    List<Listing> listingList = new List<Listing>(listings.Count);
    switch (type) {
      case AbilitySelectRequestType.View: {
        foreach(Ability ability in abilitiesToView) {
          currentListing++;
          listings[currentListing].ReconfigureDisplay(3, "Key", true, true, false, false);
          // This overload has no ability set, so listings get null. The tooltip and the cooldown
          // and disabled checks then see no set.
          listings[currentListing].Assign(null,
                                          ability,
                                          string.Empty + IndexToChar(currentListing) + ')');
          listings[currentListing].Enable();
          listingList.Add(listings[currentListing]);
        }
        break;
      }
      case AbilitySelectRequestType.Transpose: {
        foreach(Ability ability in abilitiesToView) {
          currentListing++;
          listings[currentListing].ReconfigureDisplay(3, "Key", true, true, false, false);
          listings[currentListing].Assign(null,
                                          ability,
                                          string.Empty + IndexToChar(currentListing) + ')');
          // An ability is selectable only when the player has an ability set that lacks it. With
          // no player set, every entry is disabled.
          if (Demon.player.abilitySet != null && Demon.player.abilitySet.Contains(ability) == false) {
            listings[currentListing].Enable();
          } else {
            listings[currentListing].Disable();
          }
          listingList.Add(listings[currentListing]);
        }
        break;
      }
      default: {
        Debug.LogError("AbilitySelectRequest.Initialize: A request of type " + type + 
                       " is not compatiable with this constructor.");
        break;
      }
    }

    _Initialize(listingList, listings[0].GenerateHeader(), footerText);
  }
}
