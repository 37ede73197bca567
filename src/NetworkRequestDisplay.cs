/*
 * Runs a network GET request behind a modal window that stays hidden for its first 0.75 seconds,
 * so a short request may finish with little on screen. InitiateRequest writes the title and the
 * request text, registers this object for input and starts the request, or forces a failure when
 * online features are switched off. The caller then calls ProcessFrame each frame until it returns
 * true. That method reveals the window once the delay has passed, redraws the status from the
 * request, and after a failure lets Enter retry or Escape give up. completed and successful tell
 * the caller how it ended.
 */
using UnityEngine;
using System;

// NetworkRequestDisplay: A modal-style window that IMainInput-clients can use
// to request a network GET, without requiring the client to write the UI.

public class NetworkRequestDisplay : MonoBehaviour, IMainInputReceiver
{
    /// <summary>
    /// Seconds of request time before the window appears; ProcessFrame counts it only while the
    /// window is hidden.
    /// </summary>
    protected const float k_timeBeforeDisplay = 0.75f;
    protected const string k_titleString = "--== Demon.Net ==--";

    [SerializeField] protected GameObject m_background;
    [SerializeField] protected TextArea m_titleTextArea;
    [SerializeField] protected TextArea m_requestTextArea;
    [SerializeField] protected TextArea m_statusTextArea;
    [SerializeField] protected TextArea m_instructionsTextArea;

    /// <summary>
    /// Set when online features are off, so ProcessFrame finishes on its first call without showing
    /// anything or reading input.
    /// </summary>
    protected bool m_autoComplete;
    protected bool m_completed;
    protected float m_elapsedTime;
    protected bool m_isVisible;
    protected NetworkGetRequest m_networkRequest;

    public bool completed { get { return m_completed; } }
    public bool isVisible { get { return m_isVisible; } }
    public NetworkGetRequest request { get { return m_networkRequest; } }
    public bool successful { get { return m_networkRequest.status.Equals(NetworkRequestStatus.Success); } }

    /// <summary>
    /// Starts with the background and its direct children unrendered, which matches m_isVisible's
    /// default of false so that Show's guard works on first use.
    /// </summary>
    public void Awake()
    {
        m_background.GetComponent<Renderer>().enabled = false;
        foreach (Transform child in m_background.transform)
        {
            if (child.GetComponent<Renderer>() != null)
                child.GetComponent<Renderer>().enabled = false;
        }
    }

    /// <summary>
    /// Only the background object and its immediate children are toggled, because enumerating a
    /// Transform yields only its direct children; the m_isVisible guard makes a repeated call do
    /// nothing.
    /// </summary>
    public void Hide()
    {
        if (m_isVisible)
        {
            m_background.GetComponent<Renderer>().enabled = false;
            foreach (Transform child in m_background.transform)
            {
                if (child.GetComponent<Renderer>() != null)
                    child.GetComponent<Renderer>().enabled = false;
            }
            
            m_titleTextArea.Hide();
            m_requestTextArea.Hide();
            m_statusTextArea.Hide();
            m_instructionsTextArea.Hide();

            m_isVisible = false;
        }
    }

    public void Show()
    {
        if (!m_isVisible)
        {
            m_background.GetComponent<Renderer>().enabled = true;
            foreach (Transform child in m_background.transform)
            {
                if (child.GetComponent<Renderer>() != null)
                    child.GetComponent<Renderer>().enabled = true;
            }
            
            m_titleTextArea.Show();
            m_requestTextArea.Show();
            m_statusTextArea.Show();
            m_instructionsTextArea.Show();
            
            m_isVisible = true;
        }
    }

    public void InitiateRequest(NetworkGetRequest request)
    {
        // Passing the same request object again is refused, and the running request and its timer
        // are left untouched.
        if (m_networkRequest == request)
        {
            Debug.LogWarning("NetworkRequestDisplay.InitateRequest: The specified request has already been initiated!");
            return;
        }

        m_titleTextArea.Clear();
        m_titleTextArea.SetTextColor(new Color32(255, 255, 0, 255));
        m_titleTextArea.WriteAndCenter(k_titleString);

        m_requestTextArea.Clear();
        m_requestTextArea.SetTextColor(new Color32(0, 255, 0, 255));
        m_requestTextArea.WriteAndCenter(request.description);

        m_networkRequest = request;

        // Resetting the timer and hiding restarts the display delay, so each new request waits its
        // own 0.75 seconds before the window appears.
        m_elapsedTime = 0.0f;
        Hide();

        if (OptionManager.useOnlineFeatures.setting == YesOrNoOption.Setting.Yes)
        {
            InputManager.RegisterInputReceiver(this);
            m_networkRequest.Initiate();
            
            m_autoComplete = false;
            m_completed = false;
        }

        else
        {
            // The request is still marked as failed, so successful reports false, but no input is
            // registered and the window never opens.
            m_networkRequest.ForceFailure();

            m_autoComplete = true;
            m_completed = false;
        }
    }

    public bool ProcessFrame()
    {
        // if we are in auto-complete mode, simply return true indefinitely
        // since we don't do work here with that
        if (m_autoComplete)
        {
            m_completed = true;
            return true;
        }

        // if we are completed, simply return true;
        // this is just a safety check for modal-looping implementations
        if (m_completed)
        {
            return true;
        }

        // Example: a request that succeeds after 0.2 seconds is not reported until elapsed time
        // reaches 0.75. On that call Show runs, the Success case below runs, and Hide follows, so
        // the window is shown and hidden within the same call and completion waits out the full
        // delay.
        if (m_elapsedTime < k_timeBeforeDisplay && !m_isVisible)
        {
            m_elapsedTime += Time.deltaTime;

            if (m_elapsedTime >= k_timeBeforeDisplay)
            {
                Show();
            }
        }
        
        if (isVisible)
        {
            switch (m_networkRequest.status)
            {
                case NetworkRequestStatus.NotInitiated:
                    m_statusTextArea.Clear();
                    m_statusTextArea.SetTextColor(new Color32(255, 255, 0, 255));
                    m_statusTextArea.WriteAndCenter("Connecting to server...");

                    m_instructionsTextArea.Clear();
                    break;

                case NetworkRequestStatus.InProgress:
                    m_statusTextArea.Clear();
                    m_statusTextArea.SetTextColor(new Color32(255, 255, 0, 255));
                    m_statusTextArea.WriteAndCenter("Communicating with the server...");

                    m_instructionsTextArea.Clear();
                    break;
                    
                case NetworkRequestStatus.Success:
                    m_statusTextArea.Clear();
                    m_statusTextArea.SetTextColor(new Color32(0, 255, 0, 255));
                    m_statusTextArea.WriteAndCenter("Success!");

                    m_instructionsTextArea.Clear();

                    // Input registration ends here or on Escape, the two ways a registered request
                    // completes; the forced-failure path never registered.
                    InputManager.UnregisterInputReceiver(this);

                    // exit the modal state
                    m_completed = true;
                    Hide();

                    return true;
                    
                case NetworkRequestStatus.Failure:
                    m_statusTextArea.Clear();
                    m_statusTextArea.SetTextColor(new Color32(255, 0, 0, 255));
                    m_statusTextArea.WriteAndCenter("Could not connect to server!");

                    m_instructionsTextArea.Clear();
                    m_instructionsTextArea.SetTextColor(new Color32(255, 255, 0, 255));
                    m_instructionsTextArea.WriteAndCenter("Enter: Retry    Escape: Cancel");

                    break;
            }
        }
        
        // Events are read every frame, but a key acts only while the failure message is on screen;
        // any other event, including keys pressed during the display delay, has no effect.
        for (Event nextEvent = InputManager.GetNextInputEvent(this); nextEvent != null; nextEvent = InputManager.GetNextInputEvent(this))
        {
            if (nextEvent.isKey && m_isVisible && m_networkRequest.status == NetworkRequestStatus.Failure)
            {
                if (nextEvent.keyCode == KeyCode.Return)
                {
                    // Returning false keeps the caller looping, and the next frame shows the
                    // request's new status; events after Enter in this frame are left unread.
                    m_networkRequest.Retry();
                    return false;
                }
                
                else if (nextEvent.keyCode == KeyCode.Escape)
                {
                    InputManager.UnregisterInputReceiver(this);

                    // exit the modal state
                    m_completed = true;
                    Hide();

                    return true;
                } 
            }
        }

        return false;
    }
}
