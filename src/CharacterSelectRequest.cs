/*
 * Fills a character select menu for many kinds of character choice, with the allowed choices
 * depending on the request type. Each Initialize overload asks ListingManager for pooled character
 * listings, walks the given characters in order, and sets up one listing per character with a key
 * prefix. It then enables or disables that listing by a rule picked from the request type. The
 * overloads differ only in the extra argument their cases need: a summoner, abilities to copy, a
 * modifier, a required ability or a brand. Every overload ends by passing the finished listings,
 * and a header built by the first listing, to the inherited _Initialize.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An MonoBehavior and SelectRequest. It asks the user to select a Character from a provided list
/// if appropriate based on a provided CharacterSelectRequestType.
/// </summary>
[AddComponentMenu("UI/Character Select Request")]
public class CharacterSelectRequest : SelectRequest {
    /// <summary>
    /// Initialize a CharacterSelectRequest.
    /// </summary>
    /// <param name="characters">The available Characters.</param>
    /// <param name="footerText">The footer text for the CharacterSelectRequest.</param>
    /// <param name="type">The type of this CharacterSelectRequest.</param>
    public void Initialize(List<Character> characters, string footerText, CharacterSelectRequestType type) {
        //Listing setup.
        List<CharacterListing> characterListings = ListingManager.RequestCharacterListings(characters.Count);
        // index starts at -1 and each loop increments it before use, so the first character uses
        // listing 0 and index always equals the character's position in characters. This indexing
        // expects the manager to return at least characters.Count listings.
        int index = -1;
        // The capacity matches the listing count because each handled case adds exactly one
        // listing per character, whether that listing ends up enabled or disabled.
        List<Listing> listings = new List<Listing>(characterListings.Count);
        
        //Initialize the CharacterSelectRequest.
        switch (type) {
            // StartingAlly applies no filter: every character is enabled.
            case CharacterSelectRequestType.StartingAlly:
                //Iterate through the characters.
                foreach (Character character in characters) {
                    ++index;
                    // In every case of this overload, ReconfigureDisplay runs before Assign, so
                    // the layout is set before the character and its key text are given to the
                    // listing.
                    characterListings[index].ReconfigureDisplay(3, "Key", true, true);
                    // Starting from string.Empty makes each + a string concatenation, so the key
                    // from IndexToChar(index) is followed by a literal ')' in the prefix text
                    // rather than being added as a number.
                    characterListings[index].Assign(character, string.Empty + IndexToChar(index) + ')');
                    characterListings[index].Enable();
                    // Listings are added in the same order as characters, so position n in
                    // listings holds the listing for characters[n].
                    listings.Add(characterListings[index]);
                }
                break;
            // DeleteDemonOverflow uses the same layout and rule as DeleteDemon: Player entries are
            // listed but disabled, and every other entry is enabled.
            case CharacterSelectRequestType.DeleteDemonOverflow:
                //Iterate through the characters.
                foreach (Character character in characters) {
                    ++index;
                    characterListings[index].ReconfigureDisplay(3, "Key", true, true, false, false, true, false, false, false, false, false, false, false, false, false, false, true);
                    characterListings[index].Assign(character, string.Empty + IndexToChar(index) + ')');
                    // A null entry is not a Player, so this test alone does not send it to
                    // Disable.
                    if(character is Player) {
                        characterListings[index].Disable();
                    }else{
                        characterListings[index].Enable();
                    }
                    listings.Add(characterListings[index]);
                }
                break;
            // CopyAbilitySource enables a character only if it is not null, is not a Player, has
            // an ability set, and has learned at least one ability. It differs from DeleteAbility
            // only in excluding the Player.
            case CharacterSelectRequestType.CopyAbilitySource:
                //Iterate through the characters.
                foreach(Character character in characters) {
                    ++index;
                    characterListings[index].ReconfigureDisplay(3, "Key", true, true);
                    characterListings[index].Assign(character, string.Empty + IndexToChar(index) + ')');
                    // The null tests come first so the && short-circuit stops before abilitySet or
                    // GetAllLearnedAbilities is read on a missing character or ability set.
                    if(character != null && character.abilitySet != null && character.abilitySet.GetAllLearnedAbilities().Count > 0 && !(character is Player)) {
                        characterListings[index].Enable();
                    }else{
                        characterListings[index].Disable();
                    }
                    listings.Add(characterListings[index]);
                }
                break;
            // Revive enables an entry when both the character and its damageable reference exist.
            // Nothing else about the character's state is checked here.
            case CharacterSelectRequestType.Revive:
                //Iterate through the characters.
                foreach(Character character in characters) {
                    ++index;
                    characterListings[index].ReconfigureDisplay(3, "Key", true, true);
                    characterListings[index].Assign(character, string.Empty + IndexToChar(index) + ')');
                    // The || short-circuit means damageable is only read when character is not
                    // null.
                    if (character == null || character.damageable == null) {
                        characterListings[index].Disable();
                    }else{
                        characterListings[index].Enable();
                    }
                    listings.Add(characterListings[index]);
                }
                break;
            // ViewParty enables every entry. It uses the same display arguments as Unsummon,
            // ProvideHealing and Summon.
            case CharacterSelectRequestType.ViewParty:
                //Iterate through the characters.
                foreach(Character character in characters) {
                    ++index;
                    characterListings[index].ReconfigureDisplay(3, "Key", true, true, false, false, true, true, false, true);
                    characterListings[index].Assign(character, string.Empty + IndexToChar(index) + ')');
                    characterListings[index].Enable();
                    listings.Add(characterListings[index]);
                }
                break;
            // Unsummon matches ViewParty exactly: same layout, and every entry is enabled.
            case CharacterSelectRequestType.Unsummon:
                //Iterate through the characters.
                foreach (Character character in characters) {
                    ++index;
                    characterListings[index].ReconfigureDisplay(3, "Key", true, true, false, false, true, true, false, true);
                    characterListings[index].Assign(character, string.Empty + IndexToChar(index) + ')');
                    characterListings[index].Enable();
                    listings.Add(characterListings[index]);
                }
                break;
            // DeleteDemon disables only Player entries. Its layout is identical to
            // DeleteDemonOverflow.
            case CharacterSelectRequestType.DeleteDemon:
                //Iterate through the characters.
                foreach(Character character in characters) {
                    ++index;
                    characterListings[index].ReconfigureDisplay(3, "Key", true, true, false, false, true, false, false, false, false, false, false, false, false, false, false, true);
                    characterListings[index].Assign(character, string.Empty + IndexToChar(index) + ')');
                    if (character is Player) {
                        characterListings[index].Disable();
                    }else{
                        characterListings[index].Enable();
                    }
                    listings.Add(characterListings[index]);
                }
                break;
            // SacrificeDemon disables only Player entries, with a shorter display argument list
            // than the other sacrifice cases.
            case CharacterSelectRequestType.SacrificeDemon:
                //Iterate through the characters.
                foreach(Character character in characters) {
                    ++index;
                    characterListings[index].ReconfigureDisplay(3, "Key", true, true, false, false, true);
                    characterListings[index].Assign(character, string.Empty + IndexToChar(index) + ')');
                    if (character is Player) {
                        characterListings[index].Disable();
                    }else{
                        characterListings[index].Enable();
                    }
                    listings.Add(characterListings[index]);
                }
                break;
            // SacrificeForModifier disables only Player entries. Its display arguments are the
            // same as CreateBrand's.
            case CharacterSelectRequestType.SacrificeForModifier:
                //Iterate through the characters.
                foreach(Character character in characters) {
                    ++index;
                    characterListings[index].ReconfigureDisplay(3, "Key", true, true, false, false, true, false, false, false, false, false, false, false, true);
                    characterListings[index].Assign(character, string.Empty + IndexToChar(index) + ')');
                    if (character is Player) {
                        characterListings[index].Disable();
                    }else{
                        characterListings[index].Enable();
                    }
                    listings.Add(characterListings[index]);
                }
                break;
            // ProvideHealing uses two stages. First, a character blocked by enchantments is
            // disabled. Otherwise the character is enabled only if it owns a usable healing
            // ability.
            case CharacterSelectRequestType.ProvideHealing:
                //Iterate through the characters.
                foreach(Character character in characters) {
                    ++index;
                    characterListings[index].ReconfigureDisplay(3, "Key", true, true, false, false, true, true, false, true);
                    characterListings[index].Assign(character, string.Empty + IndexToChar(index) + ')');
                    // A character whose enchantable holds any disabling enchantment, or a Mute
                    // enchantment, is disabled at once. The listing is added before continue
                    // because continue skips the shared Add at the end of the loop body.
                    if(character.enchantable != null) {
                        if(character.enchantable.AnyDisablingEnchantment() || character.enchantable.HasEnchantment(EnchantmentType.Mute)) {
                            characterListings[index].Disable();
                            listings.Add(characterListings[index]);
                            continue;
                        }
                    }
                    // This scan looks for an active ability with resistance type Healing that can
                    // reach a target: either its max range for this user is above 0 or its area is
                    // anything other than None. For example, a Healing ability with range 0 and a
                    // non-None area counts, but one with range 0 and area None does not.
                    bool hasHealingAbility = false;
                    if(character.abilitySet != null) {
                        // The break stops at the first qualifying ability; one is enough to enable
                        // the entry.
                        foreach(ActiveAbility ability in character.abilitySet.GetAllActiveAbilities()) {
                            if(ability.resistanceType == ResistanceType.Healing) {
                                if(ability.GetMaxRangeForUser(character) > 0 || ability.area != AreaType.None) {
                                    hasHealingAbility = true;
                                    break;
                                }
                            }
                        }
                    }
                    if(hasHealingAbility) {
                        characterListings[index].Enable();
                    }else{
                        characterListings[index].Disable();
                    }
                    listings.Add(characterListings[index]);
                }
                break;
            // DeleteAbility enables any non-null character that has learned at least one ability.
            // Unlike CopyAbilitySource, the Player is not excluded.
            case CharacterSelectRequestType.DeleteAbility:
                //Iterate through the characters.
                foreach (Character character in characters) {
                    ++index;
                    characterListings[index].ReconfigureDisplay(3, "Key", true, true);
                    characterListings[index].Assign(character, string.Empty + IndexToChar(index) + ')');
                    if(character != null && character.abilitySet != null && character.abilitySet.GetAllLearnedAbilities().Count > 0) {
                        characterListings[index].Enable();
                    }else{
                        characterListings[index].Disable();
                    }
                    listings.Add(characterListings[index]);
                }
                break;
            // Revelation enables an entry only when three things hold: the character has a passed
            // modifier, the player can afford this character's revelationCost, and the modifier
            // offers at least one ability the character lacks.
            case CharacterSelectRequestType.Revelation:
                //Iterate through the characters.
                foreach (Character character in characters) {
                    ++index;
                    characterListings[index].ReconfigureDisplay(3, "Key", true, true, false, false, true, false, false, false, false, false, false, true, false, false, false, false, true);
                    characterListings[index].Assign(character, string.Empty + IndexToChar(index) + ')');
                    
                    // The cost gate runs before the ability scan. For example, currency 50 against
                    // a revelationCost of 60 disables the entry without looking at the modifier's
                    // abilities.
                    if(character != null && character.abilitySet != null && character.passedModifier != null && Demon.player.currency >= character.abilitySet.revelationCost) {
                        bool hasRevelation = false;
                        // The modifier's abilities are compared against the character's own
                        // ability set. For example, a list of A and B with the character already
                        // holding A enables the entry. Holding both, or an empty list, leaves
                        // hasRevelation false and disables it.
                        foreach(Ability revelation in character.passedModifier.abilityList) {
                            if(!character.abilitySet.Contains(revelation)) {
                                hasRevelation = true;
                                break;
                            }
                        }
                        
                        if(hasRevelation) {
                            characterListings[index].Enable();
                        }else{
                            characterListings[index].Disable();
                        }
                    }else{
                        characterListings[index].Disable();
                    }
                    
                    listings.Add(characterListings[index]);
                }
                break;
            // SoulArmorSacrifice disables only Player entries, using its own display argument
            // list.
            case CharacterSelectRequestType.SoulArmorSacrifice:
                //Iterate through the characters.
                foreach (Character character in characters) {
                    ++index;
                    characterListings[index].ReconfigureDisplay(3, "Key", true, true, false, false, true, false, false, false, false, false, false, false, false, false, false, false, false, false, true);
                    characterListings[index].Assign(character, string.Empty + IndexToChar(index) + ')');
                    if (character is Player) {
                        characterListings[index].Disable();
                    }else{
                        characterListings[index].Enable();
                    }
                    listings.Add(characterListings[index]);
                }
                break;
            // TransposeSacrifice disables the Player. Any other character must pass a cost check,
            // must have a passed modifier, and must offer at least one ability the player does not
            // yet hold.
            case CharacterSelectRequestType.TransposeSacrifice:
                //Iterate through the characters.
                foreach (Character character in characters) {
                    ++index;
                    characterListings[index].ReconfigureDisplay(3, "Key", true, true, false, false, true, false, false, false, false, false, false, false, false, false, false, false, false, true);
                    characterListings[index].Assign(character, string.Empty + IndexToChar(index) + ')');
                    if(character is Player) {
                        characterListings[index].Disable();
                    }else{
                        // Each failing check disables the listing, adds it and continues. The add
                        // is needed here because continue skips the Add at the end of the loop;
                        // the Player branch instead falls through to that Add.
                        if(character == null || character.abilitySet == null || Demon.player.currency < character.abilitySet.transposeCost) {
                            characterListings[index].Disable();
                            listings.Add(characterListings[index]);
                            continue;
                        }
                        // A character that passes the cost check but has no passed modifier is
                        // disabled the same way.
                        if(character.passedModifier == null) {
                            characterListings[index].Disable();
                            listings.Add(characterListings[index]);
                            continue;
                        }
                        
                        // Unlike Revelation, the modifier's abilities are checked against
                        // Demon.player's ability set, not the character's own. For example, if the
                        // modifier lists A and B and the player already holds A, B is new and the
                        // entry is enabled.
                        bool hasNewAbility = false;
                        foreach(Ability ability in character.passedModifier.abilityList) {
                            if(!Demon.player.abilitySet.Contains(ability)) {
                                hasNewAbility = true;
                                break;
                            }
                        }
                        
                        if(hasNewAbility) {
                            characterListings[index].Enable();
                        }else{
                            characterListings[index].Disable();
                        }
                    }
                    listings.Add(characterListings[index]);
                }
                break;
            // ConsumeDemon disables the Player, any null character, any character without
            // attributes, and any character whose consumption would restore nothing.
            case CharacterSelectRequestType.ConsumeDemon:
                //Iterate through the characters.
                foreach (Character character in characters) {
                    ++index;
                    characterListings[index].ReconfigureDisplay(3, "Key", true, true, false, false, true, true, false, false, false, false, false, false, false, false, true);
                    characterListings[index].Assign(character, string.Empty + IndexToChar(index) + ')');
                    // A null value is not a Player, so the null test that follows still runs
                    // before attributes is read. The entry is disabled only when all three restore
                    // values are 0. For example, HP 0, max HP 0 and SP 5 leaves the entry enabled.
                    if(character is Player || character == null || character.attributes == null || 
					   (character.attributes.consumeHPRestored == 0 &&
					    character.attributes.consumeMaxHPRestored == 0 &&
					    character.attributes.consumeSPRestored == 0)) {
                        characterListings[index].Disable();
                    }else{
                        characterListings[index].Enable();
                    }
                    listings.Add(characterListings[index]);
                }
                break;
            // RemoveBrand enables a character only if it has a brandable component that currently
            // holds a brand. The Player is not excluded here.
            case CharacterSelectRequestType.RemoveBrand:
                //Iterate through the characters.
                foreach (Character character in characters) {
                    ++index;
                    characterListings[index].ReconfigureDisplay(3, "Key", true, true, false, false, true, false, false, false, false, false, false, false, false, false, false, false, false, false, false, false, true);
                    characterListings[index].Assign(character, string.Empty + IndexToChar(index) + ')');
                    if(character != null && character.brandable != null && character.brandable.brand != null) {
                        characterListings[index].Enable();
                    }else{
                        characterListings[index].Disable();
                    }
                    listings.Add(characterListings[index]);
                }
                break;
            // CreateBrand disables only Player entries. Its layout matches SacrificeForModifier.
            case CharacterSelectRequestType.CreateBrand:
                //Iterate through the characters.
                foreach (Character character in characters) {
                    ++index;
                    characterListings[index].ReconfigureDisplay(3, "Key", true, true, false, false, true, false, false, false, false, false, false, false, true);
                    characterListings[index].Assign(character, string.Empty + IndexToChar(index) + ')');
                    if(character is Player) {
                        characterListings[index].Disable();
                    }else{
                        characterListings[index].Enable();
                    }
                    listings.Add(characterListings[index]);
                }
                break;
            // For an unhandled type, the error is logged but listings stays empty and the
            // _Initialize call below still runs, taking its header from characterListings[0].
            default:
                //Error report on unhandled CharacterSelectRequestType
                Debug.LogError("CharacterSelectRequest.Initialize: A request of type " + type + " is not compatiable with this constructor.");
                break;
        }
        
        //The listings should currently be setup properly.  Initialize the rest of the SelectRequest.
        _Initialize(listings, characterListings[0].GenerateHeader(), footerText);
    }
    
    /// <summary>
    /// Initialize a CharacterSelectRequest.
    /// </summary>
    /// <param name="characters">The available Characters.</param>
    /// <param name="footerText">The footer text for the CharacterSelectRequest.</param>
    /// <param name="type">The type of this CharacterSelectRequest.</param>
    /// <param name="characterParameter">Generic Character parameter for some request types.</param>
    public void Initialize(List<Character> characters, string footerText, CharacterSelectRequestType type, Character characterParameter) {
        //Listing setup.
        List<CharacterListing> characterListings = ListingManager.RequestCharacterListings(characters.Count);
        int index = -1;
        List<Listing> listings = new List<Listing>(characterListings.Count);
        //Initialize the CharacterSelectRequest.
        switch (type) {
            // characterParameter is cast with as, so a null argument, or a Character that is not a
            // Summoner, leaves summoner null. The test below then disables every entry.
            case CharacterSelectRequestType.Summon:
                Summoner summoner = characterParameter as Summoner;
                //Iterate through the characters.
                foreach (Character character in characters) {
                    ++index;
                    characterListings[index].ReconfigureDisplay(3, "Key", true, true, false, false, true, true, false, true);
                    characterListings[index].Assign(character, string.Empty + IndexToChar(index) + ')');
                    // An entry is enabled only for a non-null, non-Player character that the
                    // summoner does not already hold as active (ActiveContains) and that is not
                    // InCriticalDanger.
                    if(summoner != null && character != null && character is Player == false && summoner.ActiveContains(character) == false && character.InCriticalDanger() == false) {
                        characterListings[index].Enable();
                    }else{
                        characterListings[index].Disable();
                    }
                    listings.Add(characterListings[index]);
                }
                break;
            // Any type other than Summon is logged, and _Initialize still runs with the empty
            // listings list.
            default:
                //Error report on unhandled CharacterSelectRequestType
                Debug.LogError("CharacterSelectRequest.Initialize: A request of type " + type + " is not compatiable with this constructor.");
                break;
        }
        
        //The listings should currently be setup properly.  Initialize the rest of the SelectRequest.
        _Initialize(listings, characterListings[0].GenerateHeader(), footerText);
    }
    
    /// <summary>
    /// Initialize a CharacterSelectRequest.
    /// </summary>
    /// <param name="characters">The available Characters.</param>
    /// <param name="footerText">The footer text for the CharacterSelectRequest.</param>
    /// <param name="type">The type of this CharacterSelectRequest.</param>
    /// <param name="abilitiesToCopy">Abilities to copy.</param>
    /// <param name="characterParameter">Generic Character parameter for some request types.</param>
    public void Initialize(List<Character> characters, string footerText, CharacterSelectRequestType type, List<Ability> abilitiesToCopy, Character characterParameter) {
        //Listing setup.
        List<CharacterListing> characterListings = ListingManager.RequestCharacterListings(characters.Count);
        int index = -1;
        List<Listing> listings = new List<Listing>(characterListings.Count);
        //Initialize the CharacterSelectRequest.
        switch (type) {
            // AbilityTrainee picks who receives the copied abilities. Each entry needs an ability
            // set, enough currency for that character's copyAbilityCost, at least one ability it
            // does not yet own, and must not be characterParameter.
            case CharacterSelectRequestType.AbilityTrainee:
                //Iterate through the characters.
                foreach (Character character in characters) {
                    ++index;
                    characterListings[index].ReconfigureDisplay(3, "Key", false, true, false, false, true, false, false, false, false, false, true, true);
                    characterListings[index].Assign(character, string.Empty + IndexToChar(index) + ')');
                    // A character failing the null or cost check is disabled and added right away,
                    // because continue skips the Add at the end of the loop. For example, currency
                    // 30 against a copyAbilityCost of 40 disables the entry.
                    if(character == null || character.abilitySet == null || Demon.player.currency < character.abilitySet.copyAbilityCost) {
                        characterListings[index].Disable();
                        listings.Add(characterListings[index]);
                        continue;
                    }
                    
                    // hasNewAbility becomes true if any ability in abilitiesToCopy is missing from
                    // the character's set. Copying A and B to a character holding only A
                    // qualifies. An empty abilitiesToCopy leaves the flag false and disables the
                    // entry.
                    bool hasNewAbility = false;
                    if(character.abilitySet != null) {
                        foreach(Ability newAbility in abilitiesToCopy) {
                            if(!character.abilitySet.Contains(newAbility)) {
                                hasNewAbility = true;
                                break;
                            }
                        }
                    }
                    
                    // characterParameter is rejected even when it would otherwise qualify, so that
                    // character can never be picked here.
                    if(hasNewAbility && character != characterParameter) {
                        characterListings[index].Enable();
                    }else{
                        characterListings[index].Disable();
                    }
                    
                    listings.Add(characterListings[index]);
                }
                break;
            // Any type other than AbilityTrainee is logged, and listings stays empty for the
            // _Initialize call below.
            default:
                //Error report on unhandled CharacterSelectRequestType
                Debug.LogError("CharacterSelectRequest.Initialize: A request of type " + type + " is not compatiable with this constructor.");
                break;
        }
        
        //The listings should currently be setup properly.  Initialize the rest of the SelectRequest.
        _Initialize(listings, characterListings[0].GenerateHeader(), footerText);
    }
    
    /// <summary>
    /// Initialize a CharacterSelectRequest.
    /// </summary>
    /// <param name="characters">The available Characters.</param>
    /// <param name="footerText">The footer text for the CharacterSelectRequest.</param>
    /// <param name="type">The type of this CharacterSelectRequest.</param>
    /// <param name="modifier">The modifier in question.</param>
    /// <param name="characterParameter">Generic Character parameter for some request types.</param>
    public void Initialize(List<Character> characters, string footerText, CharacterSelectRequestType type, CharacterModifier modifier, Character characterParameter) {
        //Listing setup.
        List<CharacterListing> characterListings = ListingManager.RequestCharacterListings(characters.Count);
        int index = -1;
        List<Listing> listings = new List<Listing>(characterListings.Count);
        //Initialize the CharacterSelectRequest.
        switch (type) {
            // ApplyModifier enables a character only if every condition holds: it is non-null, has
            // an ability set, is not a Player, is not characterParameter, has a captureable
            // component, and has a prefix equal to string.Empty.
            case CharacterSelectRequestType.ApplyModifier:
                //Iterate through the characters.
                foreach (Character character in characters) {
                    ++index;
                    characterListings[index].ReconfigureDisplay(3, "Key", true, true, false, false, true, false, false, false, false, false, false, true, false, true);
                    characterListings[index].Assign(character, string.Empty + IndexToChar(index) + ')');
                    //Give them this CharacterModifier if they are a valid target to receive one and don't already have one.
                    if (character != null && character.abilitySet != null && character is Player == false && character != characterParameter && character.captureable != null && character.prefix == string.Empty) {
                        characterListings[index].Enable();
                    }else{
                        characterListings[index].Disable();
                    }
                    listings.Add(characterListings[index]);
                }
                break;
            // Any type other than ApplyModifier is logged, and the empty listings list still goes
            // to _Initialize.
            default:
                //Error report on unhandled CharacterSelectRequestType
                Debug.LogError("CharacterSelectRequest.Initialize: A request of type " + type + " is not compatiable with this constructor.");
                break;
        }
        
        //The listings should currently be setup properly.  Initialize the rest of the SelectRequest.
        _Initialize(listings, characterListings[0].GenerateHeader(), footerText);
    }
    
    /// <summary>
    /// Initialize a CharacterSelectRequest.
    /// </summary>
    /// <param name="characters">The available Characters.</param>
    /// <param name="footerText">The footer text for the CharacterSelectRequest.</param>
    /// <param name="type">The type of this CharacterSelectRequest.</param>
    /// <param name="requiredAbility">Required ability the target must possess.</param>
    public void Initialize(List<Character> characters, string footerText, CharacterSelectRequestType type, Ability requiredAbility) {
        //Listing setup.
        List<CharacterListing> characterListings = ListingManager.RequestCharacterListings(characters.Count);
        int index = -1;
        List<Listing> listings = new List<Listing>(characterListings.Count);
        //Initialize the CharacterSelectRequest.
        switch (type) {
            // CopySpecific enables a character only if its ability set contains requiredAbility.
            // The Player is not excluded, and null characters or missing ability sets are
            // disabled.
            case CharacterSelectRequestType.CopySpecific:
                //Iterate through the characters.
                foreach (Character character in characters) {
                    ++index;
                    characterListings[index].ReconfigureDisplay(3, "Key", true, true);
                    characterListings[index].Assign(character, string.Empty + IndexToChar(index) + ')');
                    if(character != null && character.abilitySet != null && character.abilitySet.Contains(requiredAbility)) {
                        characterListings[index].Enable();
                    }else{
                        characterListings[index].Disable();
                    }
                    listings.Add(characterListings[index]);
                }
                break;
            // Any type other than CopySpecific is logged, and _Initialize still runs below with no
            // listings.
            default:
                //Error report on unhandled CharacterSelectRequestType
                Debug.LogError("CharacterSelectRequest.Initialize: A request of type " + type + " is not compatiable with this constructor.");
                break;
        }
        
        //The listings should currently be setup properly.  Initialize the rest of the SelectRequest.
        _Initialize(listings, characterListings[0].GenerateHeader(), footerText);
    }
    
    /// <summary>
    /// Initialize a CharacterSelectRequest.
    /// </summary>
    /// <param name="characters">The available Characters.</param>
    /// <param name="footerText">The footer text for the CharacterSelectRequest.</param>
    /// <param name="type">The type of this CharacterSelectRequest.</param>
    /// <param name="newBrand">The Brand to apply.</param>
    public void Initialize(List<Character> characters, string footerText, CharacterSelectRequestType type, Brand newBrand) {
        //Listing setup.
        List<CharacterListing> characterListings = ListingManager.RequestCharacterListings(characters.Count);
        int index = -1;
        List<Listing> listings = new List<Listing>(characterListings.Count);
        
        //Initialize the CharacterSelectRequest.
        switch (type) {
            // ApplyBrand checks cost per character through brandable.GetApplyBrandCost(newBrand),
            // so one brand can be affordable on one entry and not another. For example, currency
            // 100 against costs of 80 and 120 enables the first entry and disables the second.
            case CharacterSelectRequestType.ApplyBrand:
                //Iterate through the characters.
                foreach (Character character in characters) {
                    ++index;
                    characterListings[index].ReconfigureDisplay(3, "Key", true, true, false, false, true, false, false, false, false, false, false, false, false, false, false, false, false, false, false, true, true);
                    characterListings[index].Assign(character, string.Empty + IndexToChar(index) + ')');
                    // The brand is given to every listing, disabled ones included, before the
                    // enable check decides the listing's state.
                    characterListings[index].AssignBrand(newBrand);
                    
                    //Verify enough currency is available and this character can be branded first.
                    if (character == null || character.brandable == null || Demon.player.currency < character.brandable.GetApplyBrandCost(newBrand)) {
                        characterListings[index].Disable();
                    }else{
                        characterListings[index].Enable();
                    }
                    listings.Add(characterListings[index]);
                }
                break;
            // Any type other than ApplyBrand is logged, and _Initialize still runs with the empty
            // listings list and a header from the first listing.
            default:
                //Error report on unhandled CharacterSelectRequestType
                Debug.LogError("CharacterSelectRequest.Initialize: A request of type " + type + " is not compatiable with this constructor.");
                break;
        }
        
        //The listings should currently be setup properly.  Initialize the rest of the SelectRequest.
        _Initialize(listings, characterListings[0].GenerateHeader(), footerText);
    }

}
