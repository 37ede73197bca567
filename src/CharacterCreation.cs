/*
 * Runs the new-character flow as a per-frame state machine: choose a relic, then an element from
 * that relic's list, then a starting ally, then confirm on a character sheet and enter a name.
 * Update dispatches on the static state, and each Update_ method or UI callback moves the flow
 * forward or back through SetCharacterCreationState, which tears down the old state and sets up
 * the new one. The chosen indexes live in static fields, so CreatePlayer can build the final
 * player only after all three have been set. Awake must have run before any static method, since
 * they all reach the scene's component through m_instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

[AddComponentMenu("UI/Character Creation/Character Creation")]
public class CharacterCreation : MonoBehaviour
{
    /// <summary>
    /// Initialize exists only to find the UI components on the next frame; None, Complete and
    /// Aborted do nothing in Update.
    /// </summary>
    protected enum CharacterCreationState
    { None, Initialize, ChoosingRelic, ChoosingElement, ChoosingAlly, Confirmation, NameEntry, Complete, Aborted }

    /// <summary>
    /// The state and the selection indexes are static, so they are shared by every instance and
    /// persist until the next call to Start.
    /// </summary>
    protected static CharacterCreationState                 m_characterCreationState;
    protected static CharacterElementSelectRequest          m_characterElementSelectRequest;
    protected static CharacterSelectRequest                 m_characterSelectRequest;
    protected        ConfirmationRequest                    m_confirmationRequest;
    protected static RelicSelectRequest                     m_relicSelectRequest;
    /// <summary>
    /// Preview player shown on the confirmation sheet; it is created on entering Confirmation and
    /// destroyed on leaving it.
    /// </summary>
    protected static Player                                 m_characterSheetPlayer;
    /// <summary>
    /// Set in Awake; every static member reads its serialized lists through this.
    /// </summary>
    protected static CharacterCreation                      m_instance;

    /// <summary>
    /// Clones of m_startingAllies in the same order, so an index picked from this list also selects
    /// the matching template.
    /// </summary>
    protected static List<Character>                        m_previewAllies;

    /// <summary>
    /// Cycle and score come from Start and are copied onto the player built by CreatePlayer.
    /// </summary>
    protected static int                                    m_cycleNumber       = 1;
    /// <summary>
    /// -1 means no choice has been made yet; each is reset to -1 whenever its selection screen
    /// opens.
    /// </summary>
    protected static int                                    m_relicIndex        = -1;
    protected static int                                    m_elementIndex      = -1;
    protected static int                                    m_startingAllyIndex = -1;
    protected static int                                    m_startingScore     = 0;

    /// <summary>
    /// Replaced by the accepted name entry; CreatePlayer assigns it as the player's proper name.
    /// </summary>
    protected static string                                 m_playerName        = "Player";

    [SerializeField] protected List<Relic> m_relics = new List<Relic>();
    [SerializeField] protected List<Character>  m_startingAllies = new List<Character>();
    /// <summary>
    /// Not serialized: it is set to the chosen relic's element list when a relic is picked, and
    /// shares that list rather than copying it.
    /// </summary>
    protected List<CharacterElement> m_elements = new List<CharacterElement>();

    protected void Awake()
    {
        m_instance = this;
    }

    /// <summary>
    /// Linear search comparing each relic's object name; returns the first match, or null if none
    /// matches or the list is empty.
    /// </summary>
    public static Relic GetRelicByName(string name)
    {
        foreach (Relic relic in m_instance.m_relics)
        {
            if (relic.name == name)
            {
                return relic;
            }
        }
        return null;
    }

    /// <summary>
    /// Builds the final player from the preview build plus a fresh clone of the chosen ally
    /// template, so the relic, element and ally indexes must all be valid.
    /// </summary>
    public static Player CreatePlayer()
    {
        Player                  playerObject = CreatePreviewPlayer();
        // Clones the template, not the preview ally, because the preview allies are destroyed when
        // the flow completes.
        Character startingAlly    = Instantiate(m_instance.m_startingAllies[m_startingAllyIndex].gameObject).GetComponent<Character>();

        startingAlly.Initialize();
        playerObject.AddToStable(startingAlly);
        startingAlly.SetVisibilityLevel(VisibilityLevel.OutOfSight);
        // The ally joins the player's stable hidden and is also recorded in the codex.
        DemonReference.AddToCodex(startingAlly, false);

        playerObject.cycle      = m_cycleNumber;
        playerObject.score      = m_startingScore;
        playerObject.properName = m_playerName;

        return playerObject;
    }

    /// <summary>
    /// Makes one initialized, hidden clone per ally template, for display in the ally selection
    /// list.
    /// </summary>
    public static List<Character> CreatePreviewAllies()
    {
        List<Character> previewAllies = new List<Character>(m_instance.m_startingAllies.Count);

        foreach (Character sourceAlly in m_instance.m_startingAllies)
        {
            Character newAlly = Instantiate(sourceAlly.gameObject).GetComponent<Character>();
            newAlly.Initialize();
            newAlly.SetVisibilityLevel(VisibilityLevel.OutOfSight);
            previewAllies.Add(newAlly);
        }
        return previewAllies;
    }

    /// <summary>
    /// Clones the chosen relic's player prefab and applies the chosen element to it; both
    /// m_relicIndex and m_elementIndex must already be valid indexes.
    /// </summary>
    public static Player CreatePreviewPlayer()
    {
        Player playerObject         = Instantiate(m_instance.m_relics[m_relicIndex].playerObject.gameObject).GetComponent<Player>();
        CharacterElement element    = m_instance.m_relics[m_relicIndex].primaryElementChoices[m_elementIndex];

        // Also writes the relic and element names to the shared player record; the secondary
        // element is always set to "NA" here.
        Demon.player.relicName          = m_instance.m_relics[m_relicIndex].name;
        Demon.player.primaryElementName = element.displayName;
        Demon.player.secondaryElementName = "NA";

        // The element contributes both of its abilities to the new player's ability set.
        playerObject.abilitySet.AddAbility(element.firstAbility);
        playerObject.abilitySet.AddAbility(element.secondAbility);

        // resistances
        foreach (ResistanceType type in element.immunitiesGranted)
        {
            // The three lists are applied in order immune, resistant, weak, so a type listed in
            // more than one gets the weak call last.
            playerObject.resistances.SetResistanceLevel(type, ResistanceLevel.Immune);
        }
        foreach (ResistanceType type in element.resistancesGranted)
        {
            playerObject.resistances.SetResistanceLevel(type, ResistanceLevel.Resistant);
        }
        foreach (ResistanceType type in element.weaknessesAdded)
        {
            playerObject.resistances.SetResistanceLevel(type, ResistanceLevel.Weak);
        }
        // Growth bonuses are added to the prefab's existing rates, so an element growth of 2 on a
        // base rate of 5 gives 7.
        playerObject.attributes.agilityGrowthRate  += element.agilityGrowth;
        playerObject.attributes.cunningGrowthRate  += element.cunningGrowth;
        playerObject.attributes.magicGrowthRate    += element.magicGrowth;
        playerObject.attributes.strengthGrowthRate += element.strengthGrowth;
        playerObject.attributes.vitalityGrowthRate += element.vitalityGrowth;

        // Initialize runs only after the element's abilities, resistances and growth rates have
        // been applied.
        playerObject.Initialize();
        playerObject.SetVisibilityLevel(VisibilityLevel.OutOfSight);
        return playerObject;
    }

    public static bool IsAborted()
    {
        return m_characterCreationState == CharacterCreationState.Aborted;
    }

    public static bool IsComplete()
    {
        return m_characterCreationState == CharacterCreationState.Complete;
    }

    /// <summary>
    /// Leaving a state is handled first and entering the new one second, so going from Confirmation
    /// to Confirmation still destroys the old preview before a new one is made.
    /// </summary>
    protected void SetCharacterCreationState(CharacterCreationState newState)
    {
        CharacterCreationState oldState = m_characterCreationState;

        switch (oldState)
        {
            case CharacterCreationState.Confirmation:
                {
                    // Whatever follows Confirmation, the preview player built for the sheet is
                    // destroyed immediately and unused assets are released.
                    DestroyImmediate(m_characterSheetPlayer.gameObject);
                    Resources.UnloadUnusedAssets();
                }
                break;
        }

        m_characterCreationState = newState;

        switch (m_characterCreationState)
        {
            case CharacterCreationState.ChoosingRelic:
                {
                    // Clears the relic choice so indexes from an earlier pass don't linger while
                    // the relic list is shown again.
                    m_relicIndex = -1;
                    // SELECTION OF RELIC
                    m_relicSelectRequest.Initialize(m_relics, "Choose your summoning relic. (Enter: Random.)");
                    m_relicSelectRequest.SetEnterKeyFunction(SelectRequest.EnterKeyFunction.RandomValid);

                    MessageLog.Clear();
                    // A cycle of 1 or less greets a new game; later cycles report the carried
                    // score, shown divided by ten with integer division, so a score of 1234
                    // displays as 123.
                    if (m_cycleNumber <= 1)
                    {
                        MessageLog.AddMessageAndAcknowledge("Welcome to Demon.", MessageColor.VeryGood);
                        MessageLog.AddMessageAndAcknowledge("Press F1 or ? for help.", MessageColor.Tutorial);
                    }
                    else
                    {
                        MessageLog.AddMessageAndAcknowledge("Starting cycle " + m_cycleNumber + ". Your score so far is " + m_startingScore / 10 + ".", MessageColor.VeryGood);
                    }
                    MessageLog.AddMessageAndAcknowledge("Your relic determines your appearance and starting Relic Upgrades.", MessageColor.Normal);
                }
                break;

            case CharacterCreationState.ChoosingElement:
                {
                    m_elementIndex = -1;
                    // The offered elements are those of the relic chosen in the previous step.
                    m_characterElementSelectRequest.Initialize(m_elements, "Choose your starting element. (Enter: Random.)", -1);
                    m_characterElementSelectRequest.SetEnterKeyFunction(SelectRequest.EnterKeyFunction.RandomValid);
                    MessageLog.Clear();
                    MessageLog.AddMessageAndAcknowledge("Your starting element provides an ability and determines your elemental resistance and weakness.", MessageColor.Normal);
                    MessageLog.AddMessageAndAcknowledge("Mouse over an ability to see what it does. You can also press Escape to go back.", MessageColor.Tutorial);
                    MessageLog.AddMessageAndAcknowledge("Relic   : " + m_instance.m_relics[m_relicIndex].name, MessageColor.VeryGood);
                }
                break;

            case CharacterCreationState.ChoosingAlly:
                {
                    m_startingAllyIndex = -1;
                    // Lists the preview allies; the request type marks this as the starting-ally
                    // selection.
                    m_characterSelectRequest.Initialize(m_previewAllies, "Choose your starting ally. (Enter: Random.)", CharacterSelectRequestType.StartingAlly);
                    m_characterSelectRequest.SetEnterKeyFunction(SelectRequest.EnterKeyFunction.RandomValid);
                    MessageLog.Clear();
                    MessageLog.AddMessageAndAcknowledge("Allies aid you in combat, and for a price, you can also gain their abilities for yourself.", MessageColor.Normal);
                    MessageLog.AddMessageAndAcknowledge("Right-click a demon for more details. You can also press Escape to go back.", MessageColor.Tutorial);
                    MessageLog.AddMessageAndAcknowledge("Relic   : " + m_instance.m_relics[m_relicIndex].name, MessageColor.VeryGood);
                    MessageLog.AddMessageAndAcknowledge("Elements: " + m_instance.m_relics[m_relicIndex].primaryElementChoices[m_elementIndex].displayName, MessageColor.VeryGood);
                }
                break;

            case CharacterCreationState.Confirmation:
                {
                    // Loads the confirmation sheet prefab, which reports Accept or Cancel through
                    // ProcessCharacterSheetResult.
                    CharacterSheet characterSheet = ((GameObject)Instantiate(Resources.Load("Prefabs/UI/Components/ConfirmationCharacterSheet"))).GetComponent<ConfirmationCharacterSheet>();

                    m_characterSheetPlayer = CharacterCreation.CreatePreviewPlayer();
                    characterSheet.Initialize(m_characterSheetPlayer, ProcessCharacterSheetResult);

                    MessageLog.Clear();
                    MessageLog.AddMessageAndAcknowledge("Press Enter to accept, or Escape to go back.", MessageColor.Tutorial);
                    MessageLog.AddMessageAndAcknowledge("Build: " + m_instance.m_relics[m_relicIndex].shortName + "/" + m_instance.m_relics[m_relicIndex].primaryElementChoices[m_elementIndex].displayName, MessageColor.VeryGood);
                    MessageLog.AddMessageAndAcknowledge("Ally : " + GrammarUtility.Capitalize(m_startingAllies[m_startingAllyIndex].messageName), MessageColor.Good);
                }
                break;

            case CharacterCreationState.NameEntry:
                {
                    StringRequest nameRequest = ((GameObject)Instantiate(Resources.Load("Prefabs/UI/Components/StringRequest"))).GetComponent<StringRequest>();
                    // The prompt starts with the last accepted name from PlayerPrefs, or "Player"
                    // if none is saved; the result returns through ProcessNameEntryResult.
                    nameRequest.Initialize(ProcessNameEntryResult, "What is your summoner's name?", 3, 12, true, true, PlayerPrefs.GetString("LastPlayerName", "Player"));
                    MessageLog.Clear();
                }
                break;

            case CharacterCreationState.Complete:
                {
                    // The preview allies are destroyed only on completion, so they survive going
                    // back and forth between steps.
                    foreach (var p in m_previewAllies)
                    {
                        DestroyImmediate(p.gameObject);
                    }
                    m_previewAllies = null;


                    MessageLog.Clear();
                    MessageLog.AddMessage("Welcome to the Tower, " + m_playerName + "!", MessageColor.Highlight);
                    MessageLog.AddMessageAndAcknowledge("You can press F1 or ? to access the game manual.", MessageColor.Tutorial);
                    MessageLog.AddMessage("Visit demon.example to leave feedback, learn about upcoming changes, and download new builds.", MessageColor.VeryGood);
                    Resources.UnloadUnusedAssets();
                }
                break;

            // Aborting only clears the log and releases assets; callers detect it through
            // IsAborted.
            case CharacterCreationState.Aborted:
                {
                    MessageLog.Clear();
                    Resources.UnloadUnusedAssets();
                }
                break;
        }
    }

    /// <summary>
    /// Cancel returns to ally selection and Accept moves to name entry; any other response is
    /// ignored.
    /// </summary>
    public void ProcessCharacterSheetResult(CharacterSheetResponse response)
    {
        switch (response)
        {
            case CharacterSheetResponse.Cancel:
                SetCharacterCreationState(CharacterCreationState.ChoosingAlly);
                break;
            case CharacterSheetResponse.Accept:
                SetCharacterCreationState(CharacterCreationState.NameEntry);
                break;
        }
    }

    /// <summary>
    /// Answer to the exit prompt from relic selection: yes stops the state machine and quits the
    /// application, no reopens relic selection.
    /// </summary>
    public void ProcessConfirmationResult(bool confirmed)
    {
        if (confirmed)
        {
            SetCharacterCreationState(CharacterCreationState.None);
            Application.Quit();
        }
        else
        {
            SetCharacterCreationState(CharacterCreationState.ChoosingRelic);
        }
    }

    /// <summary>
    /// The string "^esc" marks an escape from the name prompt and returns to the confirmation
    /// sheet.
    /// </summary>
    public void ProcessNameEntryResult(string result)
    {
        if (result == "^esc")
        {
            SetCharacterCreationState(CharacterCreationState.Confirmation);
        }
        else
        {
            // An accepted name is kept for CreatePlayer and saved as the default for the next
            // prompt.
            m_playerName = result;
            PlayerPrefs.SetString("LastPlayerName", result);
            SetCharacterCreationState(CharacterCreationState.Complete);
        }
    }

    /// <summary>
    /// Entry point for a new run: it queues Initialize for the next Update and builds the preview
    /// allies, so the ally list is ready before ally selection opens.
    /// </summary>
    public static void Start(int cycleNumber, int startingScore)
    {
        // Entering Initialize does no setup of its own, so the cycle and score set just after are
        // in place before ChoosingRelic uses them on the next frame.
        m_instance.SetCharacterCreationState(CharacterCreationState.Initialize);
        m_cycleNumber  = cycleNumber;
        m_startingScore = startingScore;
        m_previewAllies = CreatePreviewAllies();
    }

    /// <summary>
    /// Runs the handler for the current state once per frame; Aborted has no case, so like None and
    /// Complete it does nothing.
    /// </summary>
    public void Update()
    {
        switch (m_characterCreationState)
        {
            case CharacterCreationState.None:
                break;
            case CharacterCreationState.Initialize:
                Update_Initialize();
                break;
            case CharacterCreationState.ChoosingRelic:
                Update_ChoosingRelic();
                break;
            case CharacterCreationState.ChoosingElement:
                Update_ChoosingElement();
                break;
            case CharacterCreationState.ChoosingAlly:
                Update_ChoosingAlly();
                break;
            case CharacterCreationState.Confirmation:
                Update_Confirmation();
                break;
            case CharacterCreationState.NameEntry:
                Update_NameEntry();
                break;
            case CharacterCreationState.Complete:
                break;
        }
    }

    /// <summary>
    /// Finds the three selection components in the scene only if they aren't already cached, since
    /// the static fields keep them across runs.
    /// </summary>
    public void Update_Initialize()
    {
        if (m_characterElementSelectRequest == null)
        {
            m_characterElementSelectRequest = FindObjectOfType(typeof(CharacterElementSelectRequest)) as CharacterElementSelectRequest;
        }
        if (m_characterSelectRequest == null)
        {
            m_characterSelectRequest = FindObjectOfType(typeof(CharacterSelectRequest)) as CharacterSelectRequest;
        }
        if (m_relicSelectRequest == null)
        {
            m_relicSelectRequest = FindObjectOfType(typeof(RelicSelectRequest)) as RelicSelectRequest;
        }

        // Moves on at once, so Initialize lasts a single frame.
        SetCharacterCreationState(CharacterCreationState.ChoosingRelic);
    }

    public void Update_ChoosingRelic()
    {
        // While the exit prompt is up, relic input is paused.
        if (m_confirmationRequest != null)
        {
            return;
        }

        m_relicSelectRequest.UpdateDisplay();

        if (m_relicSelectRequest.ProcessFrame())
        {
            // A listing of -1 means escape: with a valid saved game the flow aborts, otherwise the
            // player is asked whether to quit.
            if (m_relicSelectRequest.listingSelected == -1)
            {
                if (SaveManager.AnyValidSaveGame())
                {
                    SetCharacterCreationState(CharacterCreationState.Aborted);
                }
                else
                {
                    MessageLog.Clear();
                    m_confirmationRequest = ((GameObject)Instantiate(Resources.Load("Prefabs/UI/Components/ConfirmationRequest"))).GetComponent<ConfirmationRequest>();
                    m_confirmationRequest.Initialize("Exit to desktop? (Y or N)", MessageColor.Caution, true, ProcessConfirmationResult);
                }
            }
            else
            {
                // Keeping the relic's element list here lets the next state offer only that
                // relic's elements.
                m_relicIndex = m_relicSelectRequest.listingSelected;
                m_elements = m_relics[m_relicIndex].primaryElementChoices;
                SetCharacterCreationState(CharacterCreationState.ChoosingElement);
            }
        }
    }

    /// <summary>
    /// Escape goes back to relic selection; a pick stores the element index and opens ally
    /// selection.
    /// </summary>
    public void Update_ChoosingElement()
    {
        m_characterElementSelectRequest.UpdateDisplay();

        if (m_characterElementSelectRequest.ProcessFrame())
        {
            if (m_characterElementSelectRequest.listingSelected == -1)
            {
                SetCharacterCreationState(CharacterCreationState.ChoosingRelic);
            }
            else
            {
                m_elementIndex = m_characterElementSelectRequest.listingSelected;
                SetCharacterCreationState(CharacterCreationState.ChoosingAlly);
            }
        }
    }

    /// <summary>
    /// Escape goes back to element selection; a pick stores the ally index and opens the
    /// confirmation sheet.
    /// </summary>
    public void Update_ChoosingAlly()
    {
        m_characterSelectRequest.UpdateDisplay();

        if (m_characterSelectRequest.ProcessFrame())
        {
            if (m_characterSelectRequest.listingSelected == -1)
            {
                SetCharacterCreationState(CharacterCreationState.ChoosingElement);
            }
            else
            {
                m_startingAllyIndex = m_characterSelectRequest.listingSelected;
                SetCharacterCreationState(CharacterCreationState.Confirmation);
            }
        }
    }

    /// <summary>
    /// Left empty because the confirmation sheet drives this state through its callback.
    /// </summary>
    public void Update_Confirmation()
    {

    }

    /// <summary>
    /// Left empty because the name prompt drives this state through its callback.
    /// </summary>
    public void Update_NameEntry()
    {

    }
}
