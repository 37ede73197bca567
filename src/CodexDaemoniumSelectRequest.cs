using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An MonoBehavior and SelectRequest. It asks the user to select a Character from a provided list
/// if appropriate based on a provided CodexDaemoniumSelectRequestType.
/// </summary>
[AddComponentMenu("UI/Codex Daemonium Select Request")]
public class CodexDaemoniumSelectRequest : SelectRequest {
    /// <summary>
    /// Initialize the SelectRequest.
    /// </summary>
    /// <param name="characters">The characters to display in this request.</param>
    /// <param name="footerText">The footer text of this select request.</param>
    /// <param name="requestType">The type of CodexDaemoniumSelectRequest to setup.</param>
    public void Initialize(List<Character> characters, string footerText, CodexDaemoniumSelectRequestType requestType) {
        //Listing setup.
        List<CodexDaemoniumListing> codexDaemoniumListings = ListingManager.RequestCodexDaemoniumListings(characters.Count);
        int index = -1;
        List<Listing> listings = new List<Listing>(codexDaemoniumListings.Count);
        
        //Initialize the CodexDaemoniumSelectRequest.
        switch(requestType) {
            case CodexDaemoniumSelectRequestType.ViewCodex:
                // An unrecorded entry still counts in the total, so the percentage is recorded
                // entries over all entries.
                int totalDemons = characters.Count;
                int codexCounter = 0;
                //Iterate through the codex contents and inform.
                foreach (Character character in characters) {
                    ++index;
                    if(DemonReference.IsInActiveCodex(character)) {
                        codexDaemoniumListings[index].Assign(character, string.Empty + IndexToChar(index) + ')');
                        codexDaemoniumListings[index].ReconfigureDisplay(3, "Key", true, true, true, false);
                        codexDaemoniumListings[index].Enable();
                        ++codexCounter;
                    }else{
                        // Unrecorded demons get a null character, which draws a placeholder name
                        // and stays disabled despite the Enable call.
                        codexDaemoniumListings[index].Assign(null, string.Empty + IndexToChar(index) + ')');
                        codexDaemoniumListings[index].ReconfigureDisplay(3, "Key", true, true, true, false);
                        codexDaemoniumListings[index].Enable();
                    }
                    listings.Add(codexDaemoniumListings[index]);
                }
                
                //Initialize the rest of the SelectRequest.
                _Initialize(listings, codexDaemoniumListings[0].GenerateHeader(), footerText);
                
                //Pring the progress info.
                switch (OptionManager.codexDaemonium.currentSetting) {
                    case 0:
                        // Integer division rounds down, e.g. 2 of 3 recorded shows 66%; an empty
                        // list would divide by zero.
                        MessageLog.AddMessage("Your personal Codex Daemonium has recorded " + codexCounter + " demon(s) and is " + (codexCounter*100)/totalDemons + "% complete.", MessageColor.VeryGood, false);
                        break;
                    case 1:
                        MessageLog.AddMessage("Your shared Codex Daemonium has recorded " + codexCounter + " demon(s) and is " + (codexCounter*100)/totalDemons + "% complete.", MessageColor.VeryGood, false);
                        break;
                    case 2:
                        MessageLog.AddMessage("Your spoiled Codex Daemonium is, of course, absolutely complete.", MessageColor.Caution, false);
                        break;
                }
                    
                break;
            case CodexDaemoniumSelectRequestType.CallDemon:
                //List of Characters in the Codex Daemonium to iterate through.
                foreach (Character character in characters) {
                    ++index;
                    codexDaemoniumListings[index].Assign(character, string.Empty + IndexToChar(index) + ')');
                    codexDaemoniumListings[index].ReconfigureDisplay(3, "Key", true, true, true, true);
                    // A demon is callable only if the player's currency covers its call cost.
                    if(character == null || character.attributes == null || Demon.player.currency < character.attributes.callCost) {
                        codexDaemoniumListings[index].Disable();
                    }else{
                        codexDaemoniumListings[index].Enable();
                    }
                    listings.Add(codexDaemoniumListings[index]);
                }
                
                //Initialize the rest of the SelectRequest.
                _Initialize(listings, codexDaemoniumListings[0].GenerateHeader(), footerText);
                break;
        }
    }
}
