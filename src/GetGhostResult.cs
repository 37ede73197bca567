/*
 * Picks a ghost record and, if one is found, queues a relic wraith spawn for it, over several
 * calls to Process. The state moves None, Initial, WaitingForServer, Complete. Entering a state
 * runs its side effects at once in SetGetGhostResultState, such as the log message, the server
 * request or the spawn. The offline lookup runs first, and its result is kept as the fallback. A
 * server ghost replaces it only if the request succeeds and returns usable data. Process returns
 * true only on a call that starts in Complete, which is always at least one call after the
 * transition.
 */
using UnityEngine;

public class GetGhostResult : Result
{
    protected enum GetGhostResultState
    {
        None,
        Initial,
        WaitingForServer,
        Complete
    }

    /// <summary>
    /// Set only by the id constructor. It is used only for server requests, and only when neither a
    /// floor nor a positive level was given.
    /// </summary>
    protected int m_targetId = -1;
    protected string m_targetFloor = string.Empty;
    protected int m_targetLevel = -1;
    protected int m_targetOffset = -1;
    protected bool m_allowOffline = false;
    protected bool m_allowOnline = false;

    protected CompleteGhostData m_offlineGhostResult = null;
    protected CompleteGhostData m_onlineGhostResult = null;
    protected CompleteGhostData m_selectedGhostResult = null;

    protected GetGhostResultState m_getGhostResultState = GetGhostResultState.None;
    protected NetworkRequestDisplay m_networkRequestDisplay = null;

    /// <summary>
    /// This constructor searches online only. Offline lookups need a floor or level, so they could
    /// not run here anyway.
    /// </summary>
    public GetGhostResult(int targetId)
    {
        m_targetId = targetId;
        m_allowOffline = false;
        m_allowOnline = true;
    }

    public GetGhostResult(string targetFloor, bool allowOffline, bool allowOnline)
    {
        m_targetFloor = targetFloor;
        m_allowOffline = allowOffline;
        m_allowOnline = allowOnline;
    }

    public GetGhostResult(int targetLevel, int targetOffset, bool allowOffline, bool allowOnline)
    {
        m_targetLevel = targetLevel;
        m_targetOffset = targetOffset;
        m_allowOffline = allowOffline;
        m_allowOnline = allowOnline;
    }

    public override bool forceNextFrame
    {
        get { return false; }
    }

    public override bool heavy
    {
        get { return false; }
    }

    public override bool requiresPlayerInput
    {
        get { return true; }
    }

    /// <summary>
    /// A transition made during one call is handled on the next call. So a result that completes in
    /// Process_None still returns false that frame and true on the following one.
    /// </summary>
    public override bool Process()
    {
        switch (m_getGhostResultState)
        {
            case GetGhostResultState.None:
                Process_None();
                return false;
            case GetGhostResultState.Initial:
                Process_Initial();
                return false;
            case GetGhostResultState.WaitingForServer:
                Process_WaitingForServer();
                return false;
            case GetGhostResultState.Complete:
                Process_Complete();
                return true;
        }
        return true;
    }

    protected void Process_None()
    {
        // With both sources disabled, the Initial state and its "chill" message are skipped.
        // Complete still runs, and since nothing was selected it logs the "passes" message.
        if ((m_allowOffline == false) && (m_allowOnline == false))
        {
            Debug.LogError("GetGhostResult.Process(): Both offline and online searching were disabled, no result possible!");
            SetGetGhostResultState(GetGhostResultState.Complete);
        }
        else
        {
            SetGetGhostResultState(GetGhostResultState.Initial);
        }
    }

    protected void Process_Initial()
    {
        if (m_allowOffline)
        {
            // A non-empty floor takes priority over the level. The level is used only when
            // positive, otherwise the offline result stays null.
            if (m_targetFloor != string.Empty)
            {
                m_offlineGhostResult = GhostManager.GetOfflineGhostByFloor(m_targetFloor);
            }
            else if (m_targetLevel > 0)
            {
                m_offlineGhostResult = GhostManager.GetOfflineGhostByLevel(m_targetLevel, m_targetOffset);
            }
        }

        if (m_allowOnline == false)
        {
            m_selectedGhostResult = m_offlineGhostResult;
            SetGetGhostResultState(GetGhostResultState.Complete);
        }
        else
        {
            // The offline ghost, possibly null, is kept as the fallback for every server outcome
            // below.
            m_selectedGhostResult = m_offlineGhostResult;
            // Random.Range with ints excludes the maximum, so the roll is 1 to 100 and values 1 to
            // 33 pass: a 33% chance to skip the server. The skip only happens when an offline
            // ghost was found; without one the server is always asked.
            if ((m_selectedGhostResult != null) && (Random.Range(1, 101) <= 33))
            {
                SetGetGhostResultState(GetGhostResultState.Complete);
            }
            else
            {
                SetGetGhostResultState(GetGhostResultState.WaitingForServer);
            }
        }
    }

    protected void Process_WaitingForServer()
    {
        // The request is inspected only once ProcessFrame reports it finished. Any status other
        // than Success leaves the offline fallback selected.
        if (m_networkRequestDisplay.ProcessFrame())
        {
            if (m_networkRequestDisplay.request.status == NetworkRequestStatus.Success)
            {
                DemonGetGhostRequest request = m_networkRequestDisplay.request as DemonGetGhostRequest;
                m_onlineGhostResult = request.GetServerGhostData();
                // Server data is accepted only with a positive ghostId and non-empty XML.
                // Otherwise the offline fallback stays selected, which may be null.
                if ((m_onlineGhostResult.ghostId > 0) && (m_onlineGhostResult.ghostXml != string.Empty))
                {
                    m_selectedGhostResult = m_onlineGhostResult;
                }
            }
            SetGetGhostResultState(GetGhostResultState.Complete);
        }
    }

    protected void Process_Complete()
    {
    }

    /// <summary>
    /// The state field is written before the switch. That lets nested calls to Complete below
    /// overwrite it, so the last state set is the one Process sees.
    /// </summary>
    protected void SetGetGhostResultState(GetGhostResultState newState)
    {
        m_getGhostResultState = newState;
        switch (newState)
        {
            case GetGhostResultState.Initial:
                MessageLog.AddMessage("You feel a chill...", MessageColor.Warning, true);
                break;
            case GetGhostResultState.WaitingForServer:
                // If no display exists, the recursive call completes at once with the offline
                // fallback.
                m_networkRequestDisplay = Object.FindObjectOfType<NetworkRequestDisplay>() as NetworkRequestDisplay;
                if (m_networkRequestDisplay == null)
                {
                    Debug.LogError("GetGhostResult.Process(): Could not find network request display!");
                    SetGetGhostResultState(GetGhostResultState.Complete);
                }
                else
                {
                    DemonGetGhostRequest request = null;
                    // The same floor, level, then id priority as the offline lookup decides the
                    // request type. With none of the three set, the result completes with whatever
                    // was already selected.
                    if (m_targetFloor != string.Empty)
                    {
                        request = new DemonGetGhostByFloorRequest(m_targetFloor);
                    }
                    else if (m_targetLevel > 0)
                    {
                        request = new DemonGetGhostByLevelRequest(m_targetLevel, m_targetOffset);
                    }
                    else if (m_targetId > 0)
                    {
                        request = new DemonGetGhostByIdRequest(m_targetId);
                    }
                    if (request != null)
                    {
                        m_networkRequestDisplay.InitiateRequest(request);
                    }
                    else
                    {
                        SetGetGhostResultState(GetGhostResultState.Complete);
                    }
                }
                break;
            case GetGhostResultState.Complete:
                if (m_selectedGhostResult != null)
                {
                    // A positive ghostId, which accepted server data must have, gets the "foreign"
                    // wording.
                    if (m_selectedGhostResult.ghostId > 0)
                    {
                        MessageLog.AddMessage("A foreign relic wraith appears!", MessageColor.Warning, false);
                    }
                    else
                    {
                        MessageLog.AddMessage("A relic wraith appears!", MessageColor.Warning, false);
                    }
                    // The spawn is queued as a separate result, not run here.
                    Demon.QueueResult(new SpawnRelicWraithResult(m_selectedGhostResult));
                }
                else
                {
                    MessageLog.AddMessage("...but it passes after a moment.", MessageColor.Miss, false);
                }
                break;
        }
    }
}
