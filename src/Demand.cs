/*
 * Base state machine for one enemy demand in a conversation. Initialize must run before Process,
 * which is called repeatedly and returns true once the demand is complete. State moves from None
 * to AwaitingPlayerResponse, then EnemyResponse, then Complete. Each switch through SetDemandState
 * runs that state's entry action, posting text to the scene's DemandViewer and options to its
 * ResponseRequest. Subclasses supply the texts, answer handling and optional per-frame hooks, and
 * they report the outcome through m_demandResult. The history list is shared with the caller and
 * records tags that IsValid checks, so unique demands and opening demands do not come back.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class Demand : MonoBehaviour {

    // CONFIGURABLE VALUES
    protected const string k_nonOpeningDemandTag = "NonOpeningDemandUsed";
    /// <summary>
    /// Inspector flag. An opening demand becomes invalid once any non-opening demand has completed
    /// on the same history and written k_nonOpeningDemandTag.
    /// </summary>
    [SerializeField] protected bool m_isOpeningDemand;

    // REFERENCES
    protected Entity m_enemy;
    protected int m_optionSelected;
    protected Player m_player;

    // STATES
    protected DemandResult m_demandResult;
    protected DemandState m_demandState;

    // DATA
    protected DemandViewer m_demandViewer;
    protected int m_failures;
    /// <summary>
    /// The list is the caller's and is shared across demands; this class only appends to it.
    /// </summary>
    protected LinkedList<string> m_historyStrings;
    protected int m_neededSuccesses;
    protected ResponseRequest m_responseRequest;
    protected ReputationCheckResult m_reputationCheckResult;
    protected WaitRequest m_waitRequest;

    // PROPERTIES
    protected abstract bool isUniqueType { get; }
    /// <summary>
    /// Built from the runtime type name, so each subclass gets its own tag.
    /// </summary>
    protected string uniqueTag {
        get {
            return "Unique: " + GetType().ToString();
        }
    }
    protected bool isOpeningDemand {
        get {
            return m_isOpeningDemand;
        }
    }
    
    // GETTERS
    public DemandResult GetResult() {
        return m_demandResult;
    }

    // API
    public void Initialize(Player player, Entity enemy, int neededSuccesses, int failures, ReputationCheckResult reputationCheckResult, LinkedList<string> historyStrings) {
        // The scene's viewer and response request are found before any state change, because
        // entering states posts to both.
        m_demandViewer = FindObjectOfType(typeof(DemandViewer)) as DemandViewer;
        m_responseRequest = FindObjectOfType(typeof(ResponseRequest)) as ResponseRequest;
        m_enemy = enemy;
        m_player = player;
        m_neededSuccesses = neededSuccesses;
        m_failures = failures;
        m_reputationCheckResult = reputationCheckResult;
        m_historyStrings = historyStrings;
        // Resets the result to Incomplete. The subclass _Initialize runs last so it can use the
        // stored enemy, player and history.
        SetDemandState(DemandState.None);
        _Initialize();
    }
    public bool IsValid(Player player, Entity enemy, LinkedList<string> historyStrings) {
        // Checks run in order: the unique tag, then the opening rule, then the subclass test.
        if (isUniqueType && historyStrings.Contains(uniqueTag)) {
            return false;
        }
        if (isOpeningDemand && historyStrings.Contains(k_nonOpeningDemandTag)) {
            return false;
        }
        if (_IsValid(player, enemy, historyStrings)) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// On the first call, None moves straight to AwaitingPlayerResponse and returns false.
    /// </summary>
    public bool Process() {
        switch (m_demandState) {
            case DemandState.None:
                Process_None();
                if (m_demandState == DemandState.Complete) {
                    return true;
                } else {
                    return false;
                }
            case DemandState.AwaitingPlayerResponse:
                Process_AwaitingPlayerResponse();
                // Completion can only come through EnemyResponse, so this state always reports
                // false.
                return false;
            case DemandState.EnemyResponse:
                Process_EnemyResponse();
                if (m_demandState == DemandState.Complete) {
                    return true;
                } else {
                    return false;
                }
            case DemandState.Complete:
                Process_Complete();
                return true;
            default :
                return false;
        }
    }

    // INTERNAL (FOR SPECIALIZATION)
    protected abstract string GetEnemyDemandText();
    protected abstract string GetEnemyResponseText();
    protected abstract List<string> GetPlayerOptionsText();
    protected virtual void _Initialize() {}
    protected virtual bool _IsValid(Player player, Entity enemy, LinkedList<string> historyStrings) {
        return true;
    }
    protected virtual void _Process_AwaitingPlayerResponse() {}
    protected virtual void _Process_EnemyResponse() {}
    // PROCESSORS
    protected void Process_None() {
        SetDemandState(DemandState.AwaitingPlayerResponse);
    }
    protected void Process_AwaitingPlayerResponse() {
        // While the response request is open, a close with listing -1 posts the options again; any
        // other listing goes to the subclass's ProcessPlayerResponse.
        if (m_responseRequest.complete == false) {
            if (m_responseRequest.ProcessFrame()) {
                if (m_responseRequest.listingSelected == -1) { // Initialize ResponseRequest
                    m_responseRequest.Initialize(GetPlayerOptionsText(), new List<bool>());
                } else {
                    ProcessPlayerResponse(m_responseRequest.listingSelected);                    
                }
            }
        }
        // The subclass hook runs every frame, even after the response request has completed, which
        // is how the subclasses' secondary pickers are polled.
        _Process_AwaitingPlayerResponse();
    }
    protected void Process_EnemyResponse() {
        _Process_EnemyResponse();
        // If the view was hidden when the enemy response began, the wait starts here once the hook
        // has shown the view again.
        if (m_demandViewer.isVisible && m_waitRequest == null) {
            m_waitRequest = WaitRequest.Initialize(ProcessWaitResult);
        }
    }
    protected void Process_Complete() {}
    protected abstract void ProcessPlayerResponse(int selectedOption);
    /// <summary>
    /// The wait callback moves the demand to Complete after the reply has been shown and
    /// acknowledged.
    /// </summary>
    protected void ProcessWaitResult() {
        SetDemandState(DemandState.Complete);
    }
    // SETTERS
    protected void SetDemandState(DemandState newState) {
        m_demandState = newState;
        switch (m_demandState) {
            case DemandState.None:
                m_demandResult = DemandResult.Incomplete;
                break;
            // Entering this state posts the demand text and a fresh option list, which also serves
            // the subclasses' back-out paths.
            case DemandState.AwaitingPlayerResponse:
                // Show DemandText
                m_demandViewer.UpdateMessages(GetEnemyDemandText());

                // Initialize ResponseRequest
                m_responseRequest.Initialize(GetPlayerOptionsText(), new List<bool>());
                break;
            // GetEnemyResponseText is read on entry, so the subclass must already have set its
            // reply choice.
            case DemandState.EnemyResponse:
                // Show EnemyResponse
                m_demandViewer.UpdateMessages(GetEnemyResponseText());
                m_demandViewer.UpdateContinuePrompt(true);

                // Ensure proceeding through response
                if (m_demandViewer.isVisible) {
                    // The wait starts only if the view is visible now; otherwise
                    // Process_EnemyResponse starts it later.
                    m_waitRequest = WaitRequest.Initialize(ProcessWaitResult);
                }
                break;
            case DemandState.Complete:
                // The type tag is recorded for every demand, but IsValid checks it only when
                // isUniqueType is true.
                if (m_historyStrings.Contains(uniqueTag) == false) {
                    m_historyStrings.AddLast(uniqueTag);
                }
                if (isOpeningDemand == false && !m_historyStrings.Contains(k_nonOpeningDemandTag)) {
                    m_historyStrings.AddLast(k_nonOpeningDemandTag);
                }
                break;
        }
    }

    protected enum DemandState {
        None,
        AwaitingPlayerResponse,
        EnemyResponse,
        Complete
    }
}
