/*
 * Turns the player's keyboard and mouse input into one chosen ability use per turn, through a
 * state machine held in m_playerControllerState. ProcessFrame runs the handler for the current
 * state each frame and returns true only once the state reaches Complete; the Complete entry step
 * in SetPlayerControllerState is where Use is called on the selected ability. Choices gathered
 * along the way (ability, target cell, item, brand, and a packed list index in
 * m_selectedParameter) are checked by EvaluateAbilityTargetCombo. It queues warnings that
 * PostConfirmationMessage shows one at a time and ProcessConfirmationResult answers. Resting,
 * auto-exploring and click-to-travel loop through the Repeating state until combat, critical
 * danger or any input stops them, and a few hint and tutorial flags are saved to and loaded from
 * XML.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Component that drives the player's summoner entity and also serves as an IMainInputReceiver. It
/// pulls events with InputManager.GetNextInputEvent(this) and compares itself with
/// InputManager.TopInputRequester() before acting on mouse or hotkey input, so a dialog or selector
/// opened on top of it silences map clicks and mouse-over. Several methods cast entity to Player or
/// Summoner, or compare it with Demon.player, so this component is meant to sit on the player
/// entity.
/// </summary>
[AddComponentMenu("Entity/Components/Player Controller")]
public class PlayerController : EntityComponent, IMainInputReceiver
{
    //references other than the player entity.
    protected AbilitySelectRequest m_abilitySelectRequest;
    /// <summary>
    /// Unlike the other UI references, this one is not looked up in _Awake. A fresh
    /// ConfirmationRequest prefab is instantiated for every yes/no question (warnings and the quit
    /// prompt) and stored here, always with ProcessConfirmationResult as its callback, so the
    /// answer is interpreted by whatever state the controller is in when it arrives.
    /// </summary>
    protected ConfirmationRequest m_confirmationRequest;
    /// <summary>
    /// One selector shared by every state that picks from a list of characters: summoning,
    /// dismissing, deleting, fusing, consuming, branding, reviving and viewing the party all
    /// re-initialize it with a different list and request type. Only one of those states can be
    /// using it at a time, and each entry step rebuilds it before Process_StableSelection or
    /// Process_ViewingParty reads its listingSelected.
    /// </summary>
    protected CharacterSelectRequest m_characterSelectRequest;
    /// <summary>
    /// Serves both the codex browser and demon calling. Leaving either of those states releases it
    /// together with DemonReference, so the list must be built again on the next entry.
    /// </summary>
    protected CodexDaemoniumSelectRequest m_codexDaemoniumSelectRequest;
    protected MapViewer m_mapViewer;
    protected NetworkRequestDisplay m_networkRequestDisplay;
    protected HighScoreSelectRequest m_highScoreSelectRequest;
    protected GhostStatsSelectRequest m_ghostStatsSelectRequest;
    protected DestinationSelectRequest m_destinationSelectRequest;
    protected Tooltip m_tooltip;
    protected BrandTooltip m_brandTooltip;
    protected ItemStackSelectRequest m_itemStackSelectRequest;
    protected BrandSelectRequest m_brandSelectRequest;
    protected OptionRequest m_optionRequest;
    protected ElementReportSelectRequest m_elementReportSelectRequest;
    protected UpgradeSelectRequest m_upgradeSelectRequest;

    //state
    protected enum PlayerControllerState
    {
        /// <summary>
        /// Each value names one step of choosing the turn's action. SetPlayerControllerState runs
        /// exit work for the old value and setup work for the new one, and ProcessFrame dispatches
        /// on it. None makes ProcessFrame return false without reading any input, and Complete is
        /// the only state in which ProcessFrame reports that a turn was chosen.
        /// </summary>
        None,
        Initial,
        StableSelection,
        TargetSelection,
        AbilitySelection,
        HamburgerSelection,
        AbilitySwapFirst,
        AbilitySwapSecond,
        PortalSelection,
        ItemSelection,
        BrandSelection,
        UpgradeSelection,
        ViewingParty,
        ViewingMap,
        ViewingGhostStats,
        ViewingHighScores,
        ViewingReport,
        ViewingCodexDaemonium,
        CallDemonSelection,
        SettingOptions,
        QuitConfirmation,
        Repeating,
        Confirming,
        Complete
    }
    /// <summary>
    /// Change this through SetPlayerControllerState so the exit and entry steps run. The one direct
    /// assignment, in the resting branch of Process_Repeating, sets Complete without running the
    /// Complete entry step, so no ability Use happens for that turn.
    /// </summary>
    protected PlayerControllerState m_playerControllerState;

    /// <summary>
    /// Which automatic loop the Repeating state is running. Any value other than None makes Reset
    /// go back to Repeating after each turn, keeps the hotkey highlight in place at Complete, and
    /// stops UpdateAllySightIndicators from drawing markers. StopRepeating, any input event, and
    /// most stop conditions in Process_Repeating set it back to None.
    /// </summary>
    protected enum RepeatMode
    {
        None,
        Resting,
        Exploring,
        AutoTravel
    }

    /// <summary>
    /// Tracks what resting is currently waiting on, so Process_Repeating can announce only a change
    /// of reason. The reason is chosen in a fixed priority: active allies, then inactive allies,
    /// then the capture target, then plain waiting.
    /// </summary>
    protected enum RestState
    {
        None,
        ActiveParty,
        InactiveParty,
        CaptureTarget,
        Waiting
    }

    //data
    protected RepeatMode m_repeatMode = RepeatMode.None;
    /// <summary>
    /// Set to ActiveParty or Waiting when resting starts in ProcessRestInput, updated each resting
    /// step, and set to None when input interrupts the rest.
    /// </summary>
    protected RestState m_restState;
    /// <summary>
    /// Set when Initial is entered with an overflowing stable and the player is pushed into the
    /// transmutations menu. It suppresses the "Using ..." and "Nevermind then." messages, makes the
    /// menu suggest Delete Demon, and is cleared on the next normal Initial entry.
    /// m_forcedBrandDelete plays the same part for overflowing brands and the Brands menu.
    /// </summary>
    protected bool m_forcedDelete;
    protected bool m_forcedBrandDelete;
    /// <summary>
    /// When true, the next Process_Repeating call skips the critical-danger check once and clears
    /// the flag, so resting or travel can start even while someone is already near death. Rest,
    /// waiting and travel set it true; auto-explore sets it false so the check applies from its
    /// first repeat.
    /// </summary>
    protected bool m_firstRepeat = true;
    /// <summary>
    /// Set from outside through SetToResumeCopyAbility. The next entry into Initial consumes it and
    /// goes straight to stable selection with Copy Ability as the considered ability, under the
    /// transmutations menu.
    /// </summary>
    protected bool m_resumeCopyAbility;
    /// <summary>
    /// Abilities listed by the open hamburger menu, in display order. Process_HamburgerSelection
    /// indexes it with the selector's listing number, so it has to match what the selector shows;
    /// the HamburgerSelection entry step rebuilds it every time the menu opens.
    /// </summary>
    protected System.Collections.Generic.List<Ability> m_currentHamburgerList = new System.Collections.Generic.List<Ability>(8);
    protected Ability m_consideredAbility;
    /// <summary>
    /// The menu ability (Transmutations, Command or Brands) whose sub-menu is open. While it is
    /// non-null, entering Initial bounces straight back into HamburgerSelection, so cancelling or
    /// finishing a menu action's sub-step returns to the menu. It is cleared when the menu itself
    /// is cancelled and at Complete.
    /// </summary>
    protected Ability m_currentHamburger;
    /// <summary>
    /// Key that started the current ability choice; pressing it again during target selection fires
    /// at the cursor. Zero means no key, which is also what every normal Initial entry resets it
    /// to.
    /// </summary>
    protected UnityEngine.KeyCode m_lastHotkeyUsed = 0;
    /// <summary>
    /// Remembered after each use of a hostile ability and preferred by the auto-aim in the
    /// TargetSelection entry step, so repeated attacks start aimed at the same enemy.
    /// </summary>
    protected Character m_lastHostileCharacterTarget = null;
    /// <summary>
    /// Temporary brand object built for the refine confirmation to show the refined form next to
    /// the current one; it is destroyed when the Confirming state is left.
    /// </summary>
    protected Brand m_previewBrand;
    /// <summary>
    /// Recomputed by DetermineHints and read through the public properties below. Both are cleared
    /// near the start of each DetermineHints run that gets past the suggestions-option check, and
    /// by ClearAllHelp.
    /// </summary>
    protected bool m_recruitHintBannerNeeded;
    protected bool m_summonHintBannerNeeded;

    //input
    protected IVector2 m_lastMouseOverPosition = new IVector2(-1, -1);
    /// <summary>
    /// World-space mouse position captured when keyboard aiming starts or moves the cursor.
    /// ProcessMapMouseOver compares the current mouse against it, so a mouse that has not moved
    /// does not drag the cursor back after keyboard aiming.
    /// </summary>
    protected UnityEngine.Vector2 m_lastMouseOverWorldPosition = new UnityEngine.Vector2(-1, -1);

    //ability evaluation
    protected ActiveAbility m_selectedActiveAbility;
    protected Character m_selectedCharacter;
    protected Consumable m_selectedItem;
    protected Brand m_selectedBrand;
    /// <summary>
    /// Index chosen from a selector, or -1 for none. Two-step choices pack both picks into this one
    /// int: the first pick is stored as is and the second pick is added times 100, so the second
    /// reads back as p / 100 and the first as p - (p / 100) * 100. Example: fusing stable demon 3
    /// into demon 5 gives 503, decoded as 5 and 3. This only works while first-pick indices stay
    /// below 100.
    /// </summary>
    protected int m_selectedParameter = -1;
    /// <summary>
    /// (-1, -1) marks no target and is what a normal Initial entry resets it to. Menu-driven
    /// abilities set it to the user's own cell before evaluation.
    /// </summary>
    protected IVector2 m_selectedTargetPosition = new IVector2(-1, -1);
    /// <summary>
    /// True after keyboard aiming or on TargetSelection entry: the mouse then only retargets once
    /// it moves more than 0.1 world units or enters a new cell. A map click in target selection
    /// clears it.
    /// </summary>
    protected bool m_waitingForMouseMovement = true;

    //target indicators
    protected LandingPointIndicator m_landingPointIndicator;
    protected TargetCursor m_targetCursor;
    /// <summary>
    /// Cells in the player's sight that the selected ability can target, rebuilt on each
    /// TargetSelection entry. SetAbilityTarget uses it to decide whether the cursor is on a valid
    /// cell, and map clicks only move the aim to cells in it.
    /// </summary>
    protected System.Collections.Generic.LinkedList<IVector2> m_possibleTargets = new System.Collections.Generic.LinkedList<IVector2>();
    /// <summary>
    /// Indicator objects owned by this component. SetAbilityTarget destroys and recreates the
    /// firing-line and affected-area ones on every cursor move, while invalid-target markers live
    /// for the whole target selection and are only hidden where the affected area covers them.
    /// ClearTargetIndicators destroys all of them.
    /// </summary>
    protected System.Collections.Generic.LinkedList<AffectedAreaIndicator> m_affectedAreaIndicators = new System.Collections.Generic.LinkedList<AffectedAreaIndicator>();
    protected System.Collections.Generic.LinkedList<FiringLineIndicator> m_firingLineIndicators = new System.Collections.Generic.LinkedList<FiringLineIndicator>();
    protected System.Collections.Generic.LinkedList<InvalidTargetIndicator> m_invalidTargetIndicators = new System.Collections.Generic.LinkedList<InvalidTargetIndicator>();

    //exploration tracking
    protected bool m_autoFightDeathBan = false;
    /// <summary>
    /// Kept in step with the path by the autoTravelPath setter: the cell at the path's last node,
    /// or null when the path is empty.
    /// </summary>
    protected Cell m_autoTravelDestinationCell = null;
    protected LinkedList<IVector2> m_autoTravelPath = new LinkedList<IVector2>();
    protected bool m_explorationComplete = false;
    /// <summary>
    /// int.MaxValue serves as the "none" value here; the explorationComplete setter writes it back
    /// whenever exploration becomes complete.
    /// </summary>
    protected int m_lastExploredPoiUid = int.MaxValue;

    //confirmation tracking
    protected bool m_pingItemButton;
    protected bool m_pingTransmutationsButton;
    protected bool m_shownCopyAbility;
    protected bool m_shownFuseDemons;
    /// <summary>
    /// Why the Transmutations hotkey is being pinged. It is saved as its integer value, so
    /// reordering or inserting members would change what older saves load as.
    /// </summary>
    protected enum TransmutationSuggestion
    {
        None,
        CopyAbility,
        FuseDemons,
        UpgradeRelic,
        LevelUp
    }
    /// <summary>
    /// Saved and loaded with the game; opening the transmutations menu resets it to None together
    /// with the ping.
    /// </summary>
    protected TransmutationSuggestion m_transmutationSuggestion;
    /// <summary>
    /// Warnings that must be accepted before an ability goes through. Numbering starts at 1, so the
    /// default value 0 matches no member and would fall into the default case of
    /// PostConfirmationMessage. The order of this enum does not decide display order; the order in
    /// which EvaluateAbilityTargetCombo adds them does.
    /// </summary>
    protected enum ConfirmationType
    {
        //confirmations for attacks
        Suicidal = 1,
        FriendlyFire,
        SortOfFriendlyFire,
        RecklessFire,
        MayViolateCaptureRules,
        ViolateCaptureRules,
        RiskySummon,
        WinGame,
        ApplyModifier,
        CapturePenaltyWarning,
        AllEnemiesImmune,
        NoTargetsAndNoSource,
        HelpingEnemy,
        NoReturnLevelPortal,
        NoReturnBranchPortal,
        OneUsePortal,
        NoReturnPortalBranchAvailable,
        ReviveConfirmation,
        DeleteAbilityConfirmation,
        RevelationConfirmation,
        SoulArmor,
        TransposeSoul,
        CallDemon,
        RelicUpgrade,
        EnemyLureWaste,
        DangerousInteraction,
        SpawnEnemyWarning,
        StableConsume,
        ActiveConsume,
        ApplyBrand,
        RemoveBrand,
        DeleteBrand,
        ScanBrand,
        RefineBrand,
        CreateBrand,
        AlterSelf,
        DeleteDemon
    }
    /// <summary>
    /// First-in, first-out queue of warnings still to show: PostConfirmationMessage removes from
    /// the front, so they appear in the order EvaluateAbilityTargetCombo added them. Leaving the
    /// Confirming state clears whatever is left.
    /// </summary>
    protected System.Collections.Generic.LinkedList<ConfirmationType> m_confirmationsRequired = new System.Collections.Generic.LinkedList<ConfirmationType>();

    //hints
    protected bool m_shownPsychosiphon;
    protected bool m_shownItemZeal;
    /// <summary>
    /// Destinations shown by the quick-travel selector, in the same order, so the selector's
    /// listing index picks the matching entity in Process_PortalSelection. Interactables are added
    /// first, then portals.
    /// </summary>
    protected List<Entity> m_knownDestinations = new List<Entity>();

    //ability swap
    protected int m_abilitySwapSlot = -1;

    //helps
    protected int m_wrongKeypressesBeforeReminder = 4;
    /// <summary>
    /// Value the countdown goes back to after a reminder; with both starting at 4, every fourth
    /// unrecognized key in Initial prints the help reminder.
    /// </summary>
    protected const int k_wrongKeypressesBetweenReminders = 4;

    //out of sight indicators
    protected System.Collections.Generic.LinkedList<OutOfSightIndicator> m_outOfSightIndicators = new System.Collections.Generic.LinkedList<OutOfSightIndicator>();

    //InputReceiver
    //reacting to input

    public bool autoFightDeathBan
    {
        // Read and set from outside this class; every Complete entry resets it to false, so a
        // value set elsewhere lasts only until the next ability use.
        get { return m_autoFightDeathBan; }
        set { m_autoFightDeathBan = value; }
    }

    /// <summary>
    /// Assign through this property rather than the field so the destination cell stays consistent
    /// with the path. The setter reads Count at once, so the assigned list has to be non-null.
    /// </summary>
    protected LinkedList<IVector2> autoTravelPath
    {
        get { return m_autoTravelPath; }
        set
        {
            m_autoTravelPath = value;
            if (m_autoTravelPath.Count > 0)
            {
                // The last node is the final step of the path, so its cell is the travel
                // destination.
                m_autoTravelDestinationCell = Demon.activeLevel.GetCell(m_autoTravelPath.Last.Value);
            }
            else
            {
                m_autoTravelDestinationCell = null;
            }
        }
    }

    /// <summary>
    /// Setting the same value again does nothing. Switching to true also forgets the last explored
    /// point of interest by writing int.MaxValue, and using a portal sets it back to false at
    /// Complete.
    /// </summary>
    protected bool explorationComplete
    {
        get { return m_explorationComplete; }
        set
        {
            if (m_explorationComplete == value)
            {
                return;
            }

            m_explorationComplete = value;
            if (m_explorationComplete)
            {
                m_lastExploredPoiUid = int.MaxValue;
            }
        }
    }

    /// <summary>
    /// True only when idle in Initial and this receiver is on top of the input stack, so an open
    /// dialog, sheet or selector makes it false even while the state is still Initial.
    /// </summary>
    public bool inInitialState
    {
        get
        {
            if (m_playerControllerState == PlayerControllerState.Initial && InputManager.TopInputRequester().Equals(this))
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// True whenever any automatic loop (resting, exploring, auto travel) is active, whatever the
    /// current state.
    /// </summary>
    public bool repeating { get { return m_repeatMode != RepeatMode.None; } }

    public bool recruitHintBannerNeeded { get { return m_recruitHintBannerNeeded; } }
    public bool summonHintBannerNeeded { get { return m_summonHintBannerNeeded; } }

    //MonoBehaviour overrides

    public override void _Awake()
    {
        // Looks up each scene-wide UI component once. UnityEngine.Object.FindObjectOfType returns
        // null when no active object of the type exists, and the process methods that use these
        // references call them directly, so the scene is expected to hold one of each.
        m_abilitySelectRequest = UnityEngine.Object.FindObjectOfType(typeof(AbilitySelectRequest)) as AbilitySelectRequest;
        m_characterSelectRequest = UnityEngine.Object.FindObjectOfType(typeof(CharacterSelectRequest)) as CharacterSelectRequest;
        m_codexDaemoniumSelectRequest = UnityEngine.Object.FindObjectOfType(typeof(CodexDaemoniumSelectRequest)) as CodexDaemoniumSelectRequest;
        m_highScoreSelectRequest = UnityEngine.Object.FindObjectOfType(typeof(HighScoreSelectRequest)) as HighScoreSelectRequest;
        m_ghostStatsSelectRequest = UnityEngine.Object.FindObjectOfType(typeof(GhostStatsSelectRequest)) as GhostStatsSelectRequest;
        m_itemStackSelectRequest = UnityEngine.Object.FindObjectOfType(typeof(ItemStackSelectRequest)) as ItemStackSelectRequest;
        m_brandSelectRequest = UnityEngine.Object.FindObjectOfType(typeof(BrandSelectRequest)) as BrandSelectRequest;
        m_optionRequest = UnityEngine.Object.FindObjectOfType(typeof(OptionRequest)) as OptionRequest;
        m_upgradeSelectRequest = UnityEngine.Object.FindObjectOfType(typeof(UpgradeSelectRequest)) as UpgradeSelectRequest;

        m_mapViewer = UnityEngine.Object.FindObjectOfType(typeof(MapViewer)) as MapViewer;
        m_networkRequestDisplay = UnityEngine.Object.FindObjectOfType(typeof(NetworkRequestDisplay)) as NetworkRequestDisplay;
        m_destinationSelectRequest = UnityEngine.Object.FindObjectOfType(typeof(DestinationSelectRequest)) as DestinationSelectRequest;
        m_elementReportSelectRequest = UnityEngine.Object.FindObjectOfType(typeof(ElementReportSelectRequest)) as ElementReportSelectRequest;
        m_tooltip = UnityEngine.Object.FindObjectOfType(typeof(Tooltip)) as Tooltip;
        m_brandTooltip = UnityEngine.Object.FindObjectOfType(typeof(BrandTooltip)) as BrandTooltip;
    }

    /// <summary>
    /// Clears both hint banners and the hotkey highlight, except that a Transmutations highlight
    /// raised for unspent bonus points (the LevelUp suggestion) is left on. Process_SettingOptions
    /// calls this when suggestions are switched off, so level-up reminders survive that switch.
    /// </summary>
    public void ClearAllHelp()
    {
        m_recruitHintBannerNeeded = false;
        m_summonHintBannerNeeded = false;
        if (HotkeyButton.m_heyUseMeAbility == CommonAbilitySet.Get(CommonAbilityId.Transmutations) && m_transmutationSuggestion == TransmutationSuggestion.LevelUp)
        {
            return;
        }
        HotkeyButton.SetHeyUseMeAbility(null);
    }

    /// <summary>
    /// Maps a key event to one of eight grid directions: arrow keys, Home, End, PageUp, PageDown
    /// and the numpad, plus the vi letters. Keys not listed, including Keypad5, Comma and Period,
    /// give GridDirection.None.
    /// </summary>
    public GridDirection GetDirectionalInput(UnityEngine.Event inputEvent)
    {
        // With vi keys turned off the letters must not move, so they are cut off here before the
        // switch, which lists them unconditionally.
        if (OptionManager.viKeys.setting == YesOrNoOption.Setting.No)
        {
            if (inputEvent.keyCode == UnityEngine.KeyCode.Y
                || inputEvent.keyCode == UnityEngine.KeyCode.K
                || inputEvent.keyCode == UnityEngine.KeyCode.U
                || inputEvent.keyCode == UnityEngine.KeyCode.L
                || inputEvent.keyCode == UnityEngine.KeyCode.N
                || inputEvent.keyCode == UnityEngine.KeyCode.J
                || inputEvent.keyCode == UnityEngine.KeyCode.B
                || inputEvent.keyCode == UnityEngine.KeyCode.H)
            {
                return GridDirection.None;
            }
        }

        // Numpad layout around 5: Keypad7 is northwest, Keypad8 north, Keypad9 northeast, and so
        // on. Each direction has three keys; for example Keypad3, PageDown and N all give
        // Southeast.
        switch (inputEvent.keyCode)
        {
            case UnityEngine.KeyCode.Home:
            case UnityEngine.KeyCode.Y:
            case UnityEngine.KeyCode.Keypad7:
                return GridDirection.Northwest;

            case UnityEngine.KeyCode.UpArrow:
            case UnityEngine.KeyCode.K:
            case UnityEngine.KeyCode.Keypad8:
                return GridDirection.North;

            case UnityEngine.KeyCode.PageUp:
            case UnityEngine.KeyCode.U:
            case UnityEngine.KeyCode.Keypad9:
                return GridDirection.Northeast;

            case UnityEngine.KeyCode.RightArrow:
            case UnityEngine.KeyCode.L:
            case UnityEngine.KeyCode.Keypad6:
                return GridDirection.East;

            case UnityEngine.KeyCode.PageDown:
            case UnityEngine.KeyCode.N:
            case UnityEngine.KeyCode.Keypad3:
                return GridDirection.Southeast;

            case UnityEngine.KeyCode.DownArrow:
            case UnityEngine.KeyCode.J:
            case UnityEngine.KeyCode.Keypad2:
                return GridDirection.South;

            case UnityEngine.KeyCode.End:
            case UnityEngine.KeyCode.B:
            case UnityEngine.KeyCode.Keypad1:
                return GridDirection.Southwest;

            case UnityEngine.KeyCode.LeftArrow:
            case UnityEngine.KeyCode.H:
            case UnityEngine.KeyCode.Keypad4:
                return GridDirection.West;
            default:
                break;
        }

        return GridDirection.None;
    }

    /// <summary>
    /// Returns the neighbouring cell in the key's direction. For a key that maps to None, such as
    /// Keypad5, Period or Comma, the start position comes back unchanged, which
    /// ProcessMapPositionSelection then treats as a pass on the spot.
    /// </summary>
    public IVector2 ApplyDirectionalInput(IVector2 startPosition, UnityEngine.Event inputEvent)
    {
        IVector2 finalPosition = startPosition;
        finalPosition.ApplyDirection(GetDirectionalInput(inputEvent));
        return finalPosition;
    }

    /// <summary>
    /// Shared ending for every path that has settled on an ability and a target. It evaluates the
    /// warnings into m_confirmationsRequired, then goes to Complete, where the ability is used, if
    /// there are none, or to Confirming, whose entry step posts the first warning. Callers must set
    /// m_selectedActiveAbility and m_selectedTargetPosition first.
    /// </summary>
    protected void ConfirmSelectedAbilityTargetCombo()
    {
        m_confirmationsRequired = EvaluateAbilityTargetCombo(m_selectedActiveAbility, m_selectedTargetPosition);

        if (m_confirmationsRequired.Count == 0)
        {
            SetPlayerControllerState(PlayerControllerState.Complete);
        }
        else
        {
            SetPlayerControllerState(PlayerControllerState.Confirming);
        }
    }

    /// <summary>
    /// Decides which hotkey to highlight as a suggestion and sets the recruit and summon banner
    /// flags; returns null for no highlight. It is called on normal Initial entry and when the
    /// suggestions option is switched on. It has side effects beyond its result: the transmutation
    /// ping flags and the m_shown tutorial flags are set or withdrawn here, and those are saved
    /// with the game.
    /// </summary>
    protected Ability DetermineHints()
    {
        // With suggestions off, only the level-up reason can still start a Transmutations ping,
        // and a ping already running keeps the button highlighted. The banner flags are left
        // untouched on this path.
        if (OptionManager.showSuggestions.setting == YesOrNoOption.Setting.No)
        {
            if (!m_pingTransmutationsButton
                && Demon.player.attributes.bonusPoints > 0)
            {
                m_pingTransmutationsButton = true;
                m_transmutationSuggestion = TransmutationSuggestion.LevelUp;
            }

            if (m_pingTransmutationsButton)
            {
                return CommonAbilitySet.Get(CommonAbilityId.Transmutations);
            }
            return null;
        }

        bool inCombat = IsPartyInCombat();
        // mustResummon: fewer allies are out than the player wants out.
        bool mustResummon = Demon.player.actives.Count < Demon.player.desiredActives;
        bool canResummon = false;
        bool linkablePresent = false;

        m_recruitHintBannerNeeded = false;
        m_summonHintBannerNeeded = false;

        if (!Demon.player.IsAlive())
        {
            return null;
        }

        // Only when allies are missing: prefer the summon banner if a stable demon is ready to
        // come out (out of decay); otherwise, with room in the stable and no link in progress,
        // look for a visible demon that could be linked right now with no capture problem.
        if (mustResummon)
        {
            LinkedList<Character> charactersOutOfDecay;
            LinkedList<Character> charactersNotOutOfDecay;
            Demon.player.GetAdvisableSummonables(out charactersOutOfDecay, out charactersNotOutOfDecay);

            if (charactersOutOfDecay.Count > 0)
            {
                canResummon = true;
            }

            if (canResummon)
            {
                // A capture target that forbids summoning suppresses the summon banner, which in
                // turn suppresses the Summon highlight further down, since that needs both
                // canResummon and the banner.
                if (Demon.player.captureTarget == null || (!Demon.player.captureTarget.forbidSummoning))
                {
                    m_summonHintBannerNeeded = true;
                }
            }
            else if (Demon.player.stableCount < Demon.player.stableSize
                     && Demon.player.captureTarget == null)
            {
                LinkedList<Character> visibleCharacters = Demon.player.sightTracker.GetAllVisibleCharacters();
                foreach (Character character in visibleCharacters)
                {
                    if (character.captureable != null && character.captureable.valid == CaptureValidityResult.NoProblem)
                    {
                        linkablePresent = true;
                        m_recruitHintBannerNeeded = true;
                        break;
                    }
                }
            }
        }

        // During a patience-type capture no hotkey is suggested at all, though the banner flags
        // set above stay as they are.
        if (Demon.player.captureTarget is PatienceCaptureable)
        {
            return null;
        }

        // Priority order for highlights from here: Unsummon for an active ally in danger, then
        // Summon, then Link, and only outside combat the Transmutations and Use Item pings.
        foreach (Character active in Demon.player.actives)
        {
            if (active.InDanger())
            {
                return CommonAbilitySet.Get(CommonAbilityId.Unsummon);
            }
        }

        if (canResummon && m_summonHintBannerNeeded)
        {
            return CommonAbilitySet.Get(CommonAbilityId.Summon);
        }

        if (linkablePresent)
        {
            return CommonAbilitySet.Get(CommonAbilityId.Link);
        }

        // Out-of-combat ping reasons are tried in priority order and each is skipped once a ping
        // is already set, so at most one reason is chosen: bonus points, then 15 or more upgrade
        // points, then the copy and fuse tutorials. Each tutorial is offered once, tracked by
        // m_shownCopyAbility and m_shownFuseDemons.
        if (!inCombat)
        {
            if (!m_pingTransmutationsButton
                && Demon.player.attributes.bonusPoints > 0)
            {
                m_pingTransmutationsButton = true;
                m_transmutationSuggestion = TransmutationSuggestion.LevelUp;
            }

            if (!m_pingTransmutationsButton
                && Demon.player.upgradePoints >= 15)
            {
                m_pingTransmutationsButton = true;
                m_transmutationSuggestion = TransmutationSuggestion.UpgradeRelic;
            }

            if (!m_pingTransmutationsButton
                && !m_shownCopyAbility
                && IsCopyAbilityTutorialValid())
            {
                m_shownCopyAbility = true;
                m_pingTransmutationsButton = true;
                m_transmutationSuggestion = TransmutationSuggestion.CopyAbility;
            }

            if (!m_pingTransmutationsButton
                && !m_shownFuseDemons
                && IsFuseDemonsTutorialValid())
            {
                m_shownFuseDemons = true;
                m_pingTransmutationsButton = true;
                m_transmutationSuggestion = TransmutationSuggestion.FuseDemons;
            }

            // A tutorial ping whose condition no longer holds, for example after the currency was
            // spent, is withdrawn and its shown flag cleared, so the tutorial can be offered again
            // later.
            if (m_pingTransmutationsButton)
            {
                if (m_transmutationSuggestion == TransmutationSuggestion.CopyAbility && !IsCopyAbilityTutorialValid())
                {
                    m_shownCopyAbility = false;
                    m_pingTransmutationsButton = false;
                    m_transmutationSuggestion = TransmutationSuggestion.None;
                }
                else if (m_transmutationSuggestion == TransmutationSuggestion.FuseDemons && !IsFuseDemonsTutorialValid())
                {
                    m_shownFuseDemons = false;
                    m_pingTransmutationsButton = false;
                    m_transmutationSuggestion = TransmutationSuggestion.None;
                }
            }

            if (m_pingTransmutationsButton)
            {
                return CommonAbilitySet.Get(CommonAbilityId.Transmutations);
            }
            else if (m_pingItemButton)
            {
                // The item ping set by FirstItemFound lasts until the player opens items or the
                // inventory becomes empty; an empty or missing inventory clears it here.
                if (Demon.player.inventory == null
                    || Demon.player.inventory.carriedItems.Count <= 0)
                {
                    m_pingItemButton = false;
                }
                else
                {
                    return CommonAbilitySet.Get(CommonAbilityId.UseItem);
                }
            }
        }

        return null;
    }

    /// <summary>
    /// The Copy Ability tutorial applies when the player has at least one stable demon and 1.5
    /// times the copy cost. Example: a copy cost of 200 needs currency of 300 or more, so 299
    /// fails.
    /// </summary>
    protected bool IsCopyAbilityTutorialValid()
    {
        if (Demon.player.currency < Demon.player.abilitySet.copyAbilityCost * 1.5f)
        {
            return false;
        }
        if (Demon.player.stableCount <= 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// The fuse tutorial needs at least two stable demons, and one of them whose fuse price
    /// (modifyCost) is positive and affordable with the same 1.5 margin. Example: modifyCost 100
    /// needs currency of 150; a demon with modifyCost 0 never qualifies.
    /// </summary>
    protected bool IsFuseDemonsTutorialValid()
    {
        if (Demon.player.stableCount <= 1)
        {
            return false;
        }
        foreach (Character ally in Demon.player.stable)
        {
            if (ally.abilitySet != null
                && ally.abilitySet.modifyCost > 0
                && Demon.player.currency >= ally.abilitySet.modifyCost * 1.5f)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Builds the list of warnings for using an ability at a target cell, in the order they will be
    /// shown. It is also run for every candidate cell during the TargetSelection auto-aim, where
    /// any non-empty result rules the cell out, and it only reads state. The ability-specific
    /// checks at the end read m_selectedParameter, so for summoning and consuming the stable index
    /// must already be chosen.
    /// </summary>
    protected System.Collections.Generic.LinkedList<ConfirmationType> EvaluateAbilityTargetCombo(ActiveAbility activeAbility, IVector2 targetPosition)
    {
        System.Collections.Generic.LinkedList<ConfirmationType> resultList = new System.Collections.Generic.LinkedList<ConfirmationType>();

        // Predicted positions follow the firing line. The first is where the ability lands; later
        // ones are treated below as cells it may reach only after missing the first target,
        // matching the reckless-fire message.
        System.Collections.Generic.LinkedList<IVector2> predictedTargetPositions = activeAbility.PredictTargetPositions(entity, targetPosition, activeAbility.GetFiringLine(entity, targetPosition));
        System.Collections.Generic.LinkedList<Entity> predictedTargetEntities = new System.Collections.Generic.LinkedList<Entity>();

        System.Collections.Generic.LinkedList<Effect> effects = new System.Collections.Generic.LinkedList<Effect>(activeAbility.effects);
        System.Collections.Generic.LinkedList<Effect> userFacingList = new System.Collections.Generic.LinkedList<Effect>();
        // Only effects the user aims count for friendly-fire checks: automatic effects are dropped
        // unless their target method is random.
        foreach (Effect effect in effects)
        {
            AutoAbilityEffect aae = effect as AutoAbilityEffect;
            if (aae == null || aae.targetMethod == AutoAbilityTargetMethod.UseRandom)
            {
                userFacingList.AddLast(effect);
            }
        }

        bool firing = true;
        bool allEnemiesImmune = true;
        bool hostilesPresent = false;
        bool anythingAffected = false;
        // A source effect acts on the user, so such an ability always affects something and never
        // gets the no-targets warning.
        foreach (Effect effect in activeAbility.effects)
        {
            if (effect.sourceEffect)
            {
                anythingAffected = true;
                break;
            }
        }

        foreach (IVector2 p in predictedTargetPositions)
        {
            // Entities are recomputed for each predicted position; after the loop this variable
            // holds only those of the last position.
            predictedTargetEntities = activeAbility.GetTargetEntities(entity, p);

            if (predictedTargetEntities.Count > 0)
            {
                anythingAffected = true;
            }

            // Abilities marked alwaysSafe skip every per-entity warning, though they can still get
            // the no-targets, capture and ability-specific ones.
            if (!activeAbility.alwaysSafe)
            {
                foreach (Entity e in predictedTargetEntities)
                {
                    // Immune entities are ignored for all warnings, so hitting an immune ally
                    // raises no friendly-fire prompt.
                    if (e.resistances != null
                        && e.resistances.GetResistanceLevel(activeAbility.resistanceType) == ResistanceLevel.Immune)
                    {
                        continue;
                    }

                    if (entity.GetReaction(e) == Reaction.Hostile)
                    {
                        allEnemiesImmune = false;
                    }

                    if (entity.GetReaction(e) == Reaction.Hostile)
                    {
                        hostilesPresent = true;
                    }

                    foreach (Effect effect in userFacingList)
                    {
                        if (effect.sourceEffect)
                        {
                            continue;
                        }

                        // Hostile effects: on the first position (firing), hitting yourself, an
                        // ally or a non-combatant each adds its own warning once. On later
                        // positions all three cases collapse into a single RecklessFire, added
                        // only when the reckless warning option is Yes.
                        if (effect.hostile)
                        {
                            if (e == entity)
                            {
                                if (firing && !resultList.Contains(ConfirmationType.Suicidal))
                                {
                                    resultList.AddLast(ConfirmationType.Suicidal);
                                }
                                else if (!firing && !resultList.Contains(ConfirmationType.RecklessFire) && OptionManager.recklessWarning.setting == YesOrNoOption.Setting.Yes)
                                {
                                    resultList.AddLast(ConfirmationType.RecklessFire);
                                }
                            }
                            else if (e.faction == Faction.Player)
                            {
                                if (firing && !resultList.Contains(ConfirmationType.FriendlyFire))
                                {
                                    resultList.AddLast(ConfirmationType.FriendlyFire);
                                }
                                else if (!firing && !resultList.Contains(ConfirmationType.RecklessFire) && OptionManager.recklessWarning.setting == YesOrNoOption.Setting.Yes)
                                {
                                    resultList.AddLast(ConfirmationType.RecklessFire);
                                }
                            }
                            else if (e.faction == Faction.NonCombatant)
                            {
                                if (firing && !resultList.Contains(ConfirmationType.SortOfFriendlyFire))
                                {
                                    resultList.AddLast(ConfirmationType.SortOfFriendlyFire);
                                }
                                else if (!firing && !resultList.Contains(ConfirmationType.RecklessFire) && OptionManager.recklessWarning.setting == YesOrNoOption.Setting.Yes)
                                {
                                    resultList.AddLast(ConfirmationType.RecklessFire);
                                }
                            }
                        }
                        else if (effect.helpful)
                        {
                            if (entity.GetReaction(e) == Reaction.Hostile
                                && firing
                                && !resultList.Contains(ConfirmationType.HelpingEnemy))
                            {
                                resultList.AddLast(ConfirmationType.HelpingEnemy);
                            }
                        }
                    }
                }
            }

            if (activeAbility.hostile && allEnemiesImmune && hostilesPresent && !resultList.Contains(ConfirmationType.AllEnemiesImmune))
            {
                resultList.AddLast(ConfirmationType.AllEnemiesImmune);
            }

            // Every position after the first counts as a possible spill-over rather than the
            // intended hit.
            firing = false;
        }

        // Added once after the loop when no source effect exists and no entity at any predicted
        // position is affected.
        if (!anythingAffected
            && !resultList.Contains(ConfirmationType.NoTargetsAndNoSource))
        {
            resultList.AddLast(ConfirmationType.NoTargetsAndNoSource);
        }

        // Only the player's own use is checked against the current link attempt, and the capture
        // target judges all predicted positions. AimRisk gives the milder warning and
        // CertainViolation the stronger one; other results add nothing.
        if (entity == Demon.player && Demon.player.captureTarget != null)
        {
            CaptureAbilityEvaluationResult testResult = Demon.player.captureTarget.FullyEvaluateAbilityUse(activeAbility, entity, predictedTargetPositions);
            switch (testResult)
            {
                default:
                    break;
                case CaptureAbilityEvaluationResult.AimRisk:
                    resultList.AddLast(ConfirmationType.MayViolateCaptureRules);
                    break;
                case CaptureAbilityEvaluationResult.CertainViolation:
                    resultList.AddLast(ConfirmationType.ViolateCaptureRules);
                    break;
            }
        }

        // Summoning a stable demon at 40 percent health or less while the party is in combat asks
        // first. m_selectedParameter is used as a stable index here, so it must already hold the
        // chosen demon.
        if (activeAbility is SummonAbility
            && Demon.player.stable[m_selectedParameter].damageable != null
            && Demon.player.stable[m_selectedParameter].damageable.percentHealth <= 40
            && IsPartyInCombat() != null)
        {
            resultList.AddLast(ConfirmationType.RiskySummon);
        }

        // Portal warnings look at the portal on the target cell. Only IntoBranch, DownLevel and
        // OutOfBranch types are singled out; other types with noReturnWarning fall through to the
        // level warning.
        if (activeAbility is UsePortalAbility)
        {
            Portal portal = Demon.activeLevel.GetCell(targetPosition).portal;
            if (portal != null)
            {
                if (portal.victoryPortal)
                {
                    resultList.AddLast(ConfirmationType.WinGame);
                }
                if (portal.noReturnWarning)
                {
                    // The level counts as a fork when some other portal on it leads into a branch.
                    // Leaving such a level downward or out of a branch then gets the strongest
                    // warning, which the portal warnings option cannot suppress.
                    bool isOnForkedPath = false;
                    foreach (Portal other in Demon.activeLevel.portals)
                    {
                        if (other != portal && other.portalType == Portal.PortalType.IntoBranch)
                        {
                            isOnForkedPath = true;
                            break;
                        }
                    }
                    if (isOnForkedPath
                        && (portal.portalType == Portal.PortalType.DownLevel
                            || portal.portalType == Portal.PortalType.OutOfBranch))
                    {
                        resultList.AddLast(ConfirmationType.NoReturnPortalBranchAvailable);
                    }
                    else if (portal.portalType == Portal.PortalType.IntoBranch)
                    {
                        // Entering a branch and generic one-way level exits can be silenced by the
                        // portal warnings option; leaving a branch always warns.
                        if(!OptionManager.portalWarnings.suppressMostPortalWarnings)
                        {
                            resultList.AddLast(ConfirmationType.NoReturnBranchPortal);
                        }
                    }
                    else if (portal.portalType == Portal.PortalType.OutOfBranch)
                    {
                        resultList.AddLast(ConfirmationType.NoReturnBranchPortal);
                    }
                    else if (!OptionManager.portalWarnings.suppressMostPortalWarnings)
                    {
                        resultList.AddLast(ConfirmationType.NoReturnLevelPortal);
                    }
                }
                if (portal.closeOnUse
                    && !OptionManager.portalWarnings.suppressMostPortalWarnings)
                {
                    resultList.AddLast(ConfirmationType.OneUsePortal);
                }
                // Warns when the player owns the enemy lure upgrade, the lure cooldown is at zero,
                // and the destination level has not been created yet, matching the "not used Enemy
                // Lure yet" message.
                if (Demon.player.HasUpgradeFlag(UpgradeFlag.EnemyLure)
                    && entity.abilitySet != null
                    && entity.abilitySet.GetCooldownAmount(CooldownType.Lure) <= 0
                     && !DungeonManager.createdLevels.Contains(portal.destinationLevel))
                {
                    resultList.AddLast(ConfirmationType.EnemyLureWaste);
                }
            }
        }

        // Abilities from here on always ask, whatever the target. Several of these become
        // character-sheet previews in PostConfirmationMessage rather than yes/no text.
        if (activeAbility is FuseDemonsAbility)
        {
            resultList.AddLast(ConfirmationType.ApplyModifier);
        }

        if (activeAbility is ReviveDemonAbility)
        {
            resultList.AddLast(ConfirmationType.ReviveConfirmation);
        }

        if (activeAbility is DeleteAbilityAbility)
        {
            resultList.AddLast(ConfirmationType.DeleteAbilityConfirmation);
        }

        if (activeAbility is DeleteDemonAbility)
        {
            resultList.AddLast(ConfirmationType.DeleteDemon);
        }

        if (activeAbility is RevelationAbility)
        {
            resultList.AddLast(ConfirmationType.RevelationConfirmation);
        }
        if (activeAbility is SoulArmorAbility)
        {
            resultList.AddLast(ConfirmationType.SoulArmor);
        }
        if (activeAbility is TransposeSoulAbility)
        {
            resultList.AddLast(ConfirmationType.TransposeSoul);
        }
        if (activeAbility is CallDemonAbility)
        {
            resultList.AddLast(ConfirmationType.CallDemon);
        }
        if (activeAbility is UpgradeRelicAbility)
        {
            resultList.AddLast(ConfirmationType.RelicUpgrade);
        }
        // Linking asks only when failing this target's capture carries a serious penalty.
        if (activeAbility is LinkAbility)
        {
            Character linkTarget = Demon.activeLevel.GetCell(targetPosition).character;
            if (linkTarget != null && linkTarget.captureable != null)
            {
                if(linkTarget.captureable.hasSeriousPenalty)
                {
                    resultList.AddLast(ConfirmationType.CapturePenaltyWarning);
                }
            }
        }
        if (activeAbility is InteractAbility)
        {
            Interactable interactTarget = Demon.activeLevel.GetCell(targetPosition).interactable;
            if(interactTarget != null)
            {
                if(interactTarget.knownDanger)
                {
                    resultList.AddLast(ConfirmationType.DangerousInteraction);
                }
            }
        }
        if(activeAbility is EnemyLureAbility)
        {
            resultList.AddLast(ConfirmationType.SpawnEnemyWarning);
        }
        // Consume always asks, and asks a second time if the chosen stable demon is currently
        // summoned; the two prompts are shown in that order.
        if(activeAbility is ConsumeDemonAbility)
        {
            resultList.AddLast(ConfirmationType.StableConsume);
            if(Demon.player.actives.Contains(Demon.player.stable[m_selectedParameter]))
            {
                resultList.AddLast(ConfirmationType.ActiveConsume);
            }
        }
        if (activeAbility is ApplyBrandAbility)
        {
            resultList.AddLast(ConfirmationType.ApplyBrand);
        }
        if (activeAbility is RemoveBrandAbility)
        {
            resultList.AddLast(ConfirmationType.RemoveBrand);
        }
        if (activeAbility is DeleteBrandAbility)
        {
            resultList.AddLast(ConfirmationType.DeleteBrand);
        }
        if (activeAbility is ScanBrandAbility)
        {
            resultList.AddLast(ConfirmationType.ScanBrand);
        }
        if (activeAbility is RefineBrandAbility)
        {
            resultList.AddLast(ConfirmationType.RefineBrand);
        }
        if (activeAbility is CreateBrandAbility)
        {
            resultList.AddLast(ConfirmationType.CreateBrand);
        }
        if (activeAbility is AlterSelfAbility)
        {
            resultList.AddLast(ConfirmationType.AlterSelf);
        }

        return resultList;
    }

    /// <summary>
    /// Checks whether m_consideredAbility can be used now and routes to the next step. Each failed
    /// check logs a reason and returns to Initial, which resets the selection. A passing ability
    /// becomes m_selectedActiveAbility and is sent to the selector state it needs, straight to
    /// evaluation for self-only abilities, or to target selection. A null considered ability does
    /// nothing, which lets Process_Initial call this after keys that picked no ability.
    /// </summary>
    public void EvaluateConsideredAbility()
    {
        if (m_consideredAbility == null)
        {
            return;
        }

        if (m_consideredAbility is PassiveAbility)
        {
            MessageLog.AddMessageAndAcknowledge("" + m_consideredAbility.name + " is passive and can't be directly used.", MessageColor.Caution);
            SetPlayerControllerState(PlayerControllerState.Initial);
            return;
        }

        // Everything that is not passive is treated as an ActiveAbility from here on.
        ActiveAbility consideredActiveAbility = m_consideredAbility as ActiveAbility;

        // Checks run in this order: stamina, every cooldown the ability uses for this user, mute,
        // heavy hold, reaction-only abilities, then per-ability counts of stable demons, actives
        // or brands.
        if (entity.abilitySet.stamina < consideredActiveAbility.GetStaminaCost(entity))
        {
            MessageLog.AddMessageAndAcknowledge("You don't have enough SP to use " + m_consideredAbility.name + ".", MessageColor.Caution);
            SetPlayerControllerState(PlayerControllerState.Initial);
            return;
        }

        //if our ability has a cooldown that is still going, don't proceed.
        System.Collections.Generic.List<CooldownData> cooldowns = consideredActiveAbility.GetCooldownsForUser(entity);
        foreach (CooldownData cooldown in cooldowns)
        {
            if (entity.abilitySet.GetCooldownAmount(cooldown.type) > 0)
            {
                MessageLog.AddMessageAndAcknowledge("You can't use " + m_consideredAbility.name + " again yet.", MessageColor.Caution);
                SetPlayerControllerState(PlayerControllerState.Initial);
                return;
            }
        }

        //if we're enchanted with an effect that prevents us from doing anything but basic moves and the ability isn't one of those, don't proceed.
        if (entity.enchantable != null && entity.enchantable.HasEnchantment(EnchantmentType.Mute) && !Enchantable.CanUseAbilityWhileMuted(consideredActiveAbility))
        {
            MessageLog.AddMessageAndAcknowledge("You cannot use " + m_consideredAbility.name + " while Muted.", MessageColor.Caution);
            SetPlayerControllerState(PlayerControllerState.Initial);
            return;
        }
        if (entity.enchantable != null && entity.enchantable.HasEnchantment(EnchantmentType.HeldPlusPlus) && !Enchantable.CanUseAbilityWhileMaximallyHeld(consideredActiveAbility))
        {
            // Abilities with "Basic" in their name get the movement wording.
            if (consideredActiveAbility.name.Contains("Basic"))
            {
                MessageLog.AddMessageAndAcknowledge("You cannot move while Held to this degree!", MessageColor.Caution);
            }
            else
            {
                MessageLog.AddMessageAndAcknowledge("You cannot use " + m_consideredAbility.name + " while Held to this degree.", MessageColor.Caution);
            }
            SetPlayerControllerState(PlayerControllerState.Initial);
            return;
        }

        //if we're a reaction, don't set forward.
        if (consideredActiveAbility.reactionTriggers.Count > 0)
        {
            MessageLog.AddMessageAndAcknowledge("" + m_consideredAbility.name + " is a reaction and can't be directly used.", MessageColor.Caution);
            SetPlayerControllerState(PlayerControllerState.Initial);
            return;
        }

        if (consideredActiveAbility is SummonAbility)
        {
            if (Demon.player.stableCount <= 0)
            {
                MessageLog.AddMessageAndAcknowledge("You have no allies to summon.", MessageColor.Caution);
                SetPlayerControllerState(PlayerControllerState.Initial);
                return;
            }
            // Three actives is the cap checked here; the dismiss list is also padded to three rows
            // in the StableSelection entry step.
            if (Demon.player.activeCount >= 3)
            {
                MessageLog.AddMessageAndAcknowledge("You have already summoned as many allies as possible.", MessageColor.Caution);
                SetPlayerControllerState(PlayerControllerState.Initial);
                return;
            }
        }

        if (consideredActiveAbility is UnsummonAbility)
        {
            if (Demon.player.activeCount == 0)
            {
                MessageLog.AddMessageAndAcknowledge("You have no allies to dismiss.", MessageColor.Caution);
                SetPlayerControllerState(PlayerControllerState.Initial);
                return;
            }
        }

        if (consideredActiveAbility is CopyAbilityAbility)
        {
            if (Demon.player.stableCount < 1)
            {
                MessageLog.AddMessageAndAcknowledge("You have no allies to copy abilities from.", MessageColor.Caution);
                SetPlayerControllerState(PlayerControllerState.Initial);
                return;
            }
        }

        if (consideredActiveAbility is DeleteDemonAbility)
        {
            if (Demon.player.stableCount < 1)
            {
                MessageLog.AddMessageAndAcknowledge("You have no allies to delete.", MessageColor.Caution);
                SetPlayerControllerState(PlayerControllerState.Initial);
                return;
            }
        }

        if (consideredActiveAbility is SoulArmorAbility)
        {
            if (Demon.player.stableCount < 1)
            {
                MessageLog.AddMessageAndAcknowledge("You have no allies to convert to soul armor.", MessageColor.Caution);
                SetPlayerControllerState(PlayerControllerState.Initial);
                return;
            }
        }

        if (consideredActiveAbility is RevelationAbility)
        {
            if (Demon.player.stableCount < 1)
            {
                MessageLog.AddMessageAndAcknowledge("You have no allies to grant a revelation to.", MessageColor.Caution);
                SetPlayerControllerState(PlayerControllerState.Initial);
                return;
            }
        }

        if (consideredActiveAbility is ConsumeDemonAbility)
        {
            if (Demon.player.stableCount < 1)
            {
                MessageLog.AddMessageAndAcknowledge("You have no allies to consume.", MessageColor.Caution);
                SetPlayerControllerState(PlayerControllerState.Initial);
                return;
            }
        }

        if (consideredActiveAbility is ApplyBrandAbility)
        {
            if (Demon.player.inventory.carriedBrands.Count < 1)
            {
                MessageLog.AddMessageAndAcknowledge("You have no brands to apply.", MessageColor.Caution);
                SetPlayerControllerState(PlayerControllerState.Initial);
                return;
            }
        }

        if (consideredActiveAbility is DeleteBrandAbility)
        {
            if (Demon.player.inventory.carriedBrands.Count < 1)
            {
                MessageLog.AddMessageAndAcknowledge("You have no brands to delete.", MessageColor.Caution);
                SetPlayerControllerState(PlayerControllerState.Initial);
                return;
            }
        }

        if (consideredActiveAbility is RefineBrandAbility)
        {
            if (Demon.player.inventory.carriedBrands.Count < 1)
            {
                MessageLog.AddMessageAndAcknowledge("You have no brands to refine.", MessageColor.Caution);
                SetPlayerControllerState(PlayerControllerState.Initial);
                return;
            }
        }

        if (consideredActiveAbility is CreateBrandAbility)
        {
            if (Demon.player.stableCount < 1)
            {
                MessageLog.AddMessageAndAcknowledge("You have no demons to create a brand from.", MessageColor.Caution);
                SetPlayerControllerState(PlayerControllerState.Initial);
                return;
            }
        }

        // Forced deletes skip the announcement. An item's onUseAbility is announced by the item's
        // name, since m_selectedItem was set by Process_ItemSelection.
        if (!m_forcedDelete && !m_forcedBrandDelete)
        {
            if (m_selectedItem == null)
            {
                MessageLog.AddMessageAndAcknowledge("Using " + m_consideredAbility.name + "...", MessageColor.Good);
            }
            else
            {
                MessageLog.AddMessageAndAcknowledge("Using " + GrammarUtility.ResolveName(m_selectedItem) + "...", MessageColor.Good);
            }
        }
        m_selectedActiveAbility = consideredActiveAbility;

        // Stable-based abilities with nothing chosen yet open the party selector. For fuse,
        // delete-ability and transpose, a parameter that is set but still below 100 means only the
        // first pick was made, so the second selector opens instead.
        if ((consideredActiveAbility is SummonAbility
             || consideredActiveAbility is DeleteDemonAbility
             || consideredActiveAbility is ReviveDemonAbility
             || consideredActiveAbility is UnsummonAbility
             || consideredActiveAbility is CopyAbilityAbility
             || consideredActiveAbility is SoulArmorAbility
             || consideredActiveAbility is FuseDemonsAbility
             || consideredActiveAbility is DeleteAbilityAbility
             || consideredActiveAbility is RevelationAbility
             || consideredActiveAbility is TransposeSoulAbility
             || consideredActiveAbility is ConsumeDemonAbility
             || consideredActiveAbility is RemoveBrandAbility
             || consideredActiveAbility is CreateBrandAbility) && m_selectedParameter == -1)
        {
            SetPlayerControllerState(PlayerControllerState.StableSelection);
        }

        else if (consideredActiveAbility is FuseDemonsAbility && m_selectedParameter < 100)
        {
            SetPlayerControllerState(PlayerControllerState.StableSelection);
        }

        else if (consideredActiveAbility is DeleteAbilityAbility && m_selectedParameter < 100)
        {
            SetPlayerControllerState(PlayerControllerState.AbilitySelection);
        }
        else if (consideredActiveAbility is TransposeSoulAbility && m_selectedParameter < 100)
        {
            SetPlayerControllerState(PlayerControllerState.AbilitySelection);
        }
        else if (consideredActiveAbility is UpgradeRelicAbility && m_selectedParameter == -1)
        {
            SetPlayerControllerState(PlayerControllerState.UpgradeSelection);
        }
        else if (consideredActiveAbility is LevelUpAbility
                 || consideredActiveAbility is EnemyLureAbility
                 || consideredActiveAbility is AlterSelfAbility)
        {
            // Level up, enemy lure and alter self need no target: they act on the user's own cell
            // and go straight to evaluation.
            m_selectedTargetPosition = entity.position;
            ConfirmSelectedAbilityTargetCombo();
        }
        else if (consideredActiveAbility is DemonReferenceAbility)
        {
            SetPlayerControllerState(PlayerControllerState.ViewingCodexDaemonium);
        }
        else if (consideredActiveAbility is CallDemonAbility)
        {
            SetPlayerControllerState(PlayerControllerState.CallDemonSelection);
        }
        else if (consideredActiveAbility is ApplyBrandAbility
                || consideredActiveAbility is DeleteBrandAbility
                || consideredActiveAbility is RefineBrandAbility)
        {
            SetPlayerControllerState(PlayerControllerState.BrandSelection);
        }
        else
        {
            // Any other ability, including slot abilities and targeted items, is aimed with the
            // cursor.
            SetPlayerControllerState(PlayerControllerState.TargetSelection);
        }
    }

    /// <summary>
    /// Integer percentage of cells within radius of position that are seen, remembered or solid.
    /// Cells off the grid or outside the active level bounds count as explored, so map edges raise
    /// the score. Example: 40 positions, of which 10 are off-level and 20 of the rest known, give
    /// (30 * 100) / 40 = 75.
    /// </summary>
    protected int GetExploredPercentage(IVector2 position, int radius)
    {
        System.Collections.Generic.LinkedList<IVector2> onMap = GridUtility.GetPositionsAroundPoint(position, 0, radius);

        Cell cell = null;
        int explored = 0;
        int total = 0;

        foreach (IVector2 p in onMap)
        {
            cell = Demon.activeLevel.GetCell(p);
            if (cell == null
                || p.x < Demon.activeLevel.activeLevelMinimum.x
                || p.y < Demon.activeLevel.activeLevelMinimum.y
                || p.x > Demon.activeLevel.activeLevelMaximum.x
                || p.y > Demon.activeLevel.activeLevelMaximum.y)
            {
                total += 1;
                explored += 1;
                continue;
            }
            total += 1;
            if (cell.visibilityLevel != VisibilityLevel.OutOfSight || cell.solid)
            {
                explored += 1;
            }
        }

        // Integer division truncates, e.g. 2 of 3 gives 66.
        return (explored * 100) / total;
    }

    /// <summary>
    /// Picks a frontier cell and stores a travel path to it in autoTravelPath, returning false when
    /// none exists. A frontier cell is unseen but touches a visible, non-colliding cell. It first
    /// looks within 9 cells for one touching an in-sight cell, choosing the best-explored
    /// surroundings; failing that it searches the whole map with a nearness bonus.
    /// </summary>
    protected bool FindAutoExplorePath()
    {
        autoTravelPath = new LinkedList<IVector2>();
        IVector2 size = Demon.activeLevel.size;
        // The search radius is the larger level dimension, so the second pass covers the whole
        // map.
        int distance = size.x;
        if (size.y > size.x)
        {
            distance = size.y;
        }
        Cell cell = null;
        // Scans outward from the centre of the active area for the first non-solid cell.
        IVector2 origin = Demon.activeLevel.activeLevelMinimum;
        origin.x += Demon.activeLevel.activeLevelMaximum.x / 2;
        origin.y += Demon.activeLevel.activeLevelMaximum.y / 2;
        LinkedList<IVector2> onMap = GridUtility.GetPositionsAroundPoint(origin, 0, distance);
        foreach (IVector2 p in onMap)
        {
            cell = Demon.activeLevel.GetCell(p);
            if (cell == null || cell.solid)
            {
                continue;
            }
            origin = p;
            break;
        }

        // First pass: rings 1 to 9 around the entity. Each unseen cell is tested against its 3 by
        // 3 neighbourhood for an in-sight, non-colliding cell, and scored by GetExploredPercentage
        // with radius 12.
        LinkedList<IVector2> adjacentSquares = GridUtility.GetPositionsAroundPoint(entity.position, 1, 9);
        int bestPlayerAdjacency = -1;
        IVector2 bestPlayerAdjacentDestination = Demon.player.position;
        foreach (IVector2 p in adjacentSquares)
        {
            cell = Demon.activeLevel.GetCell(p);
            if (cell == null)
            {
                continue;
            }
            if (cell.visibilityLevel == VisibilityLevel.OutOfSight)
            {
                IVector2 position = new IVector2();
                Cell testCell = null;
                for (int y = p.y - 1; y <= p.y + 1; ++y)
                {
                    for (int x = p.x - 1; x <= p.x + 1; ++x)
                    {
                        position.x = x;
                        position.y = y;
                        testCell = Demon.activeLevel.GetCell(position);
                        if (testCell == null)
                        {
                            continue;
                        }
                        if (testCell.visibilityLevel == VisibilityLevel.InSight && !testCell.collision)
                        {
                            int exploredPercentage = GetExploredPercentage(p, 12);
                            // Ties keep the first cell found, since the test is strictly greater.
                            if (exploredPercentage > bestPlayerAdjacency)
                            {
                                bestPlayerAdjacency = exploredPercentage;
                                bestPlayerAdjacentDestination = p;
                            }
                        }
                    }
                }
            }
        }
        // A first-pass hit wins outright; the path is built in Travel mode from the entity's
        // position.
        if (bestPlayerAdjacency != -1)
        {
            autoTravelPath = PathingUtility.GetPath(entity, entity.position, bestPlayerAdjacentDestination, PathingMode.Travel);
            return true;
        }

        // Second pass: same test over the whole map, but a remembered cell also counts as a
        // neighbour, since only OutOfSight is excluded.
        adjacentSquares = GridUtility.GetPositionsAroundPoint(entity.position, 1, distance);
        int bestAdjacency = -1;
        IVector2 bestAdjacentDestination = Demon.player.position;
        foreach (IVector2 p in adjacentSquares)
        {
            cell = Demon.activeLevel.GetCell(p);
            if (cell == null)
            {
                continue;
            }
            if (cell.visibilityLevel == VisibilityLevel.OutOfSight)
            {
                IVector2 position = new IVector2();
                Cell testCell = null;
                for (int y = p.y - 1; y <= p.y + 1; ++y)
                {
                    for (int x = p.x - 1; x <= p.x + 1; ++x)
                    {
                        position.x = x;
                        position.y = y;
                        testCell = Demon.activeLevel.GetCell(position);
                        if (testCell == null)
                        {
                            continue;
                        }
                        if (testCell.visibilityLevel != VisibilityLevel.OutOfSight && !testCell.collision)
                        {
                            // Nearness bonus of (20 - walk) * 2 for cells under 20 steps away.
                            // Example: 70 percent explored at 5 steps scores 70 + 30 = 100,
                            // beating 90 percent at 25 steps, which gets no bonus.
                            int exploredPercentage = GetExploredPercentage(p, 12);
                            int walkDistance = GridUtility.GetWalkDistanceTo(entity.position, p);
                            if (walkDistance < 20)
                            {
                                exploredPercentage += ((20 - walkDistance) * 2);
                            }
                            if (exploredPercentage > bestAdjacency)
                            {
                                bestAdjacency = exploredPercentage;
                                bestAdjacentDestination = p;
                            }
                        }
                    }
                }
            }
        }
        if (bestAdjacency != -1)
        {
            autoTravelPath = PathingUtility.GetPath(entity, entity.position, bestAdjacentDestination, PathingMode.Travel);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Nearest item by walk distance among items on cells the player has seen or remembers; null
    /// when there is none. Ties keep the first item in the level's list.
    /// </summary>
    protected Item FindClosestKnownItem()
    {
        Item result = null;
        int dist = int.MaxValue;
        foreach (Item item in Demon.activeLevel.items)
        {
            if (Demon.activeLevel.GetCell(item.position).visibilityLevel != VisibilityLevel.OutOfSight)
            {
                int newDist = GridUtility.GetWalkDistanceTo(entity.position, item.position);
                if (newDist < dist)
                {
                    result = item;
                    dist = newDist;
                }
            }
        }
        return result;
    }

    protected void ExamineAtCurrentMousePosition()
    {
        ExamineAtPosition(InputManager.Get2DMousePosition());
    }

    /// <summary>
    /// Opens an informative character sheet for a character on a cell in sight and returns true.
    /// Remembered, unseen or empty cells return false without any message.
    /// </summary>
    protected bool ExamineAtPosition(IVector2 position)
    {
        Cell targetCell = Demon.activeLevel.GetCell(position);
        if (targetCell == null || targetCell.visibilityLevel != VisibilityLevel.InSight)
        {
            return false;
        }

        if (targetCell.character != null)
        {
            CharacterSheet characterSheet = (Instantiate(Resources.Load("Prefabs/UI/Components/InformativeCharacterSheet")) as UnityEngine.GameObject).GetComponent<InformativeCharacterSheet>();
            characterSheet.Initialize(targetCell.character);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Unshifted Comma and Period count as directional, so Process_Initial sends them to
    /// ProcessMapPositionSelection as a pass in place; shifted they fall through to the portal
    /// keys. The range checks rely on Unity's KeyCode order: Keypad1 to Keypad9, the four arrows,
    /// and Home, End, PageUp, PageDown each form a contiguous run. Keypad5 falls inside the first
    /// run and becomes a pass.
    /// </summary>
    public bool IsDirectionalInput(UnityEngine.Event currentEvent)
    {
        if ((currentEvent != null && currentEvent.isKey)
            && ((currentEvent.keyCode >= UnityEngine.KeyCode.Keypad1 && currentEvent.keyCode <= UnityEngine.KeyCode.Keypad9)
                || (currentEvent.keyCode >= UnityEngine.KeyCode.UpArrow && currentEvent.keyCode <= UnityEngine.KeyCode.LeftArrow)
                || (currentEvent.keyCode >= UnityEngine.KeyCode.Home && currentEvent.keyCode <= UnityEngine.KeyCode.PageDown)
                || (currentEvent.keyCode == UnityEngine.KeyCode.Period && !currentEvent.shift)
                || (currentEvent.keyCode == UnityEngine.KeyCode.Comma && !currentEvent.shift)))
        {
            return true;
        }
        // The vi letters only count when the vi keys option is on. Otherwise they reach
        // Process_Initial's key switch, where Y, K, U, L, N, J, B and H have no case and count as
        // wrong keypresses.
        if ((currentEvent != null && currentEvent.isKey) && OptionManager.viKeys.setting == YesOrNoOption.Setting.Yes)
        {
            if (currentEvent.keyCode == UnityEngine.KeyCode.Y
                || currentEvent.keyCode == UnityEngine.KeyCode.K
                || currentEvent.keyCode == UnityEngine.KeyCode.U
                || currentEvent.keyCode == UnityEngine.KeyCode.H
                || currentEvent.keyCode == UnityEngine.KeyCode.L
                || currentEvent.keyCode == UnityEngine.KeyCode.B
                || currentEvent.keyCode == UnityEngine.KeyCode.J
                || currentEvent.keyCode == UnityEngine.KeyCode.N)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Reports whether the party is rested enough to stop resting. The player is always checked;
    /// the flags add active allies, inactive allies and a friendly capture target. Anyone not fully
    /// healed, or with a time-based cooldown still running, makes it false. Process_Repeating calls
    /// it with one flag at a time to tell which group still needs rest.
    /// </summary>
    public bool IsPartyFullyRested(bool checkActive, bool checkInactive, bool checkCapture)
    {
        if (!entity.FullyHealed(false, true)
            || (entity.abilitySet != null && entity.abilitySet.HasAnyTimeBasedCooldowns()))
        {
            return false;
        }
        Player player = entity as Player;
        if (checkActive)
        {
            foreach (Character active in player.actives)
            {
                if (!active.FullyHealed(false, true)
                    || (active.abilitySet != null && active.abilitySet.HasAnyTimeBasedCooldowns()))
                {
                    return false;
                }
            }
        }
        if (checkInactive)
        {
            foreach (Character inactive in player.inactives)
            {
                if (!inactive.FullyHealed(false, true)
                    || (inactive.abilitySet != null && inactive.abilitySet.HasAnyTimeBasedCooldowns()))
                {
                    return false;
                }
            }
        }
        if (checkCapture
            && player.captureTargetEntity != null
            && player.GetReaction(player.captureTargetEntity) == Reaction.Friendly)
        {
            if (!player.captureTargetEntity.FullyHealed(false, true)
                || (player.captureTargetEntity.abilitySet != null && player.captureTargetEntity.abilitySet.HasAnyTimeBasedCooldowns()))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Returns the first party member in critical danger, checking the player, then active allies,
    /// then a friendly capture target, or null when none is.
    /// </summary>
    public Character IsPartyInCriticalDanger()
    {
        if (entity.InCriticalDanger())
        {
            return entity as Character;
        }
        Player player = entity as Player;
        foreach (Character active in player.actives)
        {
            if (active.InCriticalDanger())
            {
                return active;
            }
        }
        if (player.captureTargetEntity != null
            && player.GetReaction(player.captureTargetEntity) == Reaction.Friendly
            && player.captureTargetEntity.InCriticalDanger())
        {
            return player.captureTargetEntity as Character;
        }
        return null;
    }

    /// <summary>
    /// Returns non-null when the party counts as in combat, and the value tells why: the player
    /// itself when any hostile is visible, a visible character under Charm or Panic, or an active
    /// ally or friendly capture target whose AI is in combat. Process_Repeating shows a different
    /// message when the result is the player.
    /// </summary>
    public Character IsPartyInCombat()
    {
        LinkedList<Character> charactersWithinSight = entity.sightTracker.GetAllVisibleCharacters();
        foreach (Character character in charactersWithinSight)
        {
            if (entity.GetReaction(character) == Reaction.Hostile)
            {
                return entity as Character;
            }
            if (character.enchantable != null)
            {
                if (character.enchantable.HasEnchantment(EnchantmentType.Charm)
                    || character.enchantable.HasEnchantment(EnchantmentType.Panic))
                {
                    return character;
                }
            }
        }
        Player player = entity as Player;
        foreach (Character active in player.actives)
        {
            if (active.aiController != null && active.aiController.inCombat)
            {
                return active;
            }
        }
        if (player.captureTargetEntity != null
            && player.GetReaction(player.captureTargetEntity) == Reaction.Friendly
            && player.captureTargetEntity.aiController != null
            && player.captureTargetEntity.aiController.inCombat)
        {
            return player.captureTargetEntity as Character;
        }
        return null;
    }

    /// <summary>
    /// Restores the hint flags written by SaveToXmlNode. Flags are only ever set to true here, so a
    /// missing element leaves the field at its current value. transmutationSuggestion is read back
    /// as the integer enum value; System.Convert.ToInt32 throws a FormatException for non-numeric
    /// text. Unknown child names are ignored.
    /// </summary>
    public override void LoadFromXmlNode(System.Xml.XmlNode node)
    {
        foreach (System.Xml.XmlNode child in node.ChildNodes)
        {
            switch (child.Name)
            {
                case "pingItemButton":
                    {
                        if (child.InnerText == "true")
                        {
                            m_pingItemButton = true;
                        }
                        break;
                    }
                case "pingTransmutationsButton":
                    {
                        if (child.InnerText == "true")
                        {
                            m_pingTransmutationsButton = true;
                        }
                        break;
                    }
                case "shownCopyAbility":
                    {
                        if (child.InnerText == "true")
                        {
                            m_shownCopyAbility = true;
                        }
                        break;
                    }
                case "shownFuseDemons":
                    {
                        if (child.InnerText == "true")
                        {
                            m_shownFuseDemons = true;
                        }
                        break;
                    }
                case "transmutationSuggestion":
                    {
                        m_transmutationSuggestion = (TransmutationSuggestion)System.Convert.ToInt32(child.InnerText);
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Starts the Use Item ping, which DetermineHints keeps showing out of combat until the items
    /// menu is opened or the inventory empties.
    /// </summary>
    public void FirstItemFound()
    {
        m_pingItemButton = true;
    }

    /// <summary>
    /// Removes the next warning from the queue and opens the matching dialog, whose answer arrives
    /// later in ProcessConfirmationResult. That method calls back here while warnings remain, so
    /// only one dialog is open at a time. Most cases build a yes/no ConfirmationRequest; fusing,
    /// reviving, soul armor and applying or removing brands instead show a character-sheet preview
    /// answered with Enter or Escape. An empty or null queue does nothing.
    /// </summary>
    protected void PostConfirmationMessage()
    {
        if (m_confirmationsRequired == null || m_confirmationsRequired.Count == 0)
        {
            return;
        }

        // The front entry is removed before its dialog opens, so the queue count tells
        // ProcessConfirmationResult whether more warnings follow.
        ConfirmationType topConfirmationType = m_confirmationsRequired.First.Value;
        m_confirmationsRequired.RemoveFirst();

        switch (topConfirmationType)
        {
            //use of Suicidal ability at self

            case ConfirmationType.Suicidal:
                {
                    // Each yes/no dialog is a fresh prefab instance, with the text naming the
                    // selected ability where relevant; the colour marks Caution or the stronger
                    // Warning.
                    m_confirmationRequest = (Instantiate(Resources.Load("Prefabs/UI/Components/ConfirmationRequest")) as UnityEngine.GameObject).GetComponent<ConfirmationRequest>();
                    m_confirmationRequest.Initialize("Are you sure you want to aim " + m_selectedActiveAbility.name + " at yourself? (Y or N)", MessageColor.Caution, true, ProcessConfirmationResult);
                    break;
                }

            //ability hits ally

            case ConfirmationType.FriendlyFire:
                {
                    m_confirmationRequest = (Instantiate(Resources.Load("Prefabs/UI/Components/ConfirmationRequest")) as UnityEngine.GameObject).GetComponent<ConfirmationRequest>();
                    m_confirmationRequest.Initialize("Are you sure you want to aim " + m_selectedActiveAbility.name + " at your ally? (Y or N)", MessageColor.Caution, true, ProcessConfirmationResult);
                    break;
                }

            //ability hits non-combatant

            case ConfirmationType.SortOfFriendlyFire:
                {
                    m_confirmationRequest = (Instantiate(Resources.Load("Prefabs/UI/Components/ConfirmationRequest")) as UnityEngine.GameObject).GetComponent<ConfirmationRequest>();
                    m_confirmationRequest.Initialize("Are you sure you want to aim " + m_selectedActiveAbility.name + " at a non-combatant? (Y or N)", MessageColor.Caution, true, ProcessConfirmationResult);
                    break;
                }

            //reckless warning for friendly fire

            case ConfirmationType.RecklessFire:
                {
                    m_confirmationRequest = (Instantiate(Resources.Load("Prefabs/UI/Components/ConfirmationRequest")) as UnityEngine.GameObject).GetComponent<ConfirmationRequest>();
                    m_confirmationRequest.Initialize("" + m_selectedActiveAbility.name + " may hit allies or non-combatants if it misses the first target. Proceed anyway? (Y or N)", MessageColor.Caution, true, ProcessConfirmationResult);
                    break;
                }

            //capture rule violation warnings

            case ConfirmationType.MayViolateCaptureRules:
                {
                    m_confirmationRequest = (Instantiate(Resources.Load("Prefabs/UI/Components/ConfirmationRequest")) as UnityEngine.GameObject).GetComponent<ConfirmationRequest>();
                    m_confirmationRequest.Initialize("This may cause your current link attempt to fail! Proceed? (Y or N)", MessageColor.Caution, true, ProcessConfirmationResult);
                    break;
                }

            case ConfirmationType.ViolateCaptureRules:
                {
                    m_confirmationRequest = (Instantiate(Resources.Load("Prefabs/UI/Components/ConfirmationRequest")) as UnityEngine.GameObject).GetComponent<ConfirmationRequest>();
                    m_confirmationRequest.Initialize("This will cause your current link attempt to fail! Proceed? (Y or N)", MessageColor.Warning, true, ProcessConfirmationResult);
                    break;
                }

            case ConfirmationType.RiskySummon:
                {
                    m_confirmationRequest = (Instantiate(Resources.Load("Prefabs/UI/Components/ConfirmationRequest")) as UnityEngine.GameObject).GetComponent<ConfirmationRequest>();
                    m_confirmationRequest.Initialize("Really summon a critically injured ally during combat? (Y or N)", MessageColor.Warning, true, ProcessConfirmationResult);
                    break;
                }

            case ConfirmationType.WinGame:
                {
                    m_confirmationRequest = (Instantiate(Resources.Load("Prefabs/UI/Components/ConfirmationRequest")) as UnityEngine.GameObject).GetComponent<ConfirmationRequest>();
                    m_confirmationRequest.Initialize("Really win the game and start a new cycle? (Y or N)", MessageColor.Caution, true, ProcessConfirmationResult);
                    break;
                }

            case ConfirmationType.ApplyModifier:
                {
                    ModifyPreviewCharacterSheet modifyConfirmation = (Instantiate(Resources.Load("Prefabs/UI/Components/ModifyPreviewCharacterSheet")) as UnityEngine.GameObject).GetComponent<ModifyPreviewCharacterSheet>();
                    // Fuse parameter: the first pick, below 100, is the sacrifice, and the second
                    // pick, times 100, is the demon receiving its modifier. Example: 503 means
                    // sacrificing stable[3] into stable[5].
                    Character sacrifice = Demon.player.stable[m_selectedParameter - (m_selectedParameter / 100) * 100];
                    Character target = Demon.player.stable[m_selectedParameter / 100];
                    CharacterModifier passedModifier = Demon.player.stable[m_selectedParameter - (m_selectedParameter / 100) * 100].passedModifier;
                    modifyConfirmation.Initialize(target, ProcessConfirmationResult, passedModifier);
                    modifyConfirmation.DisplayPage(CharacterSheet.CharacterSheetPage.Main);
                    // The preview is shown even when the player cannot afford it; an accept is
                    // then turned back by the currency check in ProcessConfirmationResult.
                    if (Demon.player.currency >= target.abilitySet.modifyCost)
                    {
                        MessageLog.AddMessageAndAcknowledge("Press Enter to sacrifice " + sacrifice.fullName + " and pay " + target.abilitySet.modifyCost + " C to perform this fusion, or press Escape to cancel.", MessageColor.Caution);
                    }
                    else
                    {
                        MessageLog.AddMessageAndAcknowledge("You cannot afford to perform this fusion at this time. Press Enter or Escape to cancel.", MessageColor.Warning);
                    }
                    break;
                }

            case ConfirmationType.CapturePenaltyWarning:
                {
                    // Shows the link target's capture status in the viewer while this warning is
                    // up; ProcessConfirmationResult switches the viewer back to the current
                    // capture target.
                    Character checkCharacter = Demon.activeLevel.GetCell(m_selectedTargetPosition).character;
                    if (checkCharacter != null && checkCharacter.captureable != null)
                    {
                        Demon.captureStatusViewer.UpdateWithCaptureable(checkCharacter.captureable);
                    }
                    m_confirmationRequest = (Instantiate(Resources.Load("Prefabs/UI/Components/ConfirmationRequest")) as UnityEngine.GameObject).GetComponent<ConfirmationRequest>();
                    m_confirmationRequest.Initialize("Failing this link attempt will have serious consequences! Are you ready to proceed? (Y or N)", MessageColor.Warning, true, ProcessConfirmationResult);
                    break;
                }

            case ConfirmationType.AllEnemiesImmune:
                {
                    m_confirmationRequest = (Instantiate(Resources.Load("Prefabs/UI/Components/ConfirmationRequest")) as UnityEngine.GameObject).GetComponent<ConfirmationRequest>();
                    m_confirmationRequest.Initialize("" + m_selectedActiveAbility.name + " will have no effect on the selected enemy target(s). Proceed anyway? (Y or N)", MessageColor.Caution, true, ProcessConfirmationResult);
                    break;
                }

            case ConfirmationType.NoTargetsAndNoSource:
                {
                    m_confirmationRequest = (Instantiate(Resources.Load("Prefabs/UI/Components/ConfirmationRequest")) as UnityEngine.GameObject).GetComponent<ConfirmationRequest>();
                    m_confirmationRequest.Initialize("" + m_selectedActiveAbility.name + " is not going to hit any valid targets. Proceed anyway? (Y or N)", MessageColor.Caution, true, ProcessConfirmationResult);
                    break;
                }

            case ConfirmationType.HelpingEnemy:
                {
                    m_confirmationRequest = (Instantiate(Resources.Load("Prefabs/UI/Components/ConfirmationRequest")) as UnityEngine.GameObject).GetComponent<ConfirmationRequest>();
                    m_confirmationRequest.Initialize("Are you sure you want to use " + m_selectedActiveAbility.name + " on an enemy? (Y or N)", MessageColor.Caution, true, ProcessConfirmationResult);
                    break;
                }

            case ConfirmationType.NoReturnLevelPortal:
                {
                    m_confirmationRequest = (Instantiate(Resources.Load("Prefabs/UI/Components/ConfirmationRequest")) as UnityEngine.GameObject).GetComponent<ConfirmationRequest>();
                    m_confirmationRequest.Initialize("You will not be able to return to this level once you leave. Are you sure you wish to leave? (Y or N)", MessageColor.Caution, true, ProcessConfirmationResult);
                    break;
                }

            case ConfirmationType.NoReturnBranchPortal:
                {
                    m_confirmationRequest = (Instantiate(Resources.Load("Prefabs/UI/Components/ConfirmationRequest")) as UnityEngine.GameObject).GetComponent<ConfirmationRequest>();
                    m_confirmationRequest.Initialize("You will not be able to return to this branch once you leave. Are you sure you wish to leave? (Y or N)", MessageColor.Caution, true, ProcessConfirmationResult);
                    break;
                }

            case ConfirmationType.OneUsePortal:
                {
                    m_confirmationRequest = (Instantiate(Resources.Load("Prefabs/UI/Components/ConfirmationRequest")) as UnityEngine.GameObject).GetComponent<ConfirmationRequest>();
                    m_confirmationRequest.Initialize("This portal will close when used: you only get to visit its destination once. Are you ready to enter? (Y or N)", MessageColor.Caution, true, ProcessConfirmationResult);
                    break;
                }

            case ConfirmationType.NoReturnPortalBranchAvailable:
                {
                    m_confirmationRequest = (Instantiate(Resources.Load("Prefabs/UI/Components/ConfirmationRequest")) as UnityEngine.GameObject).GetComponent<ConfirmationRequest>();
                    m_confirmationRequest.Initialize("You will not be able to return to this level once you leave, and it contains an entrance to another dungeon branch. Are you sure you wish to leave? (Y or N)", MessageColor.Warning, true, ProcessConfirmationResult);
                    break;
                }

            case ConfirmationType.ReviveConfirmation:
                {
                    ConfirmationCharacterSheet reviveConfirmation = (Instantiate(Resources.Load("Prefabs/UI/Components/ConfirmationCharacterSheet")) as UnityEngine.GameObject).GetComponent<ConfirmationCharacterSheet>();
                    // Revive indexes the coffin, the same list the selector showed in stable
                    // selection, so no row offset applies.
                    Character sacrifice = Demon.player.coffin[m_selectedParameter];
                    reviveConfirmation.Initialize(sacrifice, ProcessConfirmationResult);
                    reviveConfirmation.DisplayPage(CharacterSheet.CharacterSheetPage.Main);
                    MessageLog.AddMessageAndAcknowledge("Press Enter to revive this demon or press Escape to cancel.", MessageColor.Caution);
                    break;
                }

            case ConfirmationType.DeleteAbilityConfirmation:
                {
                    // Delete-ability parameter: the first pick is an entireParty row, with no
                    // stable offset, and the second is the index in that demon's learned-ability
                    // list. Example: 201 is ability 2 of party row 1.
                    Character lostDemon = Demon.player.entireParty[m_selectedParameter - (m_selectedParameter / 100) * 100];
                    Ability lostAbility = lostDemon.abilitySet.GetAllLearnedAbilities()[m_selectedParameter / 100];
                    m_confirmationRequest = (Instantiate(Resources.Load("Prefabs/UI/Components/ConfirmationRequest")) as UnityEngine.GameObject).GetComponent<ConfirmationRequest>();
                    if (lostDemon is Player)
                    {
                        m_confirmationRequest.Initialize("Permanently delete " + lostAbility.name + " from yourself? (Y or N)", MessageColor.Caution, true, ProcessConfirmationResult);
                    }
                    else
                    {
                        m_confirmationRequest.Initialize("Permanently delete " + lostAbility.name + " from " + lostDemon.fullName + "? (Y or N)", MessageColor.Caution, true, ProcessConfirmationResult);
                    }
                    break;
                }

            case ConfirmationType.RevelationConfirmation:
                {
                    // Revelation uses a single stable pick, already shifted from party row to
                    // stable index in Process_StableSelection.
                    Character target = Demon.player.stable[m_selectedParameter];
                    m_confirmationRequest = (Instantiate(Resources.Load("Prefabs/UI/Components/ConfirmationRequest")) as UnityEngine.GameObject).GetComponent<ConfirmationRequest>();
                    m_confirmationRequest.Initialize("Spend " + target.abilitySet.revelationCost + " C to grant " + target.fullName + " a random ability from its modifier list? (Y or N)", MessageColor.Caution, true, ProcessConfirmationResult);
                    break;
                }

            case ConfirmationType.SoulArmor:
                {
                    // Soul armor previews the player with the sacrifice's armor applied;
                    // affordability is rechecked on accept.
                    SoulArmorPreviewCharacterSheet soulArmorConfirmation = (Instantiate(Resources.Load("Prefabs/UI/Components/SoulArmorPreviewCharacterSheet")) as UnityEngine.GameObject).GetComponent<SoulArmorPreviewCharacterSheet>();
                    Character sacrifice = Demon.player.stable[m_selectedParameter];
                    soulArmorConfirmation.Initialize(Demon.player, ProcessConfirmationResult, sacrifice);
                    soulArmorConfirmation.DisplayPage(CharacterSheet.CharacterSheetPage.Main);
                    if (Demon.player.currency >= sacrifice.abilitySet.soulArmorCost)
                    {
                        MessageLog.AddMessageAndAcknowledge("Press Enter to sacrifice " + sacrifice.fullName + " and pay " + sacrifice.abilitySet.soulArmorCost + " C to gain these effects, or press Escape to cancel.", MessageColor.Caution);
                    }
                    else
                    {
                        MessageLog.AddMessageAndAcknowledge("You cannot afford to perform this action at this time. Press Enter or Escape to cancel.", MessageColor.Warning);
                    }
                    break;
                }

            case ConfirmationType.TransposeSoul:
                {
                    Character source = Demon.player.stable[m_selectedParameter - (m_selectedParameter / 100) * 100];

                    // Same name-sorted list the AbilitySelection step showed, so the second pick
                    // indexes the same ability; both sorts have to stay alike.
                    System.Collections.Generic.List<Ability> learnableAbilities = new System.Collections.Generic.List<Ability>(source.passedModifier.abilityList);
                    learnableAbilities = learnableAbilities.OrderBy((Ability ability) => ability.name).ToList<Ability>();
                    Ability learnable = learnableAbilities[m_selectedParameter / 100];

                    m_confirmationRequest = (Instantiate(Resources.Load("Prefabs/UI/Components/ConfirmationRequest")) as UnityEngine.GameObject).GetComponent<ConfirmationRequest>();
                    m_confirmationRequest.Initialize("Pay " + source.abilitySet.transposeCost + " C and permanently delete " + source.fullName + " in order to learn " + learnable.name + "? (Y or N)", MessageColor.Caution, true, ProcessConfirmationResult);
                    break;
                }
            case ConfirmationType.CallDemon:
                {
                    System.Collections.Generic.List<Character> callableDemons = new System.Collections.Generic.List<Character>();
                    // Rebuilds the callable demon list in the same order as the call selector,
                    // then releases DemonReference once the entry has been read.
                    DemonReference.FindAllCallableDemons(out callableDemons);
                    Character target = callableDemons[m_selectedParameter];
                    m_confirmationRequest = (Instantiate(Resources.Load("Prefabs/UI/Components/ConfirmationRequest")) as UnityEngine.GameObject).GetComponent<ConfirmationRequest>();
                    m_confirmationRequest.Initialize("Spend " + target.attributes.callCost + " C to call forth " + target.fullName + "? (Y or N)", MessageColor.Caution, true, ProcessConfirmationResult);
                    DemonReference.Release();
                    break;
                }
            case ConfirmationType.RelicUpgrade:
                {
                    // Same filtered list as the UpgradeSelection step, so the selector index lines
                    // up with the upgrade that was shown.
                    System.Collections.Generic.List<Upgrade> commonUpgrades = UpgradeSets.GetCommonUpgrades();
                    commonUpgrades = UpgradeSets.FilterBySummonerAvailability(commonUpgrades, Demon.player);
                    Upgrade target = commonUpgrades[m_selectedParameter];
                    m_confirmationRequest = (Instantiate(Resources.Load("Prefabs/UI/Components/ConfirmationRequest")) as UnityEngine.GameObject).GetComponent<ConfirmationRequest>();
                    m_confirmationRequest.Initialize("You have " + Demon.player.upgradePoints + " upgrade point(s) available. Spend " + target.upgradeCost + " to gain " + target.name + "? (Y or N)", MessageColor.Caution, true, ProcessConfirmationResult);
                    break;
                }

            case ConfirmationType.EnemyLureWaste:
                {
                    m_confirmationRequest = (Instantiate(Resources.Load("Prefabs/UI/Components/ConfirmationRequest")) as UnityEngine.GameObject).GetComponent<ConfirmationRequest>();
                    m_confirmationRequest.Initialize("You have not used Enemy Lure yet. Do you still wish to leave the level? (Y or N)", MessageColor.Caution, true, ProcessConfirmationResult);
                    break;
                }

            case ConfirmationType.DangerousInteraction:
                {
                    m_confirmationRequest = (Instantiate(Resources.Load("Prefabs/UI/Components/ConfirmationRequest")) as UnityEngine.GameObject).GetComponent<ConfirmationRequest>();
                    m_confirmationRequest.Initialize("Are you sure you wish to interact with this object, which you know to be dangerous? (Y or N)", MessageColor.Caution, true, ProcessConfirmationResult);
                    break;
                }

            case ConfirmationType.SpawnEnemyWarning:
                {
                    m_confirmationRequest = (Instantiate(Resources.Load("Prefabs/UI/Components/ConfirmationRequest")) as UnityEngine.GameObject).GetComponent<ConfirmationRequest>();
                    m_confirmationRequest.Initialize("This action will summon hostile enemies nearby. Proceed? (Y or N)", MessageColor.Caution, true, ProcessConfirmationResult);
                    break;
                }

            case ConfirmationType.StableConsume:
                {
                    // Consume uses a single stable index; the ActiveConsume prompt that may follow
                    // reads the same demon.
                    Character source = Demon.player.stable[m_selectedParameter];
                    m_confirmationRequest = (Instantiate(Resources.Load("Prefabs/UI/Components/ConfirmationRequest")) as UnityEngine.GameObject).GetComponent<ConfirmationRequest>();
                    m_confirmationRequest.Initialize("Consume will reduce " + GrammarUtility.ResolveTargetName(entity, source, string.Empty, "MaxHP") + " to 1. Proceed? (Y or N)", MessageColor.Caution, true, ProcessConfirmationResult);
                    break;
                }
            case ConfirmationType.ActiveConsume:
                {
                    Character source = Demon.player.stable[m_selectedParameter];
                    m_confirmationRequest = (Instantiate(Resources.Load("Prefabs/UI/Components/ConfirmationRequest")) as UnityEngine.GameObject).GetComponent<ConfirmationRequest>();
                    m_confirmationRequest.Initialize("" + GrammarUtility.Capitalize(GrammarUtility.ResolveTargetName(entity, source)) + " is currently summoned! Really proceed? (Y or N)", MessageColor.Warning, true, ProcessConfirmationResult);
                    break;
                }
            case ConfirmationType.ApplyBrand:
                {
                    ConfirmationCharacterSheet brandConfirmation = (Instantiate(Resources.Load("Prefabs/UI/Components/ConfirmationCharacterSheet")) as UnityEngine.GameObject).GetComponent<ConfirmationCharacterSheet>();
                    // Apply-brand parameter: the first pick is the brand's index in carriedBrands
                    // and the second is the entireParty row that receives it. The target is kept
                    // in m_selectedCharacter so Process_Confirming can show the brand tooltip
                    // against it.
                    Character target = Demon.player.entireParty[m_selectedParameter / 100];
                    brandConfirmation.Initialize(target, ProcessConfirmationResult);
                    brandConfirmation.DisplayPage(CharacterSheet.CharacterSheetPage.Main);
                    string newMessageName = m_selectedBrand.messageName;
                    // The message differs when the target already carries a brand, which would be
                    // replaced.
                    if (target.brandable.brand == null)
                    {
                        MessageLog.AddMessageAndAcknowledge("Press Enter to apply " + newMessageName + " to " + GrammarUtility.ResolveTargetName(entity, target) + " or press Escape to cancel.", MessageColor.Caution);
                    }
                    else
                    {
                        string oldMessageName = target.brandable.brand.messageName;
                        MessageLog.AddMessageAndAcknowledge("Press Enter to replace " + oldMessageName + " (shown above) with " + newMessageName + " or press Escape to cancel.", MessageColor.Caution);
                    }
                    m_selectedCharacter = target;
                    break;
                }
            case ConfirmationType.RemoveBrand:
                {
                    ConfirmationCharacterSheet brandConfirmation = (Instantiate(Resources.Load("Prefabs/UI/Components/ConfirmationCharacterSheet")) as UnityEngine.GameObject).GetComponent<ConfirmationCharacterSheet>();
                    Character target = Demon.player.entireParty[m_selectedParameter];
                    brandConfirmation.Initialize(target, ProcessConfirmationResult);
                    brandConfirmation.DisplayPage(CharacterSheet.CharacterSheetPage.Main);
                    // Remove-brand uses a single entireParty row and reads the target's current
                    // brand for the message.
                    string oldMessageName = target.brandable.brand.messageName;
                    MessageLog.AddMessageAndAcknowledge("Press Enter to remove " + oldMessageName + " from " + GrammarUtility.ResolveTargetName(entity, target) + " or press Escape to cancel.", MessageColor.Caution);
                    break;
                }
            case ConfirmationType.DeleteBrand:
                {
                    string messageName = m_selectedBrand.messageName;

                    m_confirmationRequest = (Instantiate(Resources.Load("Prefabs/UI/Components/ConfirmationRequest")) as UnityEngine.GameObject).GetComponent<ConfirmationRequest>();
                    m_confirmationRequest.Initialize("Really delete " + messageName + "? (Y or N)", MessageColor.Caution, true, ProcessConfirmationResult);
                    break;
                }
            case ConfirmationType.ScanBrand:
                {
                    m_confirmationRequest = (Instantiate(Resources.Load("Prefabs/UI/Components/ConfirmationRequest")) as UnityEngine.GameObject).GetComponent<ConfirmationRequest>();
                    if (entity.inventory.carriedBrands.Count < entity.inventory.brandCapacity)
                    {
                        m_confirmationRequest.Initialize("Scan a copy of this Brand from the target? (Y or N)", MessageColor.Caution, true, ProcessConfirmationResult);
                    }
                    else
                    {
                        m_confirmationRequest.Initialize("Your Brand stock is full and you will have to discard a Brand if you Scan this one. Proceed? (Y or N)", MessageColor.Warning, true, ProcessConfirmationResult);
                    }
                    // Switches the selected brand to the one on the target, so the Confirming
                    // tooltip shows the brand that would be copied.
                    Character target = Demon.activeLevel.GetCell(m_selectedTargetPosition).character;
                    if (target != null && target.brandable != null && target.brandable.brand != null)
                    {
                        m_selectedBrand = target.brandable.brand;
                    }
                    break;
                }
            case ConfirmationType.RefineBrand:
                {
                    string messageName = m_selectedBrand.messageName;

                    m_confirmationRequest = (Instantiate(Resources.Load("Prefabs/UI/Components/ConfirmationRequest")) as UnityEngine.GameObject).GetComponent<ConfirmationRequest>();
                    m_confirmationRequest.Initialize("Refine " + messageName + " for " + m_selectedBrand.GetRefineBrandCost(Demon.player) + " C? The new form is previewed above the current form. (Y or N)", MessageColor.Caution, true, ProcessConfirmationResult);

                    // Unity appends "(Clone)" to the names of instantiated objects, so it is
                    // stripped to find the brand's resource path. The preview takes the player's
                    // current level, is initialized, and is hidden from the map.
                    string filepath = "Prefabs/Brand/" + m_selectedBrand.name.Replace("(Clone)", string.Empty);
                    m_previewBrand = (Instantiate(Resources.Load(filepath)) as UnityEngine.GameObject).GetComponent<Brand>();
                    m_previewBrand.InitializeFromBrand(m_selectedBrand);
                    m_previewBrand.level = Demon.player.attributes.currentLevel;
                    m_previewBrand.InitializeLate();
                    m_previewBrand.SetVisibilityLevel(VisibilityLevel.OutOfSight);
                    break;
                }
            case ConfirmationType.CreateBrand:
                {
                    // Create-brand uses a single stable pick, decoded with the same below-100
                    // remainder.
                    Character sacrifice = Demon.player.stable[m_selectedParameter - (m_selectedParameter / 100) * 100];
                    m_confirmationRequest = (Instantiate(Resources.Load("Prefabs/UI/Components/ConfirmationRequest")) as UnityEngine.GameObject).GetComponent<ConfirmationRequest>();
                    if (entity.inventory.carriedBrands.Count < entity.inventory.brandCapacity)
                    {
                        m_confirmationRequest.Initialize("Delete " + sacrifice.fullName + " to create a Brand? (Y or N)", MessageColor.Caution, true, ProcessConfirmationResult);
                    }
                    else
                    {
                        m_confirmationRequest.Initialize("Your Brand stock is full, you will have to discard a Brand if you delete " + sacrifice.fullName + " to create a new Brand. Proceed? (Y or N)", MessageColor.Warning, true, ProcessConfirmationResult);
                    }
                    break;
                }
            case ConfirmationType.AlterSelf:
                {
                    m_confirmationRequest = (Instantiate(Resources.Load("Prefabs/UI/Components/ConfirmationRequest")) as UnityEngine.GameObject).GetComponent<ConfirmationRequest>();
                    m_confirmationRequest.Initialize("Proceed with converting some of your Strength, Magic, Vitality, Agility, and Cunning into Bonus Points? (Y or N)", MessageColor.Caution, true, ProcessConfirmationResult);
                    break;
                }
            case ConfirmationType.DeleteDemon:
                {
                    Character lostDemon = Demon.player.stable[m_selectedParameter];
                    m_confirmationRequest = (Instantiate(Resources.Load("Prefabs/UI/Components/ConfirmationRequest")) as UnityEngine.GameObject).GetComponent<ConfirmationRequest>();
                    m_confirmationRequest.Initialize("Delete " + lostDemon.fullName + "? (Y or N)", MessageColor.Caution, true, ProcessConfirmationResult);
                    break;
                }

            default:
                {
                    break;
                }
        }
    }

    /// <summary>
    /// Callback for every confirmation dialog, interpreted by the current state. In
    /// QuitConfirmation, yes saves and quits and no returns to Initial. In Confirming, yes moves to
    /// the next queued warning or to Complete, and no steps back to where the last pick was made,
    /// dropping that pick from m_selectedParameter. Abilities without such a step return to Initial
    /// and stop any repeat mode.
    /// </summary>
    protected void ProcessConfirmationResult(bool confirmed)
    {
        switch (m_playerControllerState)
        {
            case PlayerControllerState.QuitConfirmation:
                {
                    if (confirmed)
                    {
                        Demon.SaveGame(true);
                        UnityEngine.Application.Quit();
                    }
                    else
                    {
                        SetPlayerControllerState(PlayerControllerState.Initial);
                        m_repeatMode = RepeatMode.None;
                        MessageLog.AddMessageAndAcknowledge("Alright then.", MessageColor.Normal);
                    }
                    break;
                }

            case PlayerControllerState.Confirming:
                {
                    // Undoes any capture status change made for the link penalty warning or by
                    // aiming Link.
                    Demon.captureStatusViewer.UpdateWithCaptureable(Demon.player.captureTarget);
                    if (confirmed)
                    {
                        // Fuse and soul armor previews can be accepted without enough currency, so
                        // the cost is rechecked here and the choice is sent back to stable
                        // selection instead of going on. Example for fuse: 503 checks the cost of
                        // stable[5], and on failure becomes 3 so only the second pick is redone.
                        if (m_selectedActiveAbility is FuseDemonsAbility && Demon.player.currency < Demon.player.stable[m_selectedParameter / 100].abilitySet.modifyCost)
                        {
                            m_selectedParameter = m_selectedParameter - (m_selectedParameter / 100) * 100;
                            SetPlayerControllerState(PlayerControllerState.StableSelection);
                            MessageLog.AddMessageAndAcknowledge("Alright then.", MessageColor.Normal);
                            break;
                        }
                        else if (m_selectedActiveAbility is SoulArmorAbility && Demon.player.currency < Demon.player.stable[m_selectedParameter].abilitySet.soulArmorCost)
                        {
                            m_selectedParameter = -1;
                            SetPlayerControllerState(PlayerControllerState.StableSelection);
                            MessageLog.AddMessageAndAcknowledge("Alright then.", MessageColor.Normal);
                            break;
                        }

                        // More warnings queued: show the next; the ability is used only after
                        // every one is accepted.
                        if (m_confirmationsRequired.Count > 0)
                        {
                            PostConfirmationMessage();
                        }
                        else
                        {
                            SetPlayerControllerState(PlayerControllerState.Complete);
                        }
                    }
                    else
                    {
                        // Declining a two-pick ability keeps the first pick (the parameter minus
                        // its hundreds) and reopens the second selector; single-pick abilities
                        // reset the parameter to -1 and reopen their own selector.
                        if (m_selectedActiveAbility is FuseDemonsAbility)
                        {
                            m_selectedParameter = m_selectedParameter - (m_selectedParameter / 100) * 100;
                            SetPlayerControllerState(PlayerControllerState.StableSelection);
                            MessageLog.AddMessageAndAcknowledge("Alright then.", MessageColor.Normal);
                        }
                        else if (m_selectedActiveAbility is SoulArmorAbility)
                        {
                            m_selectedParameter = -1;
                            SetPlayerControllerState(PlayerControllerState.StableSelection);
                            MessageLog.AddMessageAndAcknowledge("Alright then.", MessageColor.Normal);
                        }
                        else if (m_selectedActiveAbility is TransposeSoulAbility)
                        {
                            m_selectedParameter = m_selectedParameter - (m_selectedParameter / 100) * 100;
                            SetPlayerControllerState(PlayerControllerState.AbilitySelection);
                            MessageLog.AddMessageAndAcknowledge("Alright then.", MessageColor.Normal);
                        }
                        else if (m_selectedActiveAbility is UpgradeRelicAbility)
                        {
                            m_selectedParameter = -1;
                            SetPlayerControllerState(PlayerControllerState.UpgradeSelection);
                            MessageLog.AddMessageAndAcknowledge("Alright then.", MessageColor.Normal);
                        }
                        else if (m_selectedActiveAbility is CallDemonAbility)
                        {
                            m_selectedParameter = -1;
                            SetPlayerControllerState(PlayerControllerState.CallDemonSelection);
                            MessageLog.AddMessageAndAcknowledge("Alright then.", MessageColor.Normal);
                        }
                        else if (m_selectedActiveAbility is ConsumeDemonAbility)
                        {
                            m_selectedParameter = -1;
                            SetPlayerControllerState(PlayerControllerState.StableSelection);
                            MessageLog.AddMessageAndAcknowledge("Alright then.", MessageColor.Normal);
                        }
                        else if (m_selectedActiveAbility is ApplyBrandAbility)
                        {
                            m_selectedParameter = m_selectedParameter - (m_selectedParameter / 100) * 100;
                            SetPlayerControllerState(PlayerControllerState.StableSelection);
                            MessageLog.AddMessageAndAcknowledge("Alright then.", MessageColor.Normal);
                        }
                        else if (m_selectedActiveAbility is RemoveBrandAbility)
                        {
                            m_selectedParameter = -1;
                            SetPlayerControllerState(PlayerControllerState.StableSelection);
                            MessageLog.AddMessageAndAcknowledge("Alright then.", MessageColor.Normal);
                        }
                        else if (m_selectedActiveAbility is DeleteBrandAbility)
                        {
                            m_selectedParameter = -1;
                            SetPlayerControllerState(PlayerControllerState.BrandSelection);
                            MessageLog.AddMessageAndAcknowledge("Alright then.", MessageColor.Normal);
                        }
                        else if (m_selectedActiveAbility is RefineBrandAbility)
                        {
                            m_selectedParameter = -1;
                            SetPlayerControllerState(PlayerControllerState.BrandSelection);
                            MessageLog.AddMessageAndAcknowledge("Alright then.", MessageColor.Normal);
                        }
                        else if (m_selectedActiveAbility is CreateBrandAbility)
                        {
                            m_selectedParameter = -1;
                            SetPlayerControllerState(PlayerControllerState.StableSelection);
                            MessageLog.AddMessageAndAcknowledge("Alright then.", MessageColor.Normal);
                        }
                        else
                        {
                            SetPlayerControllerState(PlayerControllerState.Initial);
                            m_repeatMode = RepeatMode.None;
                            m_selectedParameter = -1;
                            MessageLog.AddMessageAndAcknowledge("Alright then.", MessageColor.Normal);
                        }
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Adapter for character-sheet previews: only Accept counts as yes.
    /// </summary>
    protected void ProcessConfirmationResult(CharacterSheetResponse response)
    {
        if (response == CharacterSheetResponse.Accept)
        {
            ProcessConfirmationResult(true);
        }
        else
        {
            ProcessConfirmationResult(false);
        }
    }

    /// <summary>
    /// Chooses the basic action for a step toward targetPosition, in this priority: pass on your
    /// own cell (Comma or Control makes it a half pass), move into a free cell, swap with a
    /// swappable character, attack a hostile damageable character with the ability in slot 0.
    /// Returns true only when an ability was chosen, after ConfirmSelectedAbilityTargetCombo has
    /// moved the state on. A null cell returns false at once.
    /// </summary>
    protected bool ProcessMapPositionSelection(UnityEngine.Event inputEvent, IVector2 targetPosition)
    {
        bool abilityFired = false;

        Cell targetCell = Demon.activeLevel.GetCell(targetPosition);
        if (targetCell == null)
        {
            return false;
        }

        // A target equal to the entity's own cell comes from a key with no direction, such as
        // Keypad5 or Period, or from a click on a neighbour in no direction.
        if (targetPosition.x == entity.position.x
            && targetPosition.y == entity.position.y
            && CommonAbilitySet.Get(CommonAbilityId.BasicPass).CanUse(entity, targetPosition))
        {
            if (inputEvent.keyCode == UnityEngine.KeyCode.Comma || inputEvent.control)
            {
                m_selectedActiveAbility = CommonAbilitySet.Get(CommonAbilityId.BasicHalfPass);
            }
            else
            {
                m_selectedActiveAbility = CommonAbilitySet.Get(CommonAbilityId.BasicPass);
            }
            m_selectedTargetPosition = targetPosition;
            ConfirmSelectedAbilityTargetCombo();
            abilityFired = true;
        }
        else if (Demon.activeLevel.CanEntityMoveTo(entity, targetPosition))
        {
            // Moving is only chosen when BasicMove accepts the cell; CanEntityMoveTo alone is not
            // enough.
            if (CommonAbilitySet.Get(CommonAbilityId.BasicMove).CanUse(entity, targetPosition))
            {
                m_selectedActiveAbility = CommonAbilitySet.Get(CommonAbilityId.BasicMove);
                m_selectedTargetPosition = targetPosition;
                ConfirmSelectedAbilityTargetCombo();
                abilityFired = true;
            }

            //this handles the held++ case that would otherwise generate a confusing error message, and any other similarly cursed cases
            else if (entity.enchantable != null && entity.enchantable.HasEnchantment(EnchantmentType.HeldPlusPlus))
            {
                MessageLog.AddMessageAndAcknowledge("You cannot move while Held to this degree!", MessageColor.Caution);
            }
        }
        else if (targetCell.character != null
                 && MoveEffect.CanEntitySwapWith(entity, targetCell.character)
                 && Demon.activeLevel.CanEntitiesSwapPositions(entity, targetCell.character))
        {
            // Swapping places is done by the same BasicMove ability aimed at the occupied cell.
            if (CommonAbilitySet.Get(CommonAbilityId.BasicMove).CanUse(entity, targetPosition))
            {
                m_selectedActiveAbility = CommonAbilitySet.Get(CommonAbilityId.BasicMove);
                m_selectedTargetPosition = targetPosition;
                ConfirmSelectedAbilityTargetCombo();
                abilityFired = true;
            }

            //ditto, for the swap case
            else if (entity.enchantable != null && entity.enchantable.HasEnchantment(EnchantmentType.HeldPlusPlus))
            {
                MessageLog.AddMessageAndAcknowledge("You cannot swap positions while Held to this degree!", MessageColor.Caution);
            }
        }
        else if (targetCell.character != null
                 && Demon.activeLevel.GetCell(targetPosition).character.damageable != null
                 && entity.abilitySet.GetIfActiveAbility(0).CanUse(entity, targetPosition)
                 && entity.GetReaction(targetCell.character) == Reaction.Hostile)
        {
            // Bump attacks always use the ability in slot 0, the one no number key selects.
            m_selectedActiveAbility = entity.abilitySet.GetIfActiveAbility(0);
            m_selectedTargetPosition = targetPosition;
            ConfirmSelectedAbilityTargetCombo();
            abilityFired = true;
        }
        else if (!targetCell.solid
                && targetCell.character != null
                && entity.GetReaction(targetCell.character) != Reaction.Hostile)
        {
            // Reached for a non-hostile character on a non-solid cell that the player can neither
            // move onto, swap with nor attack.
            MessageLog.AddMessageAndAcknowledge("You cannot swap with disabled characters.", MessageColor.Caution);
        }

        //attack was fired
        if (abilityFired)
        {
            // Shift or Control also repositions allies: after a basic move, or a half pass with
            // Control held, each AI-controlled active ally is put in ForcedFollow with a
            // direction.
            if (inputEvent.shift || inputEvent.control)//autopositioning
            {
                if (m_selectedActiveAbility == CommonAbilitySet.Get(CommonAbilityId.BasicMove)
                    || (m_selectedActiveAbility == CommonAbilitySet.Get(CommonAbilityId.BasicHalfPass) && inputEvent.control))
                {
                    Summoner playerParty = entity as Summoner;
                    if (playerParty != null)
                    {
                        foreach (Character character in playerParty.actives)
                        {
                            if (character.aiController != null)
                            {
                                if (m_selectedActiveAbility == CommonAbilitySet.Get(CommonAbilityId.BasicMove))
                                {
                                    // Direction per ally after a move: if it is no farther from
                                    // the player than from the destination, or the destination is
                                    // within 2 steps of it, it follows the player's direction of
                                    // travel; otherwise it heads toward the player. Example: 3
                                    // from the player and 5 from the destination follows the
                                    // travel direction; 6 and 4 heads toward the player.
                                    int playerDistance = GridUtility.GetWalkDistanceTo(character.position, entity.position);
                                    int targetDistance = GridUtility.GetWalkDistanceTo(character.position, targetPosition);
                                    if (playerDistance <= targetDistance)//chasing
                                    {
                                        character.aiController.SetMode(AiController.AiMode.ForcedFollow, GridUtility.GetDirectionTo(entity.position, targetPosition));
                                    }
                                    else if (targetDistance <= 2)//catching up
                                    {
                                        character.aiController.SetMode(AiController.AiMode.ForcedFollow, GridUtility.GetDirectionTo(entity.position, targetPosition));
                                    }
                                    else//catching up because they are lagging
                                    {
                                        character.aiController.SetMode(AiController.AiMode.ForcedFollow, GridUtility.GetDirectionTo(character.position, entity.position));
                                    }
                                }
                                else
                                {
                                    character.aiController.SetMode(AiController.AiMode.ForcedFollow, GridUtility.GetDirectionTo(character.position, entity.position));
                                }
                            }
                        }
                    }
                }
            }
        }

        return abilityFired;
    }

    /// <summary>
    /// Abandons the run only when the entered text exactly equals the player's proper name;
    /// anything else cancels with a message.
    /// </summary>
    protected void ProcessSuicideNameEntryResult(string result)
    {
        if (result == Demon.player.properName)
        {
            Demon.Defeat();
        }
        else
        {
            MessageLog.AddMessageAndAcknowledge("Alright then.", MessageColor.Normal);
        }
    }

    //state event processing

    public bool ProcessFrame()
    {
        // Only handlers that can reach Complete are checked afterward. The others return false
        // even if their handler chose an ability; ProcessFrame then returns true on the next call
        // through the Complete case.
        switch (m_playerControllerState)
        {
            case PlayerControllerState.None:
                {
                    return false;
                }
            case PlayerControllerState.Initial:
                {
                    Process_Initial();
                    if (m_playerControllerState == PlayerControllerState.Complete)
                    {
                        return true;
                    }
                    return false;
                }
            case PlayerControllerState.StableSelection:
                {
                    Process_StableSelection();
                    if (m_playerControllerState == PlayerControllerState.Complete)
                    {
                        return true;
                    }
                    return false;
                }
            case PlayerControllerState.TargetSelection:
                {
                    Process_TargetSelection();
                    if (m_playerControllerState == PlayerControllerState.Complete)
                    {
                        return true;
                    }
                    return false;
                }
            case PlayerControllerState.AbilitySelection:
                {
                    Process_AbilitySelection();
                    if (m_playerControllerState == PlayerControllerState.Complete)
                    {
                        return true;
                    }
                    return false;
                }
            case PlayerControllerState.HamburgerSelection:
                {
                    Process_HamburgerSelection();
                    if (m_playerControllerState == PlayerControllerState.Complete)
                    {
                        return true;
                    }
                    return false;
                }
            case PlayerControllerState.AbilitySwapFirst:
                {
                    Process_AbilitySwapFirst();
                    return false;
                }
            case PlayerControllerState.AbilitySwapSecond:
                {
                    Process_AbilitySwapSecond();
                    return false;
                }
            case PlayerControllerState.PortalSelection:
                {
                    Process_PortalSelection();
                    return false;
                }
            case PlayerControllerState.ItemSelection:
                {
                    Process_ItemSelection();
                    return false;
                }
            case PlayerControllerState.BrandSelection:
                {
                    Process_BrandSelection();
                    return false;
                }
            case PlayerControllerState.UpgradeSelection:
                {
                    Process_UpgradeSelection();
                    return false;
                }
            case PlayerControllerState.ViewingParty:
                {
                    Process_ViewingParty();
                    return false;
                }
            case PlayerControllerState.ViewingMap:
                {
                    Process_ViewingMiniMap();
                    return false;
                }
            case PlayerControllerState.ViewingHighScores:
                {
                    Process_ViewingHighScores();
                    return false;
                }
            case PlayerControllerState.ViewingGhostStats:
                {
                    Process_ViewingGhostStats();
                    return false;
                }
            case PlayerControllerState.ViewingReport:
                {
                    Process_ViewingReport();
                    return false;
                }
            case PlayerControllerState.ViewingCodexDaemonium:
                {
                    Process_ViewingCodexDaemonium();
                    return false;
                }
            case PlayerControllerState.CallDemonSelection:
                {
                    Process_CallDemonSelection();
                    return false;
                }
            case PlayerControllerState.SettingOptions:
                {
                    Process_SettingOptions();
                    return false;
                }
            case PlayerControllerState.QuitConfirmation:
                {
                    Process_QuitConfirmation();
                    return false;
                }
            case PlayerControllerState.Repeating:
                {
                    Process_Repeating();
                    if (m_playerControllerState == PlayerControllerState.Complete)
                    {
                        return true;
                    }
                    return false;
                }
            case PlayerControllerState.Confirming:
                {
                    Process_Confirming();
                    if (m_playerControllerState == PlayerControllerState.Complete)
                    {
                        return true;
                    }
                    return false;
                }
            case PlayerControllerState.Complete:
                {
                    return Process_Complete();
                }
            default:
                {
                    return false;
                }
        }
    }

    /// <summary>
    /// Reads one input event and acts on it. Directional keys go to ProcessMapPositionSelection;
    /// other keys set m_consideredAbility, open a menu or viewer state, or act at once. Cases that
    /// break out of the switch end at EvaluateConsideredAbility, which does nothing when no ability
    /// was considered. ProcessFrame ignores the return value and checks the state instead.
    /// </summary>
    protected bool Process_Initial()
    {
        UnityEngine.Event currentEvent = InputManager.GetNextInputEvent(this);
        if (currentEvent != null && currentEvent.isKey)
        {
            if(IsDirectionalInput(currentEvent))
            {
                IVector2 targetPosition = ApplyDirectionalInput(entity.position, currentEvent);
                if (ProcessMapPositionSelection(currentEvent, targetPosition))
                {
                    return true;
                }
            }
            else
            {
                switch (currentEvent.keyCode)
                {
                    // V opens the party viewer; Shift + V opens the element report instead.
                    case UnityEngine.KeyCode.V:
                        {
                            if (!currentEvent.shift)
                            {
                                HotkeyButton.SetInUseAbility(CommonAbilitySet.Get(CommonAbilityId.ViewParty));
                                SetPlayerControllerState(PlayerControllerState.ViewingParty);
                            }
                            else
                            {
                                SetPlayerControllerState(PlayerControllerState.ViewingReport);
                            }
                            break;
                        }

                    // A considers Link; the checks and aiming happen in EvaluateConsideredAbility
                    // after the switch.
                    case UnityEngine.KeyCode.A:
                        {
                            m_consideredAbility = CommonAbilitySet.Get(CommonAbilityId.Link);
                            HotkeyButton.SetInUseAbility(m_consideredAbility);
                            break;
                        }

                    // S considers Summon; Shift + S saves instead and considers nothing.
                    case UnityEngine.KeyCode.S:
                        {
                            if (!currentEvent.shift)
                            {
                                m_consideredAbility = CommonAbilitySet.Get(CommonAbilityId.Summon);
                                HotkeyButton.SetInUseAbility(m_consideredAbility);
                            }
                            else
                            {
                                MessageLog.AddMessage("Your game has been saved.", MessageColor.VeryGood);
                                MessageLog.AddMessage("You may press shift + Q to quit the game and resume where you left off later.", MessageColor.Tutorial);
                                Demon.SaveGame(true);
                            }
                            break;
                        }

                    case UnityEngine.KeyCode.M:
                    case UnityEngine.KeyCode.Tab:
                        {
                            SetPlayerControllerState(PlayerControllerState.ViewingMap);
                            HotkeyButton.SetInUseAbility(CommonAbilitySet.Get(CommonAbilityId.ViewMap));
                            break;
                        }

                    // High scores and ghost stats need online features; with them off, the key is
                    // refused and nothing else happens this frame.
                    case UnityEngine.KeyCode.Backslash:
                        {
                            if (OptionManager.useOnlineFeatures.setting == YesOrNoOption.Setting.No)
                            {
                                MessageLog.AddMessageAndAcknowledge("This command is not available when online features are disabled. Press '-' to access options if you wish to enable online features again.", MessageColor.Caution);
                                return false;
                            }
                            if (currentEvent.shift)
                            {
                                SetPlayerControllerState(PlayerControllerState.ViewingGhostStats);
                            }
                            else
                            {
                                SetPlayerControllerState(PlayerControllerState.ViewingHighScores);
                            }
                            break;
                        }

                    // C, T and E open the Command, Transmutations and Brands menus, recording the
                    // menu ability so Initial entry returns to it.
                    case UnityEngine.KeyCode.C:
                        {
                            m_currentHamburger = CommonAbilitySet.Get(CommonAbilityId.Command);
                            HotkeyButton.SetInUseAbility(m_currentHamburger);
                            SetPlayerControllerState(PlayerControllerState.HamburgerSelection);
                            break;
                        }

                    case UnityEngine.KeyCode.X:
                        {
                            m_consideredAbility = CommonAbilitySet.Get(CommonAbilityId.Examine);
                            HotkeyButton.SetInUseAbility(m_consideredAbility);
                            break;
                        }

                    // Shift or Caps Lock turns the dismiss key into Delete Demon, without a hotkey
                    // highlight.
                    case UnityEngine.KeyCode.D:
                        {
                            if (currentEvent.capsLock || currentEvent.shift)
                            {
                                m_consideredAbility = CommonAbilitySet.Get(CommonAbilityId.DeleteDemon);
                            }
                            else
                            {
                                m_consideredAbility = CommonAbilitySet.Get(CommonAbilityId.Unsummon);
                                HotkeyButton.SetInUseAbility(m_consideredAbility);
                            }
                            break;
                        }

                    case UnityEngine.KeyCode.T:
                        {
                            m_currentHamburger = CommonAbilitySet.Get(CommonAbilityId.Transmutations);
                            HotkeyButton.SetInUseAbility(m_currentHamburger);
                            SetPlayerControllerState(PlayerControllerState.HamburgerSelection);
                            break;
                        }

                    case UnityEngine.KeyCode.Alpha1:
                    case UnityEngine.KeyCode.Alpha2:
                    case UnityEngine.KeyCode.Alpha3:
                    case UnityEngine.KeyCode.Alpha4:
                    case UnityEngine.KeyCode.Alpha5:
                    case UnityEngine.KeyCode.Alpha6:
                    case UnityEngine.KeyCode.Alpha7:
                    case UnityEngine.KeyCode.Alpha8:
                        {
                            if (entity.abilitySet != null)
                            {
                                // Number keys map to ability slots by key offset: Alpha1 gives
                                // slot 1 up to Alpha8 for slot 8, leaving slot 0 for the bump
                                // attack in ProcessMapPositionSelection.
                                m_consideredAbility = entity.abilitySet.GetIfActiveAbility((int)currentEvent.keyCode - (int)UnityEngine.KeyCode.Alpha0);
                                HotkeyButton.SetInUseAbility(m_consideredAbility);
                            }
                            break;
                        }

                    case UnityEngine.KeyCode.I:
                        {
                            m_pingItemButton = false;
                            m_lastHotkeyUsed = currentEvent.keyCode;
                            HotkeyButton.SetInUseAbility(CommonAbilitySet.Get(CommonAbilityId.UseItem));
                            SetPlayerControllerState(PlayerControllerState.ItemSelection);
                            return false;
                        }

                    case UnityEngine.KeyCode.E:
                        {
                            m_currentHamburger = CommonAbilitySet.Get(CommonAbilityId.Brands);
                            HotkeyButton.SetInUseAbility(m_currentHamburger);
                            SetPlayerControllerState(PlayerControllerState.HamburgerSelection);
                            break;
                        }

                    case UnityEngine.KeyCode.Comma:
                    case UnityEngine.KeyCode.Period:
                        {
                            // Only shifted presses reach here, since IsDirectionalInput claims
                            // unshifted Comma and Period as a pass.
                            if (currentEvent.shift
                                && CommonAbilitySet.Get(CommonAbilityId.UsePortal).CanUse(entity, entity.position))
                            {
                                m_selectedActiveAbility = CommonAbilitySet.Get(CommonAbilityId.UsePortal);
                                m_selectedTargetPosition = entity.position;
                                ConfirmSelectedAbilityTargetCombo();
                                return true;
                            }
                            else if (currentEvent.shift)
                            {
                                MessageLog.AddMessageAndAcknowledge("There is no usable portal here. You can press Shift + 'p' to quick travel to a known usable portal.", MessageColor.Tutorial);
                            }
                            break;
                        }

                    case UnityEngine.KeyCode.Less:
                    case UnityEngine.KeyCode.Greater:
                        {
                            // Less and Greater use a portal on the player's cell without needing
                            // Shift.
                            if (CommonAbilitySet.Get(CommonAbilityId.UsePortal).CanUse(entity, entity.position))
                            {
                                m_selectedActiveAbility = CommonAbilitySet.Get(CommonAbilityId.UsePortal);
                                m_selectedTargetPosition = entity.position;
                                ConfirmSelectedAbilityTargetCombo();
                                return true;
                            }
                            MessageLog.AddMessageAndAcknowledge("There is no usable portal here. You can press Shift + 'p' to quick travel to a known usable portal.", MessageColor.Tutorial);
                            break;
                        }

                    case UnityEngine.KeyCode.P:
                        {
                            // Shift + P opens quick travel; plain P uses a portal underfoot.
                            if (currentEvent.shift)
                            {
                                HotkeyButton.SetInUseAbility(CommonAbilitySet.Get(CommonAbilityId.PortalTravel));
                                SetPlayerControllerState(PlayerControllerState.PortalSelection);
                                return false;
                            }
                            else if (CommonAbilitySet.Get(CommonAbilityId.UsePortal).CanUse(entity, entity.position))
                            {
                                m_selectedActiveAbility = CommonAbilitySet.Get(CommonAbilityId.UsePortal);
                                m_selectedTargetPosition = entity.position;
                                ConfirmSelectedAbilityTargetCombo();
                                return true;
                            }
                            else
                            {
                                MessageLog.AddMessageAndAcknowledge("There is no portal here. You can press Shift + 'p' to quick travel to known a portal.", MessageColor.Tutorial);
                            }
                            break;
                        }

                    case UnityEngine.KeyCode.G:
                        {
                            // Interactables take priority over items, and only the first item on
                            // the cell is picked up; a brand goes through ConfirmPickupResult.
                            // Pickups are queued as results rather than chosen as an ability, so
                            // this returns false.
                            Interactable currentInteractable = Demon.activeLevel.GetCell(entity.position).interactable;
                            Item currentItem = null;
                            if (Demon.activeLevel.GetCell(entity.position).items.Count > 0)
                            {
                                currentItem = Demon.activeLevel.GetCell(entity.position).items.First.Value;
                            }
                            if (currentInteractable != null)
                            {
                                m_selectedActiveAbility = CommonAbilitySet.Get(CommonAbilityId.Interact);
                                m_selectedTargetPosition = entity.position;
                                ConfirmSelectedAbilityTargetCombo();
                                return true;
                            }
                            else if (currentItem != null)
                            {
                                if (currentItem is Brand)
                                {
                                    Demon.QueueResult(new ConfirmPickupResult(Demon.player, currentItem));
                                }
                                else
                                {
                                    Demon.QueueResult(new PickupResult(Demon.player, currentItem));
                                }
                            }
                            else
                            {
                                MessageLog.AddMessageAndAcknowledge("There is nothing on the ground to pickup or interact with.", MessageColor.Normal);
                            }
                            return false;
                        }

                    case UnityEngine.KeyCode.O:
                        {
                            // O starts auto-explore; its first step is chosen immediately.
                            return ProcessAutoExploreInput();
                        }

                    case UnityEngine.KeyCode.R:
                    case UnityEngine.KeyCode.W:
                        {
                            // R and W share the rest logic, which may start a loop, pass one turn,
                            // or refuse.
                            ProcessRestInput();
                            return false;
                        }

                    case UnityEngine.KeyCode.Q:
                        {
                            // Shift + Q asks to save and quit through the QuitConfirmation state;
                            // Control + Q abandons the run after re-entering the name, with length
                            // limits of 3 and 12 passed to the request.
                            if (currentEvent.shift)
                            {
                                SetPlayerControllerState(PlayerControllerState.QuitConfirmation);
                                return false;
                            }
                            else if (currentEvent.control)
                            {
                                MessageLog.AddMessageAndAcknowledge("Are you sure you want to abandon the current game? If so, re-enter your summoner's name.", MessageColor.Warning);
                                StringRequest suicideNameEntry = (Instantiate(Resources.Load("Prefabs/UI/Components/StringRequest")) as UnityEngine.GameObject).GetComponent<StringRequest>();
                                suicideNameEntry.Initialize(ProcessSuicideNameEntryResult, "Re-enter name to abandon this game.", 3, 12, true, true, string.Empty);
                                return false;
                            }
                            break;
                        }

                    case UnityEngine.KeyCode.Minus:
                    case UnityEngine.KeyCode.KeypadMinus:
                        {
                            // Both minus keys open the options list.
                            SetPlayerControllerState(PlayerControllerState.SettingOptions);
                            return false;
                        }

                    case UnityEngine.KeyCode.Z:
                    case UnityEngine.KeyCode.Equals:
                        {
                            // Z and Equals start a two-key hotkey swap.
                            SetPlayerControllerState(PlayerControllerState.AbilitySwapFirst);
                            return false;
                        }

                    case UnityEngine.KeyCode.F5:
                        {
                            // F5 logs the screen and camera resolution details.
                            MessageLog.AddMessageAndAcknowledge("Demon thinks your desktop has a resolution of " + UnityEngine.Screen.currentResolution.width + "x" + UnityEngine.Screen.currentResolution.height + ", and is currently running at a resolution of " + UnityEngine.Screen.width + "x" + UnityEngine.Screen.height + ".", MessageColor.Normal);
                            MessageLog.AddMessageAndAcknowledge("The camera is rendering an area defined by " + UnityEngine.Camera.main.pixelRect.ToString() + ":" + UnityEngine.Camera.main.orthographicSize, MessageColor.Normal);
                            return false;
                        }

                    case UnityEngine.KeyCode.F10:
                        {
                            // F10 writes a dump of the party through PartyDumper.
                            PartyDumper.DumpPartyToFile(Demon.player);
                            return false;
                        }

                    case UnityEngine.KeyCode.F11:
                        {
                            // F11 toggles full screen.
                            ResolutionManager.ToggleFullScreen();
                            return false;
                        }

                    case UnityEngine.KeyCode.F12:
                        {
                            // F12 opens the message log in a document viewer.
                            DocumentViewer docViewer = (Instantiate(Resources.Load("Prefabs/UI/Components/DocumentViewer")) as UnityEngine.GameObject).GetComponent<DocumentViewer>();
                            docViewer.InitializeFromMessageLog();
                            return false;
                        }

                    case UnityEngine.KeyCode.Slash:
                    case UnityEngine.KeyCode.F1:
                        {
                            // F1, or Shift + Slash (the question mark), opens the manual's table
                            // of contents; plain Slash does nothing and is not counted as a wrong
                            // key.
                            if (currentEvent.keyCode == UnityEngine.KeyCode.F1 || currentEvent.shift)
                            {
                                DocumentViewer docViewer = (Instantiate(Resources.Load("Prefabs/UI/Components/DocumentViewer")) as UnityEngine.GameObject).GetComponent<DocumentViewer>();
                                docViewer.Initialize("TableOfContents");
                            }
                            return false;
                        }

                    case UnityEngine.KeyCode.BackQuote:
                        {
                            if (currentEvent.shift)
                            {
                                MessageLog.AddMessageAndAcknowledge("This is the 3/2/2020 version of Demon,", MessageColor.Normal);
                                MessageLog.AddMessageAndAcknowledge("using the 3/1/2020 scoring system.", MessageColor.Normal);
                                // The cycle is only mentioned from cycle 2 on.
                                if (Demon.player.cycle >= 2)
                                {
                                    MessageLog.AddMessageAndAcknowledge("You are on cycle " + Demon.player.cycle + ".", MessageColor.Normal);
                                }
                                // The stored score is ten times the shown value; integer division
                                // drops the last digit, so 1234 shows as 123.
                                MessageLog.AddMessageAndAcknowledge("Your current score is " + Demon.player.score / 10 + ".", MessageColor.Normal);
                            }
                            return false;
                        }

                    case UnityEngine.KeyCode.Numlock:
                    case UnityEngine.KeyCode.CapsLock:
                    case UnityEngine.KeyCode.RightControl:
                    case UnityEngine.KeyCode.LeftControl:
                    case UnityEngine.KeyCode.RightAlt:
                    // Modifier keys alone are ignored rather than counted as wrong keypresses.
                    case UnityEngine.KeyCode.LeftAlt:
                        {
                            break;
                        }

                    default:
                        {
                            // Each unrecognized key counts down; the fourth one prints the
                            // reminder and resets the count. Using an ability also resets it to 4
                            // at Complete.
                            m_wrongKeypressesBeforeReminder--;
                            if (m_wrongKeypressesBeforeReminder <= 0)
                            {
                                m_wrongKeypressesBeforeReminder = k_wrongKeypressesBetweenReminders;
                                MessageLog.AddMessageAndAcknowledge("Need help? Press '?' or F1 to access the game manual.", MessageColor.Tutorial);
                            }
                            return false;
                        }
                }

                // Recording the key lets the same key fire the ability again during target
                // selection.
                if (m_consideredAbility != null)
                {
                    m_lastHotkeyUsed = currentEvent.keyCode;
                }
                EvaluateConsideredAbility();
            }
        }

        return false;
    }

    /// <summary>
    /// Drives the shared character selector for stable-based abilities and packs each pick into
    /// m_selectedParameter. Cancel with nothing picked leaves for Initial, which reopens a
    /// hamburger menu if one is in use; cancel after a first pick clears it and reopens the first
    /// selector. Always returns false; ProcessFrame notices Complete by the state.
    /// </summary>
    protected bool Process_StableSelection()
    {
        // Keeps the brand being applied in the tooltip, unless the tooltip is already showing
        // something else the player is pointing at.
        if (m_selectedActiveAbility is ApplyBrandAbility)
        {
            if (!m_tooltip.visible || m_tooltip.item == m_selectedBrand)
            {
                m_tooltip.UpdateWithItem(m_selectedBrand);
            }
        }

        if (m_characterSelectRequest.ProcessFrame())
        {
            int result = m_characterSelectRequest.listingSelected;

            if (result == -1)
            {
                if (m_selectedParameter == -1)
                {
                    if (!m_forcedDelete)
                    {
                        MessageLog.AddMessageAndAcknowledge("Nevermind then.", MessageColor.Normal);
                    }
                    SetPlayerControllerState(PlayerControllerState.Initial);
                }
                else
                {
                    m_selectedParameter = -1;
                    if (m_selectedActiveAbility is ApplyBrandAbility)
                    {
                        SetPlayerControllerState(PlayerControllerState.BrandSelection);
                    }
                    else
                    {
                        SetPlayerControllerState(PlayerControllerState.StableSelection);
                    }
                }
            }
            else
            {
                // The party list starts with the player, so for stable-indexed abilities the row
                // is shifted down by one to give a stable index: row 3 becomes stable[2]. Revive,
                // dismiss, delete-ability, apply-brand and remove-brand index their own lists
                // directly.
                if (!(m_selectedActiveAbility is ReviveDemonAbility)
                    && !(m_selectedActiveAbility is UnsummonAbility)
                    && !(m_selectedActiveAbility is DeleteAbilityAbility)
                    && !(m_selectedActiveAbility is ApplyBrandAbility)
                    && !(m_selectedActiveAbility is RemoveBrandAbility))
                {
                    result--;
                }

                bool doubleProcess = false;
                if (m_selectedParameter == -1)
                {
                    m_selectedParameter = result;
                }
                else
                {
                    doubleProcess = true;
                    m_selectedParameter = m_selectedParameter + result * 100;
                }

                // Single-pick abilities, and fuse or apply-brand once their second pick is in, go
                // straight to evaluation on the player's own cell. Fuse after its first pick
                // re-enters StableSelection, whose entry step now shows the fusion preview list.
                if (m_selectedActiveAbility is DeleteDemonAbility
                     || m_selectedActiveAbility is CopyAbilityAbility
                     || m_selectedActiveAbility is ReviveDemonAbility
                     || m_selectedActiveAbility is UnsummonAbility
                     || m_selectedActiveAbility is RevelationAbility
                     || m_selectedActiveAbility is SoulArmorAbility
                     || m_selectedActiveAbility is ConsumeDemonAbility
                     || m_selectedActiveAbility is RemoveBrandAbility
                     || m_selectedActiveAbility is DeleteBrandAbility
                     || m_selectedActiveAbility is RefineBrandAbility
                     || m_selectedActiveAbility is CreateBrandAbility
                     || (m_selectedActiveAbility is FuseDemonsAbility && (m_selectedParameter > 99 || doubleProcess))
                     || (m_selectedActiveAbility is ApplyBrandAbility && (m_selectedParameter > 99 || doubleProcess)))
                {
                    m_selectedTargetPosition = entity.position;
                    ConfirmSelectedAbilityTargetCombo();
                }

                else if (m_selectedActiveAbility is FuseDemonsAbility)
                {
                    SetPlayerControllerState(PlayerControllerState.StableSelection);
                }

                else if (m_selectedActiveAbility is DeleteAbilityAbility || m_selectedActiveAbility is TransposeSoulAbility)
                {
                    SetPlayerControllerState(PlayerControllerState.AbilitySelection);
                }
                else
                {
                    SetPlayerControllerState(PlayerControllerState.TargetSelection);
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Moves the aim cursor with directional keys, cancels on Escape, and fires on Enter or a
    /// repeat of the key that chose the ability. Keyboard input also records the mouse's world
    /// position and waits for real mouse movement, so ProcessMapMouseOver does not snap the cursor
    /// back under a still mouse.
    /// </summary>
    protected bool Process_TargetSelection()
    {
        UnityEngine.Event currentEvent = InputManager.GetNextInputEvent(this);
        if (currentEvent != null && currentEvent.isKey)
        {
            m_lastMouseOverWorldPosition = InputManager.Get3DMousePosition();
            m_waitingForMouseMovement = true;
            if(IsDirectionalInput(currentEvent))
            {
                IVector2 futureTarget = ApplyDirectionalInput(m_targetCursor.position, currentEvent);
                SetAbilityTarget(futureTarget);
            }
            else
            {
                switch (currentEvent.keyCode)
                {
                    case UnityEngine.KeyCode.Escape:
                        {
                            MessageLog.AddMessageAndAcknowledge("Nevermind then.", MessageColor.Normal);
                            SetPlayerControllerState(PlayerControllerState.Initial);
                            return false;
                        }

                    case UnityEngine.KeyCode.Return:
                        {
                            return TargetSelected();
                        }
                }

                if (m_lastHotkeyUsed != 0)
                {
                    if (currentEvent.keyCode == m_lastHotkeyUsed)
                    {
                        return TargetSelected();
                    }
                }
            }
        }

        // Examine keeps a tooltip under the cursor as it moves, since ProcessMapMouseOver leaves
        // tooltips alone while examining.
        if (m_selectedActiveAbility is ExamineAbility)
        {
            ShowTooltipForPosition(m_targetCursor.position);
        }

        return false;
    }

    /// <summary>
    /// Second step for delete-ability and transpose: the chosen ability index is added times 100 to
    /// the demon already picked. Cancel returns to the first step with the pick cleared.
    /// </summary>
    protected bool Process_AbilitySelection()
    {
        if (m_abilitySelectRequest.ProcessFrame())
        {
            int result = m_abilitySelectRequest.listingSelected;
            if (result == -1)
            {
                m_selectedParameter = -1;
                SetPlayerControllerState(PlayerControllerState.StableSelection);
            }
            else
            {
                bool doubleProcess = false;
                if (m_selectedParameter == -1)
                {
                    m_selectedParameter = result;
                }
                else
                {
                    doubleProcess = true;
                    m_selectedParameter = m_selectedParameter + result * 100;
                }

                if (m_selectedActiveAbility is DeleteAbilityAbility || m_selectedActiveAbility is TransposeSoulAbility)
                {
                    if (m_selectedParameter > 99 || doubleProcess)
                    {
                        m_selectedTargetPosition = entity.position;
                        ConfirmSelectedAbilityTargetCombo();
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// The selector's index addresses m_currentHamburgerList. Cancel clears the menu ability so the
    /// Initial entry step does not reopen the menu.
    /// </summary>
    protected bool Process_HamburgerSelection()
    {
        if (m_abilitySelectRequest.ProcessFrame())
        {
            int result = m_abilitySelectRequest.listingSelected;
            if (result == -1)
            {
                m_currentHamburger = null;
                SetPlayerControllerState(PlayerControllerState.Initial);
            }
            else
            {
                m_consideredAbility = m_currentHamburgerList[result];
                EvaluateConsideredAbility();
            }
        }
        return false;
    }

    /// <summary>
    /// Fires at the cursor when the player can see the cell and the ability accepts it with the
    /// current parameter. Examine only opens the sheet and stays in target selection, returning
    /// false, so no turn is spent.
    /// </summary>
    protected bool TargetSelected()
    {
        if (SightUtility.CanSee(entity, entity.position, m_targetCursor.position)
            && m_selectedActiveAbility.CanUse(entity, m_targetCursor.position, m_selectedParameter))
        {
            if (m_selectedActiveAbility is ExamineAbility)
            {
                ExamineAtPosition(m_targetCursor.position);
                return false;
            }
            else
            {
                m_selectedTargetPosition = m_targetCursor.position;
                ConfirmSelectedAbilityTargetCombo();
                return true;
            }
        }
        else
        {
            MessageLog.AddMessageAndAcknowledge("Your current target is invalid!", MessageColor.Caution);
        }
        return false;
    }

    /// <summary>
    /// First key of a hotkey swap. Alpha1 to Alpha8 give slots 1 to 8 (Alpha3 is slot 3), valid
    /// only up to abilityCount - 1; with abilityCount 5 only keys 1 to 4 are accepted, and slot 0
    /// cannot be swapped this way. Other keys are ignored.
    /// </summary>
    protected bool Process_AbilitySwapFirst()
    {
        UnityEngine.Event currentEvent = InputManager.GetNextInputEvent(this);
        if (currentEvent != null && currentEvent.isKey)
        {
            if (currentEvent.keyCode >= UnityEngine.KeyCode.Alpha1 && currentEvent.keyCode <= UnityEngine.KeyCode.Alpha8)
            {
                int currentAbilitySlot = (int)currentEvent.keyCode - (int)UnityEngine.KeyCode.Alpha1 + 1;
                if (currentAbilitySlot <= entity.abilitySet.abilityCount - 1)
                {
                    m_abilitySwapSlot = currentAbilitySlot;
                    SetPlayerControllerState(PlayerControllerState.AbilitySwapSecond);
                }
                else
                {
                    MessageLog.AddMessageAndAcknowledge("You don't have an ability in that slot yet.", MessageColor.Caution);
                    SetPlayerControllerState(PlayerControllerState.AbilitySwapFirst);
                }
            }
            else if (currentEvent.keyCode == UnityEngine.KeyCode.Escape)
            {
                MessageLog.AddMessageAndAcknowledge("Alright then.", MessageColor.Normal);
                SetPlayerControllerState(PlayerControllerState.Initial);
            }
        }
        return false;
    }

    /// <summary>
    /// Second key: a valid slot swaps the two slots in the ability set, refreshes the player's
    /// hotkey bar and returns to Initial.
    /// </summary>
    protected bool Process_AbilitySwapSecond()
    {
        UnityEngine.Event currentEvent = InputManager.GetNextInputEvent(this);
        if (currentEvent != null && currentEvent.isKey)
        {

            if (currentEvent.keyCode >= UnityEngine.KeyCode.Alpha1 && currentEvent.keyCode <= UnityEngine.KeyCode.Alpha8)
            {
                int currentAbilitySlot = (int)currentEvent.keyCode - (int)UnityEngine.KeyCode.Alpha1 + 1;
                if (currentAbilitySlot <= entity.abilitySet.abilityCount - 1)
                {
                    entity.abilitySet.SwapAbilitySlots(currentAbilitySlot, m_abilitySwapSlot);
                    Demon.playerHotkeyBar.UpdateWithAbilitySet(entity.abilitySet);
                    MessageLog.AddMessageAndAcknowledge("Swap complete.", MessageColor.Normal);
                    SetPlayerControllerState(PlayerControllerState.Initial);
                    return false;
                }
                else if (currentAbilitySlot == m_abilitySwapSlot)
                {
                    MessageLog.AddMessageAndAcknowledge("You already selected that ability.", MessageColor.Caution);
                    SetPlayerControllerState(PlayerControllerState.AbilitySwapSecond);
                }
                else
                {
                    MessageLog.AddMessageAndAcknowledge("You don't have an ability in that slot yet.", MessageColor.Caution);
                    SetPlayerControllerState(PlayerControllerState.AbilitySwapSecond);
                }
            }
            else if (currentEvent.keyCode == UnityEngine.KeyCode.Escape)
            {
                MessageLog.AddMessageAndAcknowledge("Alright then.", MessageColor.Normal);
                SetPlayerControllerState(PlayerControllerState.Initial);
            }
        }
        return false;
    }

    /// <summary>
    /// Starts auto travel to the chosen known destination with a PlayerTravel path;
    /// Process_Repeating then walks it one step per turn.
    /// </summary>
    protected bool Process_PortalSelection()
    {
        if (m_destinationSelectRequest.ProcessFrame())
        {
            m_selectedParameter = m_destinationSelectRequest.listingSelected;
            if (m_selectedParameter == -1)
            {
                SetPlayerControllerState(PlayerControllerState.Initial);
            }
            else
            {
                autoTravelPath = PathingUtility.GetPath(entity, entity.position, m_knownDestinations[m_selectedParameter].position, PathingMode.PlayerTravel);
                m_repeatMode = RepeatMode.AutoTravel;
                SetPlayerControllerState(PlayerControllerState.Repeating);
                m_firstRepeat = true;
            }
        }
        return false;
    }

    /// <summary>
    /// The item's onUseAbility goes through the normal checks. m_selectedItem stays set so the use
    /// message names the item and Use receives it at Complete. The parameter is reset because the
    /// list index meant the item, not a parameter of the ability.
    /// </summary>
    protected bool Process_ItemSelection()
    {
        if (m_itemStackSelectRequest.ProcessFrame())
        {
            m_selectedParameter = m_itemStackSelectRequest.listingSelected;
            if (m_selectedParameter == -1)
            {
                SetPlayerControllerState(PlayerControllerState.Initial);
            }
            else
            {
                m_selectedItem = entity.inventory.stackedItems[m_selectedParameter].item as Consumable;
                m_consideredAbility = m_selectedItem.onUseAbility;
                m_selectedParameter = -1;
                EvaluateConsideredAbility();
            }
        }
        return false;
    }

    /// <summary>
    /// The brand index stays in m_selectedParameter: for apply-brand it becomes the first pick read
    /// by the StableSelection entry step, while delete, refine and other brand actions go straight
    /// to evaluation.
    /// </summary>
    protected bool Process_BrandSelection()
    {
        if (m_brandSelectRequest.ProcessFrame())
        {
            m_selectedParameter = m_brandSelectRequest.listingSelected;
            if (m_selectedParameter == -1)
            {
                SetPlayerControllerState(PlayerControllerState.Initial);
            }
            else
            {
                if (m_selectedActiveAbility is ApplyBrandAbility)
                {
                    m_selectedBrand = entity.inventory.carriedBrands[m_selectedParameter];
                    SetPlayerControllerState(PlayerControllerState.StableSelection);
                }
                else
                {
                    m_selectedBrand = entity.inventory.carriedBrands[m_selectedParameter];
                    m_selectedTargetPosition = entity.position;
                    ConfirmSelectedAbilityTargetCombo();
                }
            }
        }
        return false;
    }

    /// <summary>
    /// The upgrade index is evaluated at once; the RelicUpgrade confirmation rebuilds the same list
    /// to read it.
    /// </summary>
    protected bool Process_UpgradeSelection()
    {
        if (m_upgradeSelectRequest.ProcessFrame())
        {
            m_selectedParameter = m_upgradeSelectRequest.listingSelected;
            if (m_selectedParameter == -1)
            {
                SetPlayerControllerState(PlayerControllerState.Initial);
            }
            else
            {
                m_selectedTargetPosition = entity.position;
                ConfirmSelectedAbilityTargetCombo();
            }
        }
        return false;
    }

    /// <summary>
    /// Row 0 of the party list is the player and row n is stable[n - 1]. Re-entering ViewingParty
    /// reopens the list behind the sheet so another member can be viewed.
    /// </summary>
    protected bool Process_ViewingParty()
    {
        if (m_characterSelectRequest.ProcessFrame())
        {
            m_selectedParameter = m_characterSelectRequest.listingSelected;
            if (m_selectedParameter == -1)
            {
                SetPlayerControllerState(PlayerControllerState.Initial);
            }
            else
            {
                SetPlayerControllerState(PlayerControllerState.ViewingParty);
                if (m_selectedParameter == 0)
                {
                    CharacterSheet characterSheet = (Instantiate(Resources.Load("Prefabs/UI/Components/InformativeCharacterSheet")) as UnityEngine.GameObject).GetComponent<InformativeCharacterSheet>();
                    characterSheet.Initialize(Demon.player);
                }
                else
                {
                    CharacterSheet characterSheet = (Instantiate(Resources.Load("Prefabs/UI/Components/InformativeCharacterSheet")) as UnityEngine.GameObject).GetComponent<InformativeCharacterSheet>();
                    characterSheet.Initialize(Demon.player.stable[m_selectedParameter - 1]);
                }
            }
        }
        return false;
    }

    protected bool Process_ViewingMiniMap()
    {
        if (m_mapViewer.ProcessFrame())
        {
            SetPlayerControllerState(PlayerControllerState.Initial);
            return false;
        }
        return false;
    }

    /// <summary>
    /// Two phases share this state. While the network request is pending, its display is driven; on
    /// success the score list is set up and then driven until closed, and on failure the state
    /// returns to Initial. A response of another request type yields an empty list.
    /// </summary>
    protected bool Process_ViewingHighScores()
    {
        if (!m_networkRequestDisplay.completed)
        {
            if (m_networkRequestDisplay.ProcessFrame())
            {
                if (m_networkRequestDisplay.successful)
                {
                    DemonGetHighScoresRequest request = m_networkRequestDisplay.request as DemonGetHighScoresRequest;
                    List<HighScore> highScores = new List<HighScore>();
                    if (request != null)
                    {
                        highScores = request.GetHighScores();
                    }
                    m_highScoreSelectRequest.Initialize(highScores, "Press Enter or Escape to exit.");
                    m_highScoreSelectRequest.SetEnterKeyFunction(SelectRequest.EnterKeyFunction.Cancel);
                    return false;
                }
                else
                {
                    SetPlayerControllerState(PlayerControllerState.Initial);
                    return false;
                }
            }
            return false;
        }
        else
        {
            if (m_highScoreSelectRequest.ProcessFrame())
            {
                SetPlayerControllerState(PlayerControllerState.Initial);
            }
        }
        return false;
    }

    /// <summary>
    /// Same two phases as the high scores, for the ghost stats request.
    /// </summary>
    protected bool Process_ViewingGhostStats()
    {
        if (!m_networkRequestDisplay.completed)
        {
            if (m_networkRequestDisplay.ProcessFrame())
            {
                if (m_networkRequestDisplay.successful)
                {
                    DemonGetGhostStatsRequest request = m_networkRequestDisplay.request as DemonGetGhostStatsRequest;
                    List<GhostStats> ghostStats = new List<GhostStats>();
                    if (request != null)
                    {
                        ghostStats = request.GetGhostStats();
                    }
                    m_ghostStatsSelectRequest.Initialize(ghostStats, "Press Enter or Escape to exit.");
                    m_ghostStatsSelectRequest.SetEnterKeyFunction(SelectRequest.EnterKeyFunction.Cancel);
                    return false;
                }
                else
                {
                    SetPlayerControllerState(PlayerControllerState.Initial);
                    return false;
                }
            }
            return false;
        }
        else
        {
            if (m_ghostStatsSelectRequest.ProcessFrame())
            {
                SetPlayerControllerState(PlayerControllerState.Initial);
            }
        }
        return false;
    }

    /// <summary>
    /// The report is view-only; closing it returns to Initial.
    /// </summary>
    protected bool Process_ViewingReport()
    {
        if (m_elementReportSelectRequest.ProcessFrame())
        {
            SetPlayerControllerState(PlayerControllerState.Initial);
        }
        return false;
    }

    /// <summary>
    /// Reinitialize keeps the list open under the sheet so more demons can be viewed. The list
    /// index addresses FindAllDemons in the same order as the list built on entry.
    /// </summary>
    protected bool Process_ViewingCodexDaemonium()
    {
        if(m_codexDaemoniumSelectRequest.ProcessFrame())
        {
            m_selectedParameter = m_codexDaemoniumSelectRequest.listingSelected;
            if(m_selectedParameter == -1)
            {
                SetPlayerControllerState(PlayerControllerState.Initial);
            }
            else
            {
                m_codexDaemoniumSelectRequest.Reinitialize();
                List<Character> allDemons = new List<Character>();
                DemonReference.FindAllDemons(out allDemons);
                Character target = allDemons[m_selectedParameter];
                CharacterSheet characterSheet = (Instantiate(Resources.Load("Prefabs/UI/Components/InformativeCharacterSheet")) as UnityEngine.GameObject).GetComponent<InformativeCharacterSheet>();
                characterSheet.Initialize(target);
            }
        }
        return false;
    }

    /// <summary>
    /// The chosen index is evaluated at once; the CallDemon confirmation rebuilds the callable list
    /// to read the demon.
    /// </summary>
    protected bool Process_CallDemonSelection()
    {
        if(m_codexDaemoniumSelectRequest.ProcessFrame())
        {
            m_selectedParameter = m_codexDaemoniumSelectRequest.listingSelected;
            if(m_selectedParameter == -1)
            {
                SetPlayerControllerState(PlayerControllerState.Initial);
            }
            else
            {
                m_selectedTargetPosition = entity.position;
                ConfirmSelectedAbilityTargetCombo();
            }
        }
        return false;
    }

    /// <summary>
    /// Each pick cycles that option to its next setting and redraws the list. Switching suggestions
    /// recomputes or clears the hint highlight at once. Exiting saves PlayerPrefs.
    /// </summary>
    protected bool Process_SettingOptions()
    {
        if (m_optionRequest.ProcessFrame())
        {
            m_selectedParameter = m_optionRequest.listingSelected;
            if (m_selectedParameter == -1)
            {
                UnityEngine.PlayerPrefs.Save();
                SetPlayerControllerState(PlayerControllerState.Initial);
            }
            else
            {
                OptionManager.allOptions[m_selectedParameter].Increment();
                if (OptionManager.allOptions[m_selectedParameter] is ShowSuggestionsOption)
                {
                    if (OptionManager.showSuggestions.setting == YesOrNoOption.Setting.Yes)
                    {
                        HotkeyButton.SetHeyUseMeAbility(DetermineHints());
                    }
                    else
                    {
                        ClearAllHelp();
                    }
                }
                m_optionRequest.Reinitialize();
            }
        }
        return false;
    }

    /// <summary>
    /// Nothing to do per frame: the dialog created on entry answers through
    /// ProcessConfirmationResult.
    /// </summary>
    protected bool Process_QuitConfirmation()
    {
        return false;
    }

    /// <summary>
    /// Runs one step of resting, exploring or auto travel per call. Each step first stops the loop
    /// for combat, for critical danger (skipped on the first repeat) or for any pending input
    /// event, then takes the turn by choosing an ability and evaluating it. After the turn, Reset
    /// brings the state back to Repeating while the mode is still set.
    /// </summary>
    protected bool Process_Repeating()
    {
        if (m_repeatMode == RepeatMode.None)
        {
            SetPlayerControllerState(PlayerControllerState.Initial);
            UnityEngine.Debug.LogWarning("PlayerController.Process_Repeating: This should not be called when no repeat mode is active.");
            return false;
        }
        Character enemyCharacter = IsPartyInCombat();
        if (enemyCharacter == entity)
        {
            MessageLog.AddMessageAndAcknowledge("You have spotted an enemy!", MessageColor.Warning);
            m_repeatMode = RepeatMode.None;
            SetPlayerControllerState(PlayerControllerState.Initial);
            return false;
        }
        else if (enemyCharacter != null)
        {
            MessageLog.AddMessageAndAcknowledge(GrammarUtility.CreateActionMessage(enemyCharacter, null, "have spotted an enemy", "!"), MessageColor.Warning);
            m_repeatMode = RepeatMode.None;
            SetPlayerControllerState(PlayerControllerState.Initial);
            return false;
        }
        if (!m_firstRepeat)
        {
            Character characterInCriticalDanger = IsPartyInCriticalDanger();
            if (characterInCriticalDanger != null)
            {
                if (characterInCriticalDanger == entity)
                {
                    MessageLog.AddMessageAndAcknowledge("You feel on the verge of death!", MessageColor.Warning);
                }
                else
                {
                    MessageLog.AddMessageAndAcknowledge("One or more of your allies is on the verge of death!", MessageColor.Warning);
                }
                m_repeatMode = RepeatMode.None;
                SetPlayerControllerState(PlayerControllerState.Initial);
                return false;
            }
        }
        else
        {
            m_firstRepeat = false;
        }
        //esc to exit
        UnityEngine.Event currentEvent = InputManager.GetNextInputEvent(this);
        // Any input event at all stops the loop, not only Escape, and the event is consumed.
        if (currentEvent != null)
        {
            switch (m_repeatMode)
            {
                case RepeatMode.Resting:
                    {
                        MessageLog.AddMessageAndAcknowledge("You stop resting (input received.)", MessageColor.Normal);
                        m_restState = RestState.None;
                        break;
                    }
                case RepeatMode.Exploring:
                    {
                        MessageLog.AddMessageAndAcknowledge("You stop exploring (input received.)", MessageColor.Normal);
                        break;
                    }
                case RepeatMode.AutoTravel:
                    {
                        MessageLog.AddMessageAndAcknowledge("You stop travelling (input received.)", MessageColor.Normal);
                        break;
                    }
            }
            m_repeatMode = RepeatMode.None;
            SetPlayerControllerState(PlayerControllerState.Initial);
            return false;
        }
        else
        {
            switch (m_repeatMode)
            {
                case RepeatMode.Resting:
                    {
                        bool activeRested = IsPartyFullyRested(true, false, false);
                        bool inactiveRested = IsPartyFullyRested(false, true, false);
                        bool captureRested = IsPartyFullyRested(false, false, true);
                        // Resting ends only when everyone is rested and no patience or protect
                        // capture is in progress; with such a capture active, resting carries on
                        // as waiting.
                        if (activeRested
                            && inactiveRested
                            && captureRested
                            && !(Demon.player.captureTarget is PatienceCaptureable)
                            && !(Demon.player.captureTarget is ProtectCaptureable))
                        {
                            if (m_restState != RestState.Waiting)
                            {
                                bool playerIsTurtle = false;
                                bool partyIsTurtle = false;
                                // "Turtle" here means maximum HP below its base value, which
                                // resting does not restore; the completion message says whose
                                // maximum HP is missing.
                                if (entity.damageable != null && entity.damageable.maximumHealth < entity.damageable.baseMaximumHealth)
                                {
                                    playerIsTurtle = true;
                                }
                                foreach (Character ally in Demon.player.stable)
                                {
                                    if (ally.damageable != null && ally.damageable.maximumHealth < ally.damageable.baseMaximumHealth)
                                    {
                                        partyIsTurtle = true;
                                        break;
                                    }
                                }
                                if (!playerIsTurtle && !partyIsTurtle)
                                {
                                    MessageLog.AddMessageAndAcknowledge("Rest complete.", MessageColor.Good);
                                }
                                else if (playerIsTurtle && !partyIsTurtle)
                                {
                                    MessageLog.AddMessageAndAcknowledge("Rest complete, but you must defeat enemies to restore your missing Maximum HP.", MessageColor.Caution);
                                }
                                else if (!playerIsTurtle && partyIsTurtle)
                                {
                                    MessageLog.AddMessageAndAcknowledge("Rest complete, but you must defeat enemies to restore your allies' missing Maximum HP.", MessageColor.Caution);
                                }
                                else if (playerIsTurtle && partyIsTurtle)
                                {
                                    MessageLog.AddMessageAndAcknowledge("Rest complete, but you must defeat enemies to restore you and your allies' missing Maximum HP.", MessageColor.Caution);
                                }
                            }
                            else
                            {
                                MessageLog.AddMessageAndAcknowledge("Wait complete.", MessageColor.Good);
                            }
                        }
                        else
                        {
                            // Picks what is still being restored, in priority order, and announces
                            // only a change of that reason; ActiveParty has no message because
                            // "You begin resting." covers it.
                            RestState tempState = m_restState;
                            if (!activeRested)
                            {
                                m_restState = RestState.ActiveParty;
                            }
                            else if (!inactiveRested)
                            {
                                m_restState = RestState.InactiveParty;
                            }
                            else if (!captureRested)
                            {
                                m_restState = RestState.CaptureTarget;
                            }
                            else
                            {
                                m_restState = RestState.Waiting;
                            }

                            if (tempState != m_restState)
                            {
                                switch (m_restState)
                                {
                                    case RestState.InactiveParty:
                                        {
                                            MessageLog.AddMessageAndAcknowledge("You continue resting to restore your inactive allies.", MessageColor.Caution);
                                            break;
                                        }
                                    case RestState.CaptureTarget:
                                        {
                                            MessageLog.AddMessageAndAcknowledge("You continue resting to restore your temporary ally.", MessageColor.Caution);
                                            break;
                                        }
                                    case RestState.Waiting:
                                        {
                                            MessageLog.AddMessageAndAcknowledge("You continue waiting.", MessageColor.Normal);
                                            break;
                                        }
                                    default:
                                        break;
                                }
                            }
                            // The resting turn is taken by the player's AI controller, and the
                            // state is set to Complete directly, so the Complete entry step, which
                            // calls Use on the selected ability, does not run. Without an AI
                            // controller the loop ends below.
                            if (entity.aiController != null)
                            {
                                entity.aiController.ProcessRestingTurn();
                                m_playerControllerState = PlayerControllerState.Complete;
                                return true;
                            }
                        }
                        break;
                    }
                case RepeatMode.Exploring:
                    {
                        // Each explore step asks DemonAutoExplorer for the next cell; a failure
                        // posts its own message and ends the loop.
                        AutoExploreResult explorationResult = DemonAutoExplorer.AutoExplore();
                        if (explorationResult.successful)
                        {
                            // A next step equal to the current cell means waiting in place, so a
                            // pass is used instead of a move.
                            if (explorationResult.nextStep.x != entity.position.x || explorationResult.nextStep.y != entity.position.y)
                            {
                                m_selectedActiveAbility = CommonAbilitySet.Get(CommonAbilityId.BasicMove);
                            }
                            else
                            {
                                m_selectedActiveAbility = CommonAbilitySet.Get(CommonAbilityId.BasicPass);
                            }
                            m_selectedTargetPosition = explorationResult.nextStep;
                            ConfirmSelectedAbilityTargetCombo();
                            return true;
                        }
                        else
                        {
                            explorationResult.PostFailMessage();
                            m_repeatMode = RepeatMode.None;
                            SetPlayerControllerState(PlayerControllerState.Initial);
                            return false;
                        }
                    }
                case RepeatMode.AutoTravel:
                    {
                        // Each step checks that a basic move to the next path cell is usable,
                        // evaluates it, and only then removes the cell from the path. Any blocked
                        // step ends travel.
                        if (autoTravelPath.Count <= 0)
                        {
                            m_repeatMode = RepeatMode.None;
                            SetPlayerControllerState(PlayerControllerState.Initial);
                            return false;
                        }
                        if (CommonAbilitySet.Get(CommonAbilityId.BasicMove).CanUse(entity, autoTravelPath.First.Value, 0))
                        {
                            m_selectedActiveAbility = CommonAbilitySet.Get(CommonAbilityId.BasicMove);
                            m_selectedTargetPosition = autoTravelPath.First.Value;
                            ConfirmSelectedAbilityTargetCombo();
                            autoTravelPath.RemoveFirst();
                            return true;
                        }

                        else if (entity.enchantable != null && entity.enchantable.HasEnchantment(EnchantmentType.HeldPlusPlus))
                        {
                            MessageLog.AddMessageAndAcknowledge("You cannot move while held to this degree!", MessageColor.Caution);
                        }
                        else
                        {
                            MessageLog.AddMessageAndAcknowledge("Travel halted.", MessageColor.Normal);
                        }
                        m_repeatMode = RepeatMode.None;
                        SetPlayerControllerState(PlayerControllerState.Initial);
                        return false;
                    }
                default:
                    {
                        m_repeatMode = RepeatMode.None;
                        SetPlayerControllerState(PlayerControllerState.Initial);
                        return false;
                    }
            }
        }
        m_repeatMode = RepeatMode.None;
        SetPlayerControllerState(PlayerControllerState.Initial);
        return false;
    }

    /// <summary>
    /// Only keeps brand tooltips on screen while a confirmation is up; the dialog itself answers
    /// through ProcessConfirmationResult. For refining, the second tooltip shows the preview brand
    /// next to the current one.
    /// </summary>
    protected bool Process_Confirming()
    {
        if (m_selectedActiveAbility is ApplyBrandAbility)
        {
            if (!m_tooltip.visible || m_tooltip.item == m_selectedBrand)
            {
                m_tooltip.UpdateWithItem(m_selectedBrand, m_selectedCharacter);
            }
        }
        else if (m_selectedActiveAbility is DeleteBrandAbility)
        {
            if (!m_tooltip.visible || m_tooltip.item == m_selectedBrand)
            {
                m_tooltip.UpdateWithItem(m_selectedBrand);
            }
        }
        else if (m_selectedActiveAbility is ScanBrandAbility)
        {
            if (!m_tooltip.visible || m_tooltip.item == m_selectedBrand)
            {
                m_tooltip.UpdateWithItem(m_selectedBrand);
            }
        }
        else if (m_selectedActiveAbility is RefineBrandAbility)
        {
            if (!m_tooltip.visible || m_tooltip.item == m_selectedBrand)
            {
                m_tooltip.UpdateWithItem(m_selectedBrand);
            }
            if (!m_brandTooltip.visible || m_brandTooltip.brand == m_previewBrand)
            {
                m_brandTooltip.UpdateWithBrand(m_previewBrand);
            }
        }
        return false;
    }

    /// <summary>
    /// Complete is reported every call until something moves the state on, for example Reset.
    /// </summary>
    protected bool Process_Complete()
    {
        return true;
    }

    //input reactions

    protected bool ProcessAutoExploreInput()
    {
        // Refreshes party sight, checks that exploring is allowed, then takes the first step right
        // away and enters Repeating; returns true when a step was chosen. The state is set to
        // Repeating before the step is evaluated, so the evaluation can move it on to Confirming
        // or Complete.
        Demon.player.UpdatePlayerPartySight();
        AutoExploreResult validity = DemonAutoExplorer.CheckAutoExploreValidity(true);
        if (!validity.successful)
        {
            validity.PostFailMessage();
            return false;
        }
        AutoExploreResult explorationResult = DemonAutoExplorer.AutoExplore();
        if (explorationResult.successful)
        {
            m_repeatMode = RepeatMode.Exploring;
            HotkeyButton.SetInUseAbility(CommonAbilitySet.Get(CommonAbilityId.Explore));
            SetPlayerControllerState(PlayerControllerState.Repeating);
            m_firstRepeat = false;
            if (explorationResult.nextStep.x != entity.position.x || explorationResult.nextStep.y != entity.position.y)
            {
                m_selectedActiveAbility = CommonAbilitySet.Get(CommonAbilityId.BasicMove);
            }
            else
            {
                m_selectedActiveAbility = CommonAbilitySet.Get(CommonAbilityId.BasicPass);
            }
            m_selectedTargetPosition = explorationResult.nextStep;
            ConfirmSelectedAbilityTargetCombo();
            return true;
        }
        else
        {
            explorationResult.PostFailMessage();
            return false;
        }
    }

    protected void ProcessRestInput()
    {
        // Decides what resting means now: refused in combat, a resting loop if anyone still needs
        // rest, a waiting loop during patience or protect captures, and otherwise a single pass
        // turn with a note about any missing maximum HP.
        Demon.player.UpdatePlayerPartySight();
        Character enemyCharacter = IsPartyInCombat();
        bool everyoneWaitings = IsPartyFullyRested(true, true, true);
        if (enemyCharacter != null)
        {
            MessageLog.AddMessageAndAcknowledge("You cannot rest in combat!", MessageColor.Warning);
        }
        else if (!everyoneWaitings)
        {
            m_repeatMode = RepeatMode.Resting;
            m_restState = RestState.ActiveParty;
            MessageLog.AddMessageAndAcknowledge("You begin resting.", MessageColor.Normal);
            HotkeyButton.SetInUseAbility(CommonAbilitySet.Get(CommonAbilityId.Rest));
            SetPlayerControllerState(PlayerControllerState.Repeating);
            m_firstRepeat = true;
        }
        else if (Demon.player.captureTarget is PatienceCaptureable
                 || Demon.player.captureTarget is ProtectCaptureable)
        {
            m_repeatMode = RepeatMode.Resting;
            m_restState = RestState.Waiting;
            MessageLog.AddMessageAndAcknowledge("You begin waiting.", MessageColor.Normal);
            HotkeyButton.SetInUseAbility(CommonAbilitySet.Get(CommonAbilityId.Rest));
            SetPlayerControllerState(PlayerControllerState.Repeating);
            m_firstRepeat = true;
        }
        else if (everyoneWaitings)
        {
            bool playerIsTurtle = false;
            bool partyIsTurtle = false;
            if (entity.damageable != null && entity.damageable.maximumHealth < entity.damageable.baseMaximumHealth)
            {
                playerIsTurtle = true;
            }
            foreach (Character ally in Demon.player.stable)
            {
                if (ally.damageable != null && ally.damageable.maximumHealth < ally.damageable.baseMaximumHealth)
                {
                    partyIsTurtle = true;
                    break;
                }
            }
            if (!playerIsTurtle && !partyIsTurtle)
            {
                MessageLog.AddMessageAndAcknowledge("Your party is already fully rested.", MessageColor.Normal);
            }
            else if (playerIsTurtle && !partyIsTurtle)
            {
                MessageLog.AddMessageAndAcknowledge("Your party is already fully rested. Defeat enemies to recover your missing Maximum HP.", MessageColor.Caution);
            }
            else if (!playerIsTurtle && partyIsTurtle)
            {
                MessageLog.AddMessageAndAcknowledge("Your party is already fully rested. Defeat enemies to recover your allies' missing Maximum HP.", MessageColor.Caution);
            }
            else if (playerIsTurtle && partyIsTurtle)
            {
                MessageLog.AddMessageAndAcknowledge("Your party is already fully rested. Defeat enemies to recover you and your allies' missing Maximum HP.", MessageColor.Caution);
            }
            m_selectedActiveAbility = CommonAbilitySet.Get(CommonAbilityId.BasicPass);
            m_selectedTargetPosition = entity.position;
            ConfirmSelectedAbilityTargetCombo();
        }
    }

    //mouse-related input requests

    public void ProcessHotKeyClick(Ability hotKeyAbility)
    {
        // Mouse counterpart of Process_Initial's keys. During target selection, clicking the
        // hotkey already in use fires at the cursor. In Initial, menu and utility buttons open
        // their states, and any other ability becomes the considered ability, with
        // m_lastHotkeyUsed set so its key fires it during targeting. Clicks in other states, or
        // while another receiver is on top, are ignored.
        if (m_playerControllerState == PlayerControllerState.TargetSelection
            && InputManager.TopInputRequester().Equals(this)
            && hotKeyAbility == HotkeyButton.m_inUseAbility)
        {
            TargetSelected();
        }
        else if (m_playerControllerState == PlayerControllerState.Initial
                 && InputManager.TopInputRequester().Equals(this))
        {
            if (hotKeyAbility == CommonAbilitySet.Get(CommonAbilityId.ViewParty))
            {
                HotkeyButton.SetInUseAbility(CommonAbilitySet.Get(CommonAbilityId.ViewParty));
                SetPlayerControllerState(PlayerControllerState.ViewingParty);
            }
            else if (hotKeyAbility == CommonAbilitySet.Get(CommonAbilityId.CopyAbility))
            {
                m_consideredAbility = CommonAbilitySet.Get(CommonAbilityId.CopyAbility);
                HotkeyButton.SetInUseAbility(m_consideredAbility);
            }
            else if (hotKeyAbility == CommonAbilitySet.Get(CommonAbilityId.UseItem))
            {
                m_pingItemButton = false;
                HotkeyButton.SetInUseAbility(CommonAbilitySet.Get(CommonAbilityId.UseItem));
                m_lastHotkeyUsed = UnityEngine.KeyCode.I;
                SetPlayerControllerState(PlayerControllerState.ItemSelection);
                return;
            }
            else if (hotKeyAbility == CommonAbilitySet.Get(CommonAbilityId.Brands))
            {
                m_currentHamburger = CommonAbilitySet.Get(CommonAbilityId.Brands);
                HotkeyButton.SetInUseAbility(m_currentHamburger);
                SetPlayerControllerState(PlayerControllerState.HamburgerSelection);
                return;
            }
            else if (hotKeyAbility == CommonAbilitySet.Get(CommonAbilityId.ApplyBrand))
            {
                HotkeyButton.SetInUseAbility(CommonAbilitySet.Get(CommonAbilityId.ApplyBrand));
                SetPlayerControllerState(PlayerControllerState.BrandSelection);
                return;
            }
            else if (hotKeyAbility == CommonAbilitySet.Get(CommonAbilityId.Transmutations))
            {
                // Clicking Transmutations acknowledges its ping.
                m_pingTransmutationsButton = false;
                m_currentHamburger = CommonAbilitySet.Get(CommonAbilityId.Transmutations);
                HotkeyButton.SetInUseAbility(m_currentHamburger);
                SetPlayerControllerState(PlayerControllerState.HamburgerSelection);
                return;
            }
            else if (hotKeyAbility == CommonAbilitySet.Get(CommonAbilityId.Command))
            {
                m_currentHamburger = CommonAbilitySet.Get(CommonAbilityId.Command);
                HotkeyButton.SetInUseAbility(m_currentHamburger);
                SetPlayerControllerState(PlayerControllerState.HamburgerSelection);
                return;
            }
            else if (hotKeyAbility == CommonAbilitySet.Get(CommonAbilityId.PortalTravel))
            {
                HotkeyButton.SetInUseAbility(CommonAbilitySet.Get(CommonAbilityId.PortalTravel));
                SetPlayerControllerState(PlayerControllerState.PortalSelection);
                return;
            }
            else if ((hotKeyAbility is PlaceholderAbility)
                     && hotKeyAbility.name.Contains("Save"))
            {
                // Placeholder buttons are recognized by name: one containing "Save" saves, and one
                // containing "Help" opens the manual.
                MessageLog.AddMessage("Your game has been saved.", MessageColor.VeryGood);
                MessageLog.AddMessage("You may press shift + Q to quit the game and resume where you left off later.", MessageColor.Tutorial);
                Demon.SaveGame(true);
            }
            else if (hotKeyAbility == CommonAbilitySet.Get(CommonAbilityId.Explore))
            {
                ProcessAutoExploreInput();
                return;
            }
            else if (hotKeyAbility == CommonAbilitySet.Get(CommonAbilityId.Rest))
            {
                ProcessRestInput();
                return;
            }
            else if ((hotKeyAbility is PlaceholderAbility)
                     && hotKeyAbility.name.Contains("Help"))
            {
                DocumentViewer docViewer = (Instantiate(Resources.Load("Prefabs/UI/Components/DocumentViewer")) as UnityEngine.GameObject).GetComponent<DocumentViewer>();
                docViewer.Initialize("TableOfContents");
                return;
            }
            else
            {
                m_consideredAbility = hotKeyAbility;
                //whichever one passed in, set that to in use
                HotkeyButton.SetInUseAbility(hotKeyAbility);

                //now run through our list and find out which keycode relates to it
                if (entity.abilitySet != null)
                {
                    // The key is derived from the ability's position in the learned list: position
                    // 0 gives Alpha1, position 1 Alpha2, and so on. Common abilities then override
                    // it with their letter key.
                    System.Collections.Generic.List<Ability> allAbilities = new System.Collections.Generic.List<Ability>(entity.abilitySet.GetAllLearnedAbilities());
                    for (int i = 0; i < allAbilities.Count; ++i)
                    {
                        if (allAbilities[i] == m_consideredAbility)
                        {
                            m_lastHotkeyUsed = (UnityEngine.KeyCode)((int)UnityEngine.KeyCode.Alpha1 + i);
                            break;
                        }
                    }
                    if (m_consideredAbility == CommonAbilitySet.Get(CommonAbilityId.Summon))
                    {
                        m_lastHotkeyUsed = UnityEngine.KeyCode.S;
                    }
                    else if (m_consideredAbility == CommonAbilitySet.Get(CommonAbilityId.Link))
                    {
                        m_lastHotkeyUsed = UnityEngine.KeyCode.A;
                    }
                    else if (m_consideredAbility == CommonAbilitySet.Get(CommonAbilityId.Examine))
                    {
                        m_lastHotkeyUsed = UnityEngine.KeyCode.X;
                    }
                    else if (m_consideredAbility == CommonAbilitySet.Get(CommonAbilityId.Command))
                    {
                        m_lastHotkeyUsed = UnityEngine.KeyCode.C;
                    }
                    //transmutation is handled directly because two keys can go to the same place
                }
            }


            // Branches that did not return end here; with no considered ability set, this does
            // nothing.
            EvaluateConsideredAbility();
        }
    }

    public void ProcessMapMouseOver()
    {
        // Follows the mouse over the map in Initial, TargetSelection and Complete, including while
        // a WaitRequest is on top. In other states it forgets the last mouse cell, so the next
        // eligible frame counts as new. In Initial the cursor tracks the mouse and hides over
        // cells not in sight; in TargetSelection the aim follows the mouse under the movement rule
        // below.
        if (!InputManager.TopInputRequester().Equals(this)
            && !(InputManager.TopInputRequester() is WaitRequest))
        {
            return;
        }

        bool newToPositionOrFirstTime = false;

        switch (m_playerControllerState)
        {
            case PlayerControllerState.Initial:
            case PlayerControllerState.TargetSelection:
            case PlayerControllerState.Complete:
                {
                    if (m_lastMouseOverPosition.x != InputManager.Get2DMousePosition().x
                    || m_lastMouseOverPosition.y != InputManager.Get2DMousePosition().y)
                    {
                        newToPositionOrFirstTime = true;
                        m_lastMouseOverPosition = InputManager.Get2DMousePosition();
                    }
                    break;
                }
            default:
                {
                    m_lastMouseOverPosition = new IVector2(-1, -1);
                    return;
                }
        }

        if (m_playerControllerState == PlayerControllerState.Initial)
        {
            //move the cursor to the mouse
            m_targetCursor.position = InputManager.Get2DMousePosition();

            //set the cursor state
            Cell cell = Demon.activeLevel.GetCell(m_targetCursor.position);
            if (cell != null && cell.visibilityLevel == VisibilityLevel.InSight)
            {
                m_targetCursor.SetMode(TargetCursorMode.Normal);
            }
            else
            {
                m_targetCursor.SetMode(TargetCursorMode.Hidden);
            }

            //near end, set tooltip
        }
        else if (m_playerControllerState == PlayerControllerState.TargetSelection)
        {
            UnityEngine.Vector2 distance = m_lastMouseOverWorldPosition - InputManager.Get3DMousePosition();
            distance.x = UnityEngine.Mathf.Abs(distance.x);
            distance.y = UnityEngine.Mathf.Abs(distance.y);
            // Retarget when the mouse enters a new cell, or when it has moved more than 0.1 world
            // units on either axis since keyboard aiming last took over.
            if (newToPositionOrFirstTime
                || (m_waitingForMouseMovement && (distance.x > 0.1f || distance.y > 0.1f)))
            {
                m_waitingForMouseMovement = false;
                SetAbilityTarget(InputManager.Get2DMousePosition());
            }
        }

        // Tooltips follow the mouse except while examining, where Process_TargetSelection shows
        // the cursor cell instead.
        if (!(m_selectedActiveAbility is ExamineAbility))
        {
            ShowTooltipForPosition(InputManager.Get2DMousePosition());
        }
    }

    /// <summary>
    /// Remembered cells show only static things, portal first, then interactable, then item, and
    /// never a character; cells in sight show character, interactable, item, then portal. Unseen
    /// cells show nothing, and an empty cell leaves the tooltip unchanged.
    /// </summary>
    public void ShowTooltipForPosition(IVector2 targetPosition)
    {
        Cell displayCell = Demon.activeLevel.GetCell(targetPosition);
        if (displayCell == null || displayCell.visibilityLevel == VisibilityLevel.OutOfSight)
        {
            return;
        }

        if (displayCell != null && displayCell.visibilityLevel == VisibilityLevel.Remembered)
        {
            if (displayCell.portal != null && displayCell.portal.usable)
            {
                m_tooltip.UpdateWithPortal(displayCell.portal);
            }
            else if (displayCell.interactable != null)
            {
                m_tooltip.UpdateWithInteractable(displayCell.interactable);
            }
            else if (displayCell.items.Count > 0)
            {
                m_tooltip.UpdateWithItem(displayCell.items.First.Value);
            }
        }
        else
        {
            if (displayCell.character != null)
            {
                m_tooltip.UpdateWithCharacter(displayCell.character);
            }
            else if (displayCell.interactable != null)
            {
                m_tooltip.UpdateWithInteractable(displayCell.interactable);
            }
            else if (displayCell.items.Count > 0)
            {
                m_tooltip.UpdateWithItem(displayCell.items.First.Value);
            }
            else if (displayCell.portal != null && displayCell.portal.usable)
            {
                m_tooltip.UpdateWithPortal(displayCell.portal);
            }
        }
    }

    public void ProcessMapClick(UnityEngine.Event clickEvent)
    {
        // Left click in Initial on a cell in sight: out of combat, clicking yourself rests and any
        // other cell starts auto travel there; in combat only a single step is taken, as a move or
        // attack through ProcessMapPositionSelection. Right click examines. In TargetSelection, a
        // left click on the cursor fires and a click on another valid cell moves the aim there.
        if (!InputManager.TopInputRequester().Equals(this))
        {
            return;
        }

        switch (m_playerControllerState)
        {
            case PlayerControllerState.Initial:
                {
                    if (clickEvent.button == 0)
                    {
                        Cell clickedOnCell = Demon.activeLevel.GetCell(InputManager.Get2DMousePosition());
                        if (clickedOnCell == null || clickedOnCell.visibilityLevel != VisibilityLevel.InSight)
                        {
                            break;
                        }
                        Demon.player.UpdatePlayerPartySight();
                        if (IsPartyInCombat() == null)
                        {
                            if (Demon.player.position.x == clickedOnCell.position.x
                                     && Demon.player.position.y == clickedOnCell.position.y)//clicking on self
                            {
                                ProcessRestInput();
                            }
                            else
                            {
                                this.autoTravelPath = PathingUtility.GetPath(entity, entity.position, clickedOnCell.position, PathingMode.PlayerTravel);
                                m_repeatMode = RepeatMode.AutoTravel;
                                SetPlayerControllerState(PlayerControllerState.Repeating);
                                m_firstRepeat = true;
                            }
                        }
                        else
                        {
                            GridDirection mouseDirection = GridUtility.GetDirectionTo(entity.position, InputManager.Get2DMousePosition());
                            if (GridUtility.GetWalkDistanceTo(entity.position, clickedOnCell.position) <= 1)//clicking on a neighbor
                            {
                                // A neighbour is handled like a keypress in that direction.
                                IVector2 targetPosition = entity.position;
                                targetPosition.ApplyDirection(mouseDirection);
                                ProcessMapPositionSelection(clickEvent, targetPosition);
                            }
                            else
                            {
                                //look one cell in the direction of the mouse position, if the cell exists and isn't a collision, that's where the character moves or attacks this turn 
                                IVector2 adjustedPosition = entity.position;
                                adjustedPosition.ApplyDirection(mouseDirection);
                                Cell nextStepCell = Demon.activeLevel.GetCell(adjustedPosition);
                                if (adjustedPosition.x != entity.position.x || adjustedPosition.y != entity.position.y)
                                {
                                    if (nextStepCell != null && !nextStepCell.collision)
                                    {
                                        ProcessMapPositionSelection(clickEvent, adjustedPosition);
                                        break;
                                    }
                                }

                                //otherwise, if we can reach a square next to the one we are clicking on on this turn, do that
                                adjustedPosition = PathingUtility.GetNextStep(entity, InputManager.Get2DMousePosition(), PathingMode.Medium, true);
                                // A next step equal to the current position counts as no step, and
                                // the click then does nothing.
                                if (adjustedPosition.x != entity.position.x || adjustedPosition.y != entity.position.y)
                                {
                                    ProcessMapPositionSelection(clickEvent, adjustedPosition);
                                    break;
                                }
                            }
                        }
                    }
                    else if (clickEvent.button == 1)
                    {
                        ExamineAtCurrentMousePosition();
                    }
                    break;
                }
            case PlayerControllerState.TargetSelection:
                {
                    m_waitingForMouseMovement = false;
                    if (clickEvent.button == 0)
                    {
                        if (m_targetCursor.position.x == InputManager.Get2DMousePosition().x
                            && m_targetCursor.position.y == InputManager.Get2DMousePosition().y)
                        {
                            TargetSelected();
                        }
                        else if (m_possibleTargets.Contains(InputManager.Get2DMousePosition()))
                        {
                            SetAbilityTarget(InputManager.Get2DMousePosition());
                        }
                    }
                    else if (clickEvent.button == 1)
                    {
                        ExamineAtCurrentMousePosition();
                    }
                    break;
                }
            default:
                {
                    break;
                }
        }
    }

    /// <summary>
    /// Returns to the idle state, or back into Repeating while a repeat mode is active, so the loop
    /// continues on the next frame.
    /// </summary>
    public void Reset()
    {
        if (m_repeatMode == RepeatMode.None)
        {
            SetPlayerControllerState(PlayerControllerState.Initial);
        }
        else
        {
            SetPlayerControllerState(PlayerControllerState.Repeating);
        }
    }

    /// <summary>
    /// Ends any automatic loop from outside; through the Repeating exit step this also saves and
    /// redraws out-of-sight markers.
    /// </summary>
    public void StopRepeating()
    {
        if (m_repeatMode != RepeatMode.None)
        {
            m_repeatMode = RepeatMode.None;
            SetPlayerControllerState(PlayerControllerState.Initial);
        }
    }

    /// <summary>
    /// The flag is consumed on the next entry into Initial.
    /// </summary>
    public void SetToResumeCopyAbility()
    {
        m_resumeCopyAbility = true;
    }

    /// <summary>
    /// Writes flags only when true, which LoadFromXmlNode relies on; the suggestion is always
    /// written as its integer enum value.
    /// </summary>
    public override System.Xml.XmlNode SaveToXmlNode(System.Xml.XmlDocument document)
    {
        System.Xml.XmlNode elementNode = document.CreateElement("PlayerController");
        if (m_pingItemButton)
        {
            XmlUtility.AddInnerTextNode(elementNode, "pingItemButton", "true");
        }
        if (m_pingTransmutationsButton)
        {
            XmlUtility.AddInnerTextNode(elementNode, "pingTransmutationsButton", "true");
        }
        if (m_shownCopyAbility)
        {
            XmlUtility.AddInnerTextNode(elementNode, "shownCopyAbility", "true");
        }
        if (m_shownFuseDemons)
        {
            XmlUtility.AddInnerTextNode(elementNode, "shownFuseDemons", "true");
        }
        XmlUtility.AddInnerTextNode(elementNode, "transmutationSuggestion", ((int)m_transmutationSuggestion).ToString());
        return elementNode;
    }

    //internal state management

    protected bool SetAbilityTarget(IVector2 newPosition)
    {
        // Moves the aim cursor and rebuilds the indicators for the selected ability. Self-only
        // abilities (minimum and maximum range 0) snap any position to the user. The move only
        // happens when the position changes and lies within sight distance 8 of the user; returns
        // true when it moved. On cells outside m_possibleTargets the cursor is marked Invalid and
        // gets no indicators.
        bool useSpecialEquals = false;
        if (m_selectedActiveAbility.minRange == 0 && m_selectedActiveAbility.GetMaxRangeForUser(entity) == 0)
        {
            useSpecialEquals = true;
        }
        if (useSpecialEquals)
        {
            newPosition.x = entity.position.x;
            newPosition.y = entity.position.y;
        }

        if (newPosition.x != m_targetCursor.position.x || newPosition.y != m_targetCursor.position.y)
        {
            if (GridUtility.GetSightDistanceTo(entity.position, newPosition) <= 8)
            {
                m_targetCursor.position = newPosition;

                // Invalid markers are shown again before the new affected area hides the ones it
                // covers.
                foreach (InvalidTargetIndicator invalidTargetIndicator in m_invalidTargetIndicators)
                {
                    invalidTargetIndicator.GetComponent<UnityEngine.Renderer>().enabled = true;
                }
                foreach (FiringLineIndicator firingLineIndicator in m_firingLineIndicators)
                {
                    UnityEngine.Object.DestroyImmediate(firingLineIndicator.gameObject);
                }
                m_firingLineIndicators.Clear();
                foreach (AffectedAreaIndicator affectedAreaIndicator in m_affectedAreaIndicators)
                {
                    UnityEngine.Object.DestroyImmediate(affectedAreaIndicator.gameObject);
                }
                m_affectedAreaIndicators.Clear();
                if (m_landingPointIndicator != null)
                {
                    UnityEngine.Object.DestroyImmediate(m_landingPointIndicator.gameObject);
                }

                LinkedList<IVector2> firingLine = m_selectedActiveAbility.GetFiringLine(entity, m_targetCursor.position);
                LinkedList<IVector2> predictedTargetPositions = m_selectedActiveAbility.PredictTargetPositions(entity, m_targetCursor.position, firingLine);
                IVector2 predictedTargetPosition = m_targetCursor.position;
                // When the firing line predicts a first hit elsewhere, that cell is used for the
                // firing-line indicators and the link status.
                if (predictedTargetPositions.Count > 0)
                {
                    predictedTargetPosition = predictedTargetPositions.First.Value;
                }
                // While aiming Link at a character, the capture viewer previews that character's
                // capture; otherwise it shows the current capture target.
                if (m_selectedActiveAbility is LinkAbility && Demon.activeLevel.GetCell(predictedTargetPosition).character != null)
                {
                    Captureable target = Demon.activeLevel.GetCell(predictedTargetPosition).character.captureable;
                    Demon.captureStatusViewer.UpdateWithCaptureable(target);
                }
                else
                {
                    Demon.captureStatusViewer.UpdateWithCaptureable(Demon.player.captureTarget);
                }

                if (m_possibleTargets.Contains(m_targetCursor.position))
                {
                    m_targetCursor.SetMode(TargetCursorMode.Normal);
                    m_firingLineIndicators = m_selectedActiveAbility.CreateFiringLineIndicators(predictedTargetPosition, firingLine);
                    m_landingPointIndicator = m_selectedActiveAbility.CreateLandingPointIndicator(entity, m_targetCursor.position);
                    m_affectedAreaIndicators = m_selectedActiveAbility.CreateAffectedAreaIndicators(entity, m_targetCursor.position, firingLine);
                    foreach (AffectedAreaIndicator foundIndicator in m_affectedAreaIndicators)
                    {
                        foreach (InvalidTargetIndicator invalidTargetIndicator in m_invalidTargetIndicators)
                        {
                            if (invalidTargetIndicator.position.x == foundIndicator.position.x && invalidTargetIndicator.position.y == foundIndicator.position.y)
                            {
                                invalidTargetIndicator.GetComponent<UnityEngine.Renderer>().enabled = false;
                            }
                        }
                    }
                }
                else
                {
                    m_targetCursor.SetMode(TargetCursorMode.Invalid);
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Destroys the cursor and all target indicators and empties the lists. m_targetCursor and
    /// m_landingPointIndicator keep references to the destroyed objects, which Unity's overloaded
    /// null comparison reports as null. Unused assets are unloaded only when something was
    /// destroyed.
    /// </summary>
    protected void ClearTargetIndicators()
    {
        bool unloadAssets = false;
        if (m_targetCursor != null)
        {
            unloadAssets = true;
            UnityEngine.Object.DestroyImmediate(m_targetCursor.gameObject);
        }

        foreach (FiringLineIndicator firingLineIndicator in m_firingLineIndicators)
        {
            unloadAssets = true;
            UnityEngine.Object.DestroyImmediate(firingLineIndicator.gameObject);
        }
        m_firingLineIndicators.Clear();

        foreach (AffectedAreaIndicator affectedAreaIndicator in m_affectedAreaIndicators)
        {
            unloadAssets = true;
            UnityEngine.Object.DestroyImmediate(affectedAreaIndicator.gameObject);
        }
        m_affectedAreaIndicators.Clear();

        foreach (InvalidTargetIndicator invalidTargetIndicator in m_invalidTargetIndicators)
        {
            unloadAssets = true;
            UnityEngine.Object.DestroyImmediate(invalidTargetIndicator.gameObject);
        }
        m_invalidTargetIndicators.Clear();

        if (m_landingPointIndicator != null)
        {
            unloadAssets = true;
            UnityEngine.Object.DestroyImmediate(m_landingPointIndicator.gameObject);
        }

        if(unloadAssets)
        {
            UnityEngine.Resources.UnloadUnusedAssets();
        }
    }

    /// <summary>
    /// Runs the exit step for the current state, switches, then runs the entry step for the new
    /// one. Entry steps may call this method again to redirect, for example Initial to
    /// HamburgerSelection, so after any call the state may differ from the one requested. Callers
    /// set the selection fields an entry step reads, such as m_selectedActiveAbility and
    /// m_selectedParameter, before calling.
    /// </summary>
    protected void SetPlayerControllerState(PlayerControllerState newState)
    {
        switch (m_playerControllerState)
        {
            case PlayerControllerState.Initial:
                {
                    // Leaving Initial destroys its mouse-following cursor; TargetSelection creates
                    // its own.
                    if (m_targetCursor != null)
                    {
                        UnityEngine.Object.DestroyImmediate(m_targetCursor.gameObject);
                    }
                    break;
                }
            case PlayerControllerState.Repeating:
                {
                    // Ending a repeat loop saves the game and redraws out-of-sight markers, which
                    // are not drawn during repeats.
                    if (newState == PlayerControllerState.Initial)
                    {
                        Demon.SaveGame(true);
                        UpdateAllySightIndicators();
                    }
                    break;
                }
            case PlayerControllerState.TargetSelection:
                {
                    if (newState != PlayerControllerState.Confirming)//So that potentially harmful results can be cleared.
                    {
                        ClearTargetIndicators();
                    }
                    Demon.captureStatusViewer.UpdateWithCaptureable(Demon.player.captureTarget);
                    break;
                }
            case PlayerControllerState.Confirming:
                {
                    ClearTargetIndicators();
                    // The refine preview brand lives only while confirming.
                    if (m_previewBrand != null)
                    {
                        UnityEngine.Object.DestroyImmediate(m_previewBrand.gameObject);
                    }
                    m_confirmationsRequired.Clear();
                    break;
                }
            case PlayerControllerState.ViewingCodexDaemonium:
                {
                    m_codexDaemoniumSelectRequest.Release();
                    DemonReference.Release();
                    break;
                }
            case PlayerControllerState.CallDemonSelection:
                {
                    m_codexDaemoniumSelectRequest.Release();
                    DemonReference.Release();
                    break;
                }
            case PlayerControllerState.SettingOptions:
                {
                    m_optionRequest.Release();
                    break;
                }
        }
        m_playerControllerState = newState;
        switch (m_playerControllerState)
        {
            case PlayerControllerState.Initial:
                {
                    // Entry order: a pending copy-ability resume, then an open hamburger menu,
                    // then a normal idle reset with a fresh hint. Only the last path clears the
                    // selection fields.
                    if (m_resumeCopyAbility)
                    {
                        m_resumeCopyAbility = false;
                        m_currentHamburger = CommonAbilitySet.Get(CommonAbilityId.Transmutations);
                        m_consideredAbility = CommonAbilitySet.Get(CommonAbilityId.CopyAbility);
                        m_selectedParameter = -1;
                        SetPlayerControllerState(PlayerControllerState.StableSelection);
                        break;
                    }
                    else if (m_currentHamburger != null)
                    {
                        SetPlayerControllerState(PlayerControllerState.HamburgerSelection);
                        break;
                    }
                    else
                    {
                        HotkeyButton.SetInUseAbility(null);
                        HotkeyButton.SetHeyUseMeAbility(DetermineHints());
                    }
                    m_forcedDelete = false;
                    m_forcedBrandDelete = false;
                    m_lastHotkeyUsed = 0;
                    m_consideredAbility = null;
                    m_selectedActiveAbility = null;
                    m_selectedItem = null;
                    m_selectedParameter = -1;
                    m_selectedTargetPosition = new IVector2(-1, -1);
                    // An overflowing stable, then overflowing brands, forces the matching delete
                    // menu before normal play resumes.
                    if (Demon.player.stableOverflowing)
                    {
                        MessageLog.AddMessageAndAcknowledge("You have too many allies and must delete one.", MessageColor.Caution);
                        m_forcedDelete = true;
                        m_currentHamburger = CommonAbilitySet.Get(CommonAbilityId.Transmutations);
                        HotkeyButton.SetInUseAbility(m_currentHamburger);
                        SetPlayerControllerState(PlayerControllerState.HamburgerSelection);
                    }
                    else if (Demon.player.inventory != null && Demon.player.inventory.brandsOverflowing)
                    {
                        MessageLog.AddMessageAndAcknowledge("You have too many brands and must delete one.", MessageColor.Caution);
                        m_forcedBrandDelete = true;
                        m_currentHamburger = CommonAbilitySet.Get(CommonAbilityId.Brands);
                        HotkeyButton.SetInUseAbility(m_currentHamburger);
                        SetPlayerControllerState(PlayerControllerState.HamburgerSelection);
                    }
                    ClearTargetIndicators();
                    // A fresh cursor is created for idle mouse-over, parented under this object
                    // and hidden over cells not in sight.
                    m_targetCursor = (Instantiate(Resources.Load("Prefabs/UI/Widgets/TargetCursor")) as UnityEngine.GameObject).GetComponent<TargetCursor>();
                    m_targetCursor.transform.parent = this.transform;

                    //move the cursor to the mouse
                    m_targetCursor.position = InputManager.Get2DMousePosition();

                    //set the cursor state
                    Cell cell = Demon.activeLevel.GetCell(m_targetCursor.position);
                    if (cell == null || cell.visibilityLevel != VisibilityLevel.InSight)
                    {
                        m_targetCursor.SetMode(TargetCursorMode.Hidden);
                    }
                    break;
                }
            case PlayerControllerState.StableSelection:
                {
                    // Revive with an empty coffin is refused here rather than in
                    // EvaluateConsideredAbility.
                    if (Demon.player.coffin.Count <= 0 && m_selectedActiveAbility is ReviveDemonAbility)
                    {
                        MessageLog.AddMessageAndAcknowledge("You have no allies you can revive.", MessageColor.Caution);
                        SetPlayerControllerState(PlayerControllerState.Initial);
                        return;
                    }
                    System.Collections.Generic.List<Character> receivedParty = Demon.player.entireParty;
                    // The party list is padded with nulls to stableSize + 1 rows, one for the
                    // player plus one per stable slot, so empty slots still get rows.
                    while (receivedParty.Count < Demon.player.stableSize + 1)
                    {
                        receivedParty.Add(null);
                    }
                    if (m_selectedActiveAbility is SummonAbility)
                    {
                        m_characterSelectRequest.Initialize(receivedParty, "Summon who?", CharacterSelectRequestType.Summon, entity as Character);
                    }
                    else if (m_selectedActiveAbility is DeleteDemonAbility)
                    {
                        if (Demon.player.stableOverflowing)
                        {
                            m_characterSelectRequest.Initialize(receivedParty, "Delete who?", CharacterSelectRequestType.DeleteDemonOverflow);
                        }
                        else
                        {
                            m_characterSelectRequest.Initialize(receivedParty, "Delete who?", CharacterSelectRequestType.DeleteDemon);
                        }
                    }
                    else if (m_selectedActiveAbility is ConsumeDemonAbility)
                    {
                        m_characterSelectRequest.Initialize(receivedParty, "Consume who?", CharacterSelectRequestType.ConsumeDemon);
                    }
                    else if (m_selectedActiveAbility is CopyAbilityAbility)
                    {
                        m_characterSelectRequest.Initialize(receivedParty, "Copy abilities from who?", CharacterSelectRequestType.CopyAbilitySource);
                    }
                    else if (m_selectedActiveAbility is ReviveDemonAbility)
                    {
                        m_characterSelectRequest.Initialize(Demon.player.coffin, "Revive who?", CharacterSelectRequestType.Revive);
                    }
                    else if (m_selectedActiveAbility is UnsummonAbility)
                    {
                        // The actives list is padded to 3 rows, the summon cap checked in
                        // EvaluateConsideredAbility.
                        System.Collections.Generic.List<Character> receivedActives = Demon.player.actives;
                        while (receivedActives.Count < 3)
                        {
                            receivedActives.Add(null);
                        }
                        m_characterSelectRequest.Initialize(receivedActives, "Dismiss who?", CharacterSelectRequestType.Unsummon);
                    }
                    else if (m_selectedActiveAbility is ApplyBrandAbility)
                    {
                        // Apply-brand arrives here from BrandSelection, so m_selectedParameter
                        // still holds just the brand index.
                        Brand brand = Demon.player.inventory.carriedBrands[m_selectedParameter];
                        m_characterSelectRequest.Initialize(receivedParty, "Apply " + brand.messageName + " to who?", CharacterSelectRequestType.ApplyBrand, brand);

                    }
                    else if (m_selectedActiveAbility is RemoveBrandAbility)
                    {
                        m_characterSelectRequest.Initialize(receivedParty, "Remove whose brand?", CharacterSelectRequestType.RemoveBrand);
                    }
                    else if (m_selectedActiveAbility is CreateBrandAbility)
                    {
                        m_characterSelectRequest.Initialize(receivedParty, "Sacrifice who?", CharacterSelectRequestType.CreateBrand);
                    }
                    else if (m_selectedActiveAbility is FuseDemonsAbility)
                    {
                        // Fuse shows the sacrifice list first; once a sacrifice is stored,
                        // re-entering shows the fusion preview list for the second pick.
                        if (m_selectedParameter < 0)
                        {
                            m_characterSelectRequest.Initialize(receivedParty, "Sacrifice who?", CharacterSelectRequestType.SacrificeForModifier);
                        }
                        else
                        {
                            string sacrificeName = GrammarUtility.Capitalize(Demon.player.stable[m_selectedParameter].fullName);
                            CharacterModifier sacrificeModifier = Demon.player.stable[m_selectedParameter].passedModifier;
                            m_characterSelectRequest.Initialize(receivedParty, "Preview fusing " + sacrificeName + " with who?", CharacterSelectRequestType.ApplyModifier, sacrificeModifier, Demon.player.stable[m_selectedParameter]);
                        }
                    }
                    else if (m_selectedActiveAbility is DeleteAbilityAbility)
                    {
                        if (m_selectedParameter < 0)
                        {
                            m_characterSelectRequest.Initialize(receivedParty, "Delete an ability from who?", CharacterSelectRequestType.DeleteAbility);
                        }
                    }
                    else if (m_selectedActiveAbility is RevelationAbility)
                    {
                        if (m_selectedParameter < 0)
                        {
                            m_characterSelectRequest.Initialize(receivedParty, "Bestow a revelation upon who?", CharacterSelectRequestType.Revelation);
                        }
                    }
                    else if (m_selectedActiveAbility is SoulArmorAbility)
                    {
                        if (m_selectedParameter < 0)
                        {
                            m_characterSelectRequest.Initialize(receivedParty, "Preview converting who to soul armor?", CharacterSelectRequestType.SoulArmorSacrifice);
                        }
                    }
                    else if (m_selectedActiveAbility is TransposeSoulAbility)
                    {
                        if (m_selectedParameter < 0)
                        {
                            m_characterSelectRequest.Initialize(receivedParty, "Transpose who into an ability?", CharacterSelectRequestType.TransposeSacrifice);
                        }
                    }
                    break;
                }
            case PlayerControllerState.AbilitySelection:
                {
                    if (m_selectedActiveAbility is DeleteAbilityAbility)
                    {
                        Character lostDemon = Demon.player.entireParty[m_selectedParameter];
                        m_abilitySelectRequest.Initialize(lostDemon.abilitySet.GetAllLearnedAbilities(), "Delete which ability?", AbilitySelectRequestType.View);
                    }
                    else if (m_selectedActiveAbility is TransposeSoulAbility)
                    {
                        Character source = Demon.player.stable[m_selectedParameter];
                        System.Collections.Generic.List<Ability> learnAbilities = new System.Collections.Generic.List<Ability>(source.passedModifier.abilityList);
                        learnAbilities = learnAbilities.OrderBy((Ability ability) => ability.name).ToList<Ability>();
                        m_abilitySelectRequest.Initialize(learnAbilities, "Learn which ability?", AbilitySelectRequestType.Transpose);
                    }
                    break;
                }
            case PlayerControllerState.TargetSelection:
                {
                    m_lastMouseOverWorldPosition = InputManager.Get3DMousePosition();
                    m_waitingForMouseMovement = true;
                    ClearTargetIndicators();
                    // Possible targets are limited to cells the player sees; each other seen cell
                    // gets an invalid-target marker.
                    m_possibleTargets = new System.Collections.Generic.LinkedList<IVector2>();
                    LinkedList<IVector2> localSight = Demon.activeLevel.playerSight;
                    System.Collections.Generic.LinkedList<IVector2> returnedTargetPositions = m_selectedActiveAbility.GetPossibleTargetPositions(entity, m_selectedParameter);
                    foreach (IVector2 p in localSight)
                    {
                        if (returnedTargetPositions.Contains(p))
                        {
                            m_possibleTargets.AddLast(p);
                        }
                        else
                        {
                            InvalidTargetIndicator invalidTargetIndicator = (Instantiate(Resources.Load("Prefabs/UI/Widgets/InvalidTargetIndicator")) as UnityEngine.GameObject).GetComponent<InvalidTargetIndicator>();
                            invalidTargetIndicator.position = p;
                            invalidTargetIndicator.transform.parent = this.transform;
                            m_invalidTargetIndicators.AddLast(invalidTargetIndicator);
                        }
                    }
                    // Self-only abilities get a hint that Enter executes at once.
                    if (m_possibleTargets.Count == 1 && m_selectedActiveAbility.minRange == 0 && m_selectedActiveAbility.GetMaxRangeForUser(entity) == 0)
                    {
                        if (m_selectedActiveAbility.area == AreaType.None)
                        {
                            MessageLog.AddMessageAndAcknowledge((m_selectedActiveAbility.name + " can only be aimed at yourself. Press Enter to execute, Escape to cancel."), MessageColor.Caution);
                        }
                        else
                        {
                            MessageLog.AddMessageAndAcknowledge((m_selectedActiveAbility.name + " can only be centered on yourself. Press Enter to execute, Escape to cancel."), MessageColor.Caution);
                        }
                    }
                    else
                    {
                        MessageLog.AddMessageAndAcknowledge(("Aim within the possible target area using movement keys. Press Enter to execute, Escape to cancel."), MessageColor.Tutorial);
                    }
                    m_targetCursor = (Instantiate(Resources.Load("Prefabs/UI/Widgets/TargetCursor")) as UnityEngine.GameObject).GetComponent<TargetCursor>();
                    m_targetCursor.transform.parent = this.transform;

                    //the default goal is the left-click position if possible. If it doesn't work, then we go about the effort of finding the best place to start for AI.
                    int bestTargetGoal = 0;
                    // Auto-aim scoring: each candidate needing no warning (Link exempt) turns its
                    // AI score into goal = result * 40 / (distance + 40), with distance lowered by
                    // 8 on the target's own cell. Score 100 at distance 4 gives 4000 / 44 = 90, or
                    // 4000 / 36 = 111 on the target. A previous hostile target sets int.MaxValue -
                    // 1 and the mouse cell int.MaxValue - 2, so the last target beats the mouse,
                    // which beats any score.
                    int lastDist = 99;
                    IVector2 lastPosition = entity.position;
                    int bestAlternateGoal = 0;
                    IVector2 bestAlternatePosition = entity.position;
                    Character lastHostile = null;
                    if (m_selectedActiveAbility.area == AreaType.None)
                    {
                        if (m_selectedActiveAbility.hostile)
                        {
                            lastHostile = m_lastHostileCharacterTarget;
                        }
                    }
                    foreach (IVector2 possiblePosition in m_possibleTargets)
                    {
                        if (EvaluateAbilityTargetCombo(m_selectedActiveAbility, possiblePosition).Count > 0 && !(m_selectedActiveAbility is LinkAbility))
                        {
                            continue;
                        }
                        IVector2 firingPosition = m_selectedActiveAbility.PredictTargetPositions(entity, possiblePosition, m_selectedActiveAbility.GetFiringLine(entity, possiblePosition)).First.Value;
                        LinkedList<Entity> significantTargets = m_selectedActiveAbility.GetTargetEntities(entity, firingPosition);
                        int result = m_selectedActiveAbility.EvaluateEffectsForAi(entity, firingPosition, null, significantTargets, m_selectedParameter);
                        // Cells scoring zero or less are skipped, except for Link, whose score is
                        // replaced by 1000 so every linkable cell stays a candidate.
                        if (result <= 0)
                        {
                            if (m_selectedActiveAbility is LinkAbility)
                            {
                                result = 1000;
                            }
                            else
                            {
                                continue;
                            }
                        }
                        if (bestTargetGoal < int.MaxValue)
                        {
                            foreach (Entity target in significantTargets)
                            {
                                int sightWalkDist = GridUtility.GetSightDistanceTo(entity.position, possiblePosition);
                                if (possiblePosition.x == target.position.x
                                    && possiblePosition.y == target.position.y)
                                {
                                    sightWalkDist -= 8;
                                }
                                int goal = (result * 40) / ((sightWalkDist) + 40);
                                if (target == lastHostile && lastDist > sightWalkDist)
                                {
                                    bestTargetGoal = int.MaxValue - 1;
                                    lastDist = sightWalkDist;
                                    lastPosition = possiblePosition;
                                }
                                if (goal > bestTargetGoal)
                                {
                                    bestTargetGoal = goal;
                                    lastPosition = possiblePosition;
                                }
                            }
                        }
                        if (possiblePosition.x == InputManager.Get2DMousePosition().x
                            && possiblePosition.y == InputManager.Get2DMousePosition().y
                            && bestTargetGoal < int.MaxValue - 2)
                        {
                            bestTargetGoal = int.MaxValue - 2;
                            lastPosition = possiblePosition;
                        }
                        int distanceFromCaster = GridUtility.GetSightDistanceTo(entity.position, possiblePosition);
                        // Fallback score with the same formula but no on-target bonus ((result *
                        // 8) * 5 equals result * 40), used only if the chosen cell would otherwise
                        // be the user's own cell.
                        int alternateGoal = ((result * 8) * 5) / (distanceFromCaster + 40);
                        if (alternateGoal > bestAlternateGoal)
                        {
                            bestAlternateGoal = alternateGoal;
                            bestAlternatePosition = possiblePosition;
                        }
                    }
                    if (lastPosition.x == entity.position.x
                        && lastPosition.y == entity.position.y)
                    {
                        lastPosition = bestAlternatePosition;
                    }
                    if (m_selectedActiveAbility is LinkAbility)
                    {
                        if (lastPosition.x == entity.position.x
                                   && lastPosition.y == entity.position.y)
                        {
                            // Link still aimed at the user: fall back to a visible non-allied
                            // character, other than the current capture target, whose capture
                            // problem is resolvable; the last one found wins.
                            foreach (Character character in entity.sightTracker.GetAllVisibleCharacters())
                            {
                                if (character.faction != Faction.Player
                                    && character != Demon.player.captureTargetEntity
                                    && character.captureable != null
                                    && Captureable.k_resolvableFailures.Contains(character.captureable.valid))
                                {
                                    lastPosition = character.position;
                                }
                            }
                        }
                    }
                    SetAbilityTarget(lastPosition);
                    break;
                }
            case PlayerControllerState.HamburgerSelection:
                {
                    // The list is rebuilt on every entry so its order matches the selector;
                    // entries depend on points and upgrade flags.
                    m_currentHamburgerList = new System.Collections.Generic.List<Ability>(8);
                    if (m_currentHamburger == CommonAbilitySet.Get(CommonAbilityId.Transmutations))
                    {
                        if (Demon.player.attributes.bonusPoints > 0)
                        {
                            m_currentHamburgerList.Add(CommonAbilitySet.Get(CommonAbilityId.LevelUp));
                        }
                        if (Demon.player.upgradePoints > 0)
                        {
                            m_currentHamburgerList.Add(CommonAbilitySet.Get(CommonAbilityId.UpgradeRelic));
                        }
                        m_currentHamburgerList.Add(CommonAbilitySet.Get(CommonAbilityId.CopyAbility));
                        if (Demon.player.HasUpgradeFlag(UpgradeFlag.AlterSelf))
                        {
                            m_currentHamburgerList.Add(CommonAbilitySet.Get(CommonAbilityId.AlterSelf));
                        }
                        if (Demon.player.HasUpgradeFlag(UpgradeFlag.EnemyLure))
                        {
                            m_currentHamburgerList.Add(CommonAbilitySet.Get(CommonAbilityId.EnemyLure));
                        }
                        if (Demon.player.HasUpgradeFlag(UpgradeFlag.Revelation))
                        {
                            m_currentHamburgerList.Add(CommonAbilitySet.Get(CommonAbilityId.Revelation));
                        }
                        m_currentHamburgerList.Add(CommonAbilitySet.Get(CommonAbilityId.DeleteAbility));
                        if (Demon.player.HasUpgradeFlag(UpgradeFlag.ConsumeDemon))
                        {
                            m_currentHamburgerList.Add(CommonAbilitySet.Get(CommonAbilityId.ConsumeDemon));
                        }
                        m_currentHamburgerList.Add(CommonAbilitySet.Get(CommonAbilityId.FuseDemons));
                        if (Demon.player.HasUpgradeFlag(UpgradeFlag.CreateBrand))
                        {
                            m_currentHamburgerList.Add(CommonAbilitySet.Get(CommonAbilityId.CreateBrand));
                        }
                        if (Demon.player.HasUpgradeFlag(UpgradeFlag.SoulArmor))
                        {
                            m_currentHamburgerList.Add(CommonAbilitySet.Get(CommonAbilityId.SoulArmor));
                        }
                        if (Demon.player.HasUpgradeFlag(UpgradeFlag.TransposeSoul))
                        {
                            m_currentHamburgerList.Add(CommonAbilitySet.Get(CommonAbilityId.TransposeSoul));
                        }
                        if (Demon.player.HasUpgradeFlag(UpgradeFlag.ReviveDemon))
                        {
                            m_currentHamburgerList.Add(CommonAbilitySet.Get(CommonAbilityId.ReviveDemon));
                        }
                        m_currentHamburgerList.Add(CommonAbilitySet.Get(CommonAbilityId.DeleteDemon));
                        if (Demon.player.HasUpgradeFlag(UpgradeFlag.CallDemon))
                        {
                            m_currentHamburgerList.Add(CommonAbilitySet.Get(CommonAbilityId.CallDemon));
                        }
                        m_currentHamburgerList.Add(CommonAbilitySet.Get(CommonAbilityId.CodexDaemonium));
                        m_abilitySelectRequest.Initialize(Demon.player.abilitySet, m_currentHamburgerList, "Use which function?", AbilitySelectRequestType.Transmutations);
                        // Highlighted entry, in priority: forced delete, unspent bonus points, 15
                        // or more upgrade points, then the pinged copy or fuse tutorial. Opening
                        // the menu clears the ping and its reason.
                        if (m_forcedDelete)
                        {
                            m_abilitySelectRequest.SuggestAbility(CommonAbilitySet.Get(CommonAbilityId.DeleteDemon));
                        }
                        else if (Demon.player.attributes.bonusPoints > 0)
                        {
                            m_abilitySelectRequest.SuggestAbility(CommonAbilitySet.Get(CommonAbilityId.LevelUp));
                        }
                        else if (Demon.player.upgradePoints >= 15)
                        {
                            m_abilitySelectRequest.SuggestAbility(CommonAbilitySet.Get(CommonAbilityId.UpgradeRelic));
                        }
                        else if (m_pingTransmutationsButton)
                        {
                            if (m_transmutationSuggestion == TransmutationSuggestion.CopyAbility)
                            {
                                m_abilitySelectRequest.SuggestAbility(CommonAbilitySet.Get(CommonAbilityId.CopyAbility));
                            }
                            else if (m_transmutationSuggestion == TransmutationSuggestion.FuseDemons)
                            {
                                m_abilitySelectRequest.SuggestAbility(CommonAbilitySet.Get(CommonAbilityId.FuseDemons));
                            }
                        }
                        m_pingTransmutationsButton = false;
                        m_transmutationSuggestion = TransmutationSuggestion.None;
                    }
                    else if (m_currentHamburger == CommonAbilitySet.Get(CommonAbilityId.Command))
                    {
                        m_currentHamburgerList.Add(CommonAbilitySet.Get(CommonAbilityId.FocusFire));
                        m_currentHamburgerList.Add(CommonAbilitySet.Get(CommonAbilityId.AllOutAttack));
                        m_currentHamburgerList.Add(CommonAbilitySet.Get(CommonAbilityId.CancelCommand));
                        m_abilitySelectRequest.Initialize(Demon.player.abilitySet, m_currentHamburgerList, "Give which command?", AbilitySelectRequestType.Transmutations);
                    }
                    else if (m_currentHamburger == CommonAbilitySet.Get(CommonAbilityId.Brands))
                    {
                        m_currentHamburgerList.Add(CommonAbilitySet.Get(CommonAbilityId.ApplyBrand));
                        if (Demon.player.HasUpgradeFlag(UpgradeFlag.CreateBrand))
                        {
                            m_currentHamburgerList.Add(CommonAbilitySet.Get(CommonAbilityId.CreateBrand));
                        }
                        if (Demon.player.HasUpgradeFlag(UpgradeFlag.ScanBrand))
                        {
                            m_currentHamburgerList.Add(CommonAbilitySet.Get(CommonAbilityId.ScanBrand));
                        }
                        if (Demon.player.HasUpgradeFlag(UpgradeFlag.RefineBrand))
                        {
                            m_currentHamburgerList.Add(CommonAbilitySet.Get(CommonAbilityId.RefineBrand));
                        }
                        m_currentHamburgerList.Add(CommonAbilitySet.Get(CommonAbilityId.RemoveBrand));
                        m_currentHamburgerList.Add(CommonAbilitySet.Get(CommonAbilityId.DeleteBrand));
                        m_abilitySelectRequest.Initialize(Demon.player.abilitySet, m_currentHamburgerList, "What will you do?", AbilitySelectRequestType.Transmutations);
                        if (m_forcedBrandDelete)
                        {
                            m_abilitySelectRequest.SuggestAbility(CommonAbilitySet.Get(CommonAbilityId.DeleteBrand));
                        }
                    }
                    else
                    {
                        SetPlayerControllerState(PlayerControllerState.Initial);
                    }
                    break;
                }
            case PlayerControllerState.AbilitySwapFirst:
                {
                    // The prompt's upper bound matches the swap validity rule, abilityCount - 1.
                    MessageLog.AddMessageAndAcknowledge("Swap which two hotkey buttons? (1-" + (entity.abilitySet.abilityCount - 1) + ")", MessageColor.Normal);
                    break;
                }
            case PlayerControllerState.AbilitySwapSecond:
                {
                    MessageLog.AddMessageAndAcknowledge("Swapping " + entity.abilitySet.GetAbility(m_abilitySwapSlot).name + " and...", MessageColor.Normal);
                    break;
                }
            case PlayerControllerState.PortalSelection:
                {
                    // Quick travel lists seen or remembered interactables, then usable portals on
                    // seen or remembered cells, in that order, into m_knownDestinations.
                    m_knownDestinations.Clear();
                    LinkedList<Interactable> interactables = Demon.activeLevel.interactables;
                    LinkedList<Portal> portals = Demon.activeLevel.portals;
                    foreach (Interactable interactable in interactables)
                    {
                        if (Demon.activeLevel.GetCell(interactable.position).visibilityLevel != VisibilityLevel.OutOfSight)
                        {
                            m_knownDestinations.Add(interactable);
                        }
                    }
                    foreach (Portal portal in portals)
                    {
                        if (portal.usable && Demon.activeLevel.GetCell(portal.position).visibilityLevel != VisibilityLevel.OutOfSight)
                        {
                            m_knownDestinations.Add(portal);
                        }
                    }
                    if (m_knownDestinations.Count > 0)
                    {
                        m_destinationSelectRequest.Initialize(m_knownDestinations, "Travel where?");
                    }
                    else
                    {
                        MessageLog.AddMessageAndAcknowledge("There are currently no quick travel destinations available.", MessageColor.Normal);
                        SetPlayerControllerState(PlayerControllerState.Initial);
                    }
                    break;
                }
            case PlayerControllerState.ItemSelection:
                {
                    if (entity.inventory != null
                        && entity.inventory.stackedItems.Count > 0)
                    {
                        m_itemStackSelectRequest.Initialize(entity.inventory.stackedItems, "Use which item?");
                    }
                    else
                    {
                        MessageLog.AddMessageAndAcknowledge("You have no items.", MessageColor.Normal);
                        SetPlayerControllerState(PlayerControllerState.Initial);
                    }
                    break;
                }
            case PlayerControllerState.BrandSelection:
                {
                    // The selector is only initialized for apply, delete and refine with at least
                    // one brand; EvaluateConsideredAbility has already refused those abilities
                    // when no brands are carried.
                    if (entity.inventory != null
                        && entity.inventory.carriedBrands.Count > 0)
                    {
                        if (m_selectedActiveAbility is ApplyBrandAbility)
                        {
                            m_brandSelectRequest.Initialize(entity.inventory.carriedBrands, "Apply which brand?", BrandSelectRequestType.Select);
                        }
                        else if (m_selectedActiveAbility is DeleteBrandAbility)
                        {
                            m_brandSelectRequest.Initialize(entity.inventory.carriedBrands, "Delete which brand?", BrandSelectRequestType.Select);
                        }
                        else if (m_selectedActiveAbility is RefineBrandAbility)
                        {
                            m_brandSelectRequest.Initialize(entity.inventory.carriedBrands, "Refine which brand?", BrandSelectRequestType.Refine);
                        }
                    }
                    break;
                }
            case PlayerControllerState.UpgradeSelection:
                {
                    // The same filtered list is rebuilt by the RelicUpgrade confirmation, so the
                    // index chosen here reads the same upgrade there.
                    System.Collections.Generic.List<Upgrade> commonUpgrades = UpgradeSets.GetCommonUpgrades();
                    commonUpgrades = UpgradeSets.FilterBySummonerAvailability(commonUpgrades, Demon.player);
                    MessageLog.AddMessageAndAcknowledge("You have " + Demon.player.upgradePoints + " upgrade point(s) available.", MessageColor.VeryGood);
                    m_upgradeSelectRequest.Initialize(commonUpgrades, "Gain which upgrade?");
                    break;
                }
            case PlayerControllerState.ViewingParty:
                {
                    System.Collections.Generic.List<Character> receivedParty = Demon.player.entireParty;
                    while (receivedParty.Count < Demon.player.stableSize + 1)
                    {
                        receivedParty.Add(null);
                    }
                    m_characterSelectRequest.Initialize(receivedParty, "View details on which party member?", CharacterSelectRequestType.ViewParty);
                    break;
                }
            case PlayerControllerState.ViewingMap:
                {
                    m_mapViewer.ShowForLevel(Demon.activeLevel);
                    break;
                }
            case PlayerControllerState.ViewingHighScores:
                {
                    m_networkRequestDisplay.InitiateRequest(new DemonGetHighScoresRequest(1, 100));
                    break;
                }
            case PlayerControllerState.ViewingGhostStats:
                {
                    m_networkRequestDisplay.InitiateRequest(new DemonGetGhostStatsRequest(ScoreManager.GetScoreIds()));
                    break;
                }
            case PlayerControllerState.ViewingReport:
                {
                    m_elementReportSelectRequest.Initialize(Demon.player, "* denotes summoner is included in the count. Press Enter or Escape to exit.");
                    m_elementReportSelectRequest.SetEnterKeyFunction(SelectRequest.EnterKeyFunction.Cancel);
                    break;
                }
            case PlayerControllerState.ViewingCodexDaemonium:
                {
                    List<Character> allDemons = new List<Character>();
                    DemonReference.FindAllDemons(out allDemons);
                    m_codexDaemoniumSelectRequest.Initialize(allDemons, "View details on which demon?", CodexDaemoniumSelectRequestType.ViewCodex);
                    // PrimeForReuse readies the selector to stay open across picks, as the codex
                    // browser and options list do.
                    m_codexDaemoniumSelectRequest.PrimeForReuse();
                    break;
                }
            case PlayerControllerState.CallDemonSelection:
                {
                    List<Character> callableDemons = new List<Character>();
                    DemonReference.FindAllCallableDemons(out callableDemons);
                    m_codexDaemoniumSelectRequest.Initialize(callableDemons, "Call forth which demon?", CodexDaemoniumSelectRequestType.CallDemon);
                    m_codexDaemoniumSelectRequest.PrimeForReuse();
                    break;
                }
            case PlayerControllerState.SettingOptions:
                {
                    System.Collections.Generic.List<Option> allOptions = OptionManager.allOptions;
                    m_optionRequest.Initialize(allOptions, "Select an option to change its setting. Press Enter or Escape to exit.");
                    m_optionRequest.SetEnterKeyFunction(SelectRequest.EnterKeyFunction.Cancel);
                    m_optionRequest.PrimeForReuse();
                    break;
                }
            case PlayerControllerState.QuitConfirmation:
                {
                    m_confirmationRequest = (Instantiate(Resources.Load("Prefabs/UI/Components/ConfirmationRequest")) as UnityEngine.GameObject).GetComponent<ConfirmationRequest>();
                    m_confirmationRequest.Initialize("Save and exit? (Y or N)", MessageColor.Caution, true, ProcessConfirmationResult);
                    break;
                }
            case PlayerControllerState.Confirming:
                {
                    // Entering Confirming with nothing queued passes straight through to Complete.
                    if (m_confirmationsRequired.Count > 0)
                    {
                        PostConfirmationMessage();
                    }
                    else
                    {
                        SetPlayerControllerState(PlayerControllerState.Complete);
                    }
                    break;
                }
            case PlayerControllerState.Complete:
                {
                    // Completion clears the open menu, the hint if it pointed at this ability, the
                    // death ban and the wrong-key count, keeps the hotkey highlight while
                    // repeating, then uses the ability. This is where the turn's action happens.
                    m_currentHamburger = null;
                    if (m_selectedActiveAbility == HotkeyButton.m_heyUseMeAbility)
                    {
                        HotkeyButton.SetHeyUseMeAbility(null);
                    }
                    autoFightDeathBan = false;
                    m_wrongKeypressesBeforeReminder = 4;
                    if (m_repeatMode == RepeatMode.None)
                    {
                        HotkeyButton.SetInUseAbility(null);
                    }

                    m_selectedActiveAbility.Use(entity, m_selectedTargetPosition, m_selectedParameter, m_selectedItem);
                    if (m_selectedActiveAbility is UsePortalAbility)
                    {
                        explorationComplete = false;
                    }
                    // Remembers a hostile target for the next auto-aim: the hostile character on
                    // the target cell if any, otherwise the nearest hostile among the predicted
                    // targets that the AI scores above zero (or any for Link). The previous target
                    // is favoured by treating its distance as 0.
                    if (m_selectedActiveAbility.hostile)
                    {
                        Character target = Demon.activeLevel.GetCell(m_selectedTargetPosition).character;
                        if (m_selectedActiveAbility.hostile && target != null && entity.GetReaction(target) == Reaction.Hostile)
                        {
                            m_lastHostileCharacterTarget = target;
                        }
                        else
                        {
                            IVector2 firingPosition = m_selectedActiveAbility.PredictTargetPositions(entity, m_selectedTargetPosition, m_selectedActiveAbility.GetFiringLine(entity, m_selectedTargetPosition)).First.Value;
                            LinkedList<Entity> significantTargets = m_selectedActiveAbility.GetTargetEntities(entity, firingPosition);
                            int lastDist = 99;
                            foreach (Entity significantTarget in significantTargets)
                            {
                                if (significantTarget is Character && entity.GetReaction(significantTarget) == Reaction.Hostile)
                                {
                                    int travelDist = GridUtility.GetSightDistanceTo(entity.position, significantTarget.position);
                                    if (m_selectedActiveAbility.EvaluateEffectsForAi(entity, firingPosition, null, significantTargets, 0) <= 0
                                        && !(m_selectedActiveAbility is LinkAbility))
                                    {
                                        continue;
                                    }
                                    if (m_lastHostileCharacterTarget == significantTarget)
                                    {
                                        travelDist = 0;
                                    }
                                    if (travelDist < lastDist)
                                    {
                                        lastDist = travelDist;
                                        m_lastHostileCharacterTarget = significantTarget as Character;
                                    }
                                }
                            }
                        }
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Rebuilds markers for characters the player cannot see but should know about: unseen active
    /// allies and a friendly capture target, characters they see that the player does not, and the
    /// link target. Old markers are always destroyed first, and none are made while repeating. The
    /// prefab depends on whether the character is the link target, otherwise on its faction.
    /// </summary>
    public void UpdateAllySightIndicators()
    {
        foreach (OutOfSightIndicator indicator in m_outOfSightIndicators)
        {
            if (indicator != null)
            {
                UnityEngine.Object.DestroyImmediate(indicator.gameObject);
            }
        }
        m_outOfSightIndicators = new System.Collections.Generic.LinkedList<OutOfSightIndicator>();

        if (m_repeatMode != RepeatMode.None)
        {
            return;
        }

        LinkedList<Character> offVisionCharacters = new LinkedList<Character>();
        List<Character> party = Demon.player.actives;
        if (Demon.player.captureTargetEntity != null
            && Demon.player.GetReaction(Demon.player.captureTargetEntity) == Reaction.Friendly)
        {
            party.Add(Demon.player.captureTargetEntity as Character);
        }
        foreach (Character character in party)
        {
            if (!Demon.player.sightTracker.GetAllVisibleCharacters().Contains(character) && !offVisionCharacters.Contains(character))
            {
                offVisionCharacters.AddLast(character);
            }
            if (character.sightTracker == null)
            {
                continue;
            }
            foreach (Character associate in character.sightTracker.GetAllVisibleCharacters())
            {
                if (Demon.player.sightTracker.GetAllVisibleCharacters().Contains(associate) || offVisionCharacters.Contains(associate))
                {
                    continue;
                }
                offVisionCharacters.AddLast(associate);
            }
        }
        Character linkCharacter = Demon.player.captureTargetEntity as Character;
        if (linkCharacter != null
            && !Demon.player.sightTracker.CanSee(linkCharacter)
            && !offVisionCharacters.Contains(linkCharacter))
        {
            offVisionCharacters.AddLast(linkCharacter);
        }
        foreach (Character offVisionCharacter in offVisionCharacters)
        {
            OutOfSightIndicator indicator = null;
            if (linkCharacter != null && offVisionCharacter == linkCharacter)
            {
                indicator = (Instantiate(Resources.Load("Prefabs/UI/Widgets/OutOfSightLinkTargetIndicator")) as UnityEngine.GameObject).GetComponent<OutOfSightIndicator>();
            }
            else
            {
                switch (offVisionCharacter.faction)
                {
                    case Faction.Player:
                        {
                            indicator = (Instantiate(Resources.Load("Prefabs/UI/Widgets/OutOfSightAllyIndicator")) as UnityEngine.GameObject).GetComponent<OutOfSightIndicator>();
                            break;
                        }
                    case Faction.NonCombatant:
                        {
                            indicator = (Instantiate(Resources.Load("Prefabs/UI/Widgets/OutOfSightNeutralIndicator")) as UnityEngine.GameObject).GetComponent<OutOfSightIndicator>();
                            break;
                        }
                    case Faction.Enemy:
                        {
                            indicator = (Instantiate(Resources.Load("Prefabs/UI/Widgets/OutOfSightEnemyIndicator")) as UnityEngine.GameObject).GetComponent<OutOfSightIndicator>();
                            break;
                        }
                }
            }
            indicator.character = offVisionCharacter;
            indicator.position = offVisionCharacter.position;
            m_outOfSightIndicators.AddLast(indicator);
        }
    }

    /// <summary>
    /// Passes the entered text to DebugSpawning.
    /// </summary>
    public void ProcessNameEntryResult(string result)
    {
        DebugSpawning.ProcessRequest(result);
    }

    /// <summary>
    /// Removes this receiver from InputManager when the component is destroyed.
    /// </summary>
    public void OnDestroy()
    {
        InputManager.UnregisterInputReceiver(this);
    }
}
