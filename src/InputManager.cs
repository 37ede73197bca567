/*
 * Collects Unity GUI events into two static queues and hands them out only to the most recently
 * registered receiver of each kind. It also drives press, click, hover and leave callbacks on
 * MouseReceiver colliders found by raycast. OnGUI puts key releases and scroll events into the
 * input queue and mouse releases into the click queue, while Update tracks the rounded world mouse
 * position and the hover state each frame. Receivers poll by passing themselves to
 * GetNextInputEvent or GetNextClickEvent. Losing focus stops all of this until a short delay after
 * focus returns, and every focus change flushes both queues.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Framework/Input Manager")]
public class InputManager : MonoBehaviour
{
  /// <summary>
  /// Seconds to wait after focus returns before events are accepted again.
  /// </summary>
  private const float k_restoreFocusDelay = 0.1f;

  private static bool m_hasFocus = true;
  /// <summary>
  /// Positive while counting down to restored focus; Update sets it to -1 once done so it stops
  /// decrementing.
  /// </summary>
  private static float m_restoreFocusTimer = 0.0f;
  /// <summary>
  /// Queued mouse-up events, filled only while at least one click receiver is registered.
  /// </summary>
  private static LinkedList<Event> m_clickEvents = new LinkedList<Event>();
  private static LinkedList<Event> m_inputEvents = new LinkedList<Event>();
  private static IVector2 m_mousePosition2D = new IVector2(0, 0);
  /// <summary>
  /// The newest registrant sits first and is the only one served events.
  /// </summary>
  private static LinkedList<IMainInputReceiver> m_mainInputReceiverPriorityList = new LinkedList<IMainInputReceiver>();
  private static LinkedList<IClickReceiver> m_clickReceiverPriorityList = new LinkedList<IClickReceiver>();
  /// <summary>
  /// Receiver under the cursor at mouse-down, kept until mouse-up so the click can be matched and
  /// hover stays on it while the button is held.
  /// </summary>
  private static MouseReceiver m_lastMouseReceiverClicked = null;
  /// <summary>
  /// Receiver that got OnMouseHit last frame, so it can be sent OnMouseLeave when the cursor moves
  /// off.
  /// </summary>
  private static MouseReceiver m_lastMouseReceiverHit = null;

  public static void Flush()
  {
    m_clickEvents.Clear();
    m_inputEvents.Clear();
    m_lastMouseReceiverClicked = null;
    m_lastMouseReceiverHit = null;
  }

  public static IVector2 Get2DMousePosition()
  {
    return m_mousePosition2D;
  }

  public static Vector2 Get3DMousePosition()
  {
    // Uses the unrounded world position, unlike Get2DMousePosition, which returns the rounded
    // value cached in Update.
    Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
    return new Vector2(pos.x, pos.y);
  }

  protected MouseReceiver GetMouseReceiverFromRay()
  {
    if (Camera.main == null)
    {
      return null;
    }

    Ray camRay = Camera.main.ScreenPointToRay(Input.mousePosition);
    RaycastHit hit = new RaycastHit();
    // The ray is limited to 100 units; on a miss, hit keeps its default with a null collider.
    Physics.Raycast(camRay, out hit, 100.0f);

    if (hit.collider != null)
    {
      // Can still return null when the hit collider has no MouseReceiver.
      return hit.collider.GetComponent<MouseReceiver>();
    }
    
    return null;
  }

  public static Event GetNextClickEvent(IClickReceiver requester)
  {
    // Only the list head can dequeue; any other requester gets null and the event stays queued for
    // the head.
    if (m_clickReceiverPriorityList.Count == 0 || requester != m_clickReceiverPriorityList.First.Value || m_clickEvents.Count == 0)
    {
      return null;
    }

    Event newEvent = m_clickEvents.First.Value;
    m_clickEvents.RemoveFirst();

    return newEvent;
  }

  public static Event GetNextInputEvent(IMainInputReceiver requester)
  {
    if (m_mainInputReceiverPriorityList.Count == 0 || requester != m_mainInputReceiverPriorityList.First.Value || m_inputEvents.Count == 0)
    {
      return null;
    }

    Event newEvent = m_inputEvents.First.Value;
    m_inputEvents.RemoveFirst();

    return newEvent;
  }

  /// <summary>
  /// Scans without dequeuing, so it also sees key events queued behind scroll events.
  /// </summary>
  public static bool IsKeyboardEventWaiting()
  {
    foreach (Event entry in m_inputEvents)
    {
      if (entry.isKey)
      {
        return true;
      }
    }

    return false;
  }

  public static bool NoClickEvents()
  {
    return (m_clickEvents.Count == 0);
  }

  public static bool NoInputEvents()
  {
    return (m_inputEvents.Count == 0);
  }

  public void OnApplicationFocus(bool focusStatus)
  {
    if (focusStatus)
    {
      // Focus is not restored at once; Update turns it back on once this delay runs out.
      m_restoreFocusTimer = k_restoreFocusDelay;
    }
    else
    {
      m_hasFocus = false;
    }

    // Both queues and the press and hover references are dropped on gaining and on losing focus.
    Flush();
  }

  public static void AddKeyEvent(KeyCode key)
  {
    // Builds a synthetic key event so code can inject keys into the same queue that OnGUI fills.
    Event newEvent = Event.KeyboardEvent(string.Empty);
    newEvent.keyCode = key;

    m_inputEvents.AddLast(newEvent);
  }

  public void OnGUI()
  {
    Event currentEvent = Event.current;

    if (!m_hasFocus)
    {
      return;
    }

    // Only releases of non-modifier keys are queued, so each key press yields one event, and
    // Shift, Alt or Control alone yield none.
    if (currentEvent.isKey 
      && currentEvent.type == EventType.KeyUp
      && currentEvent.keyCode != KeyCode.None 
      && currentEvent.keyCode != KeyCode.RightShift
      && currentEvent.keyCode != KeyCode.LeftShift
      && currentEvent.keyCode != KeyCode.RightAlt
      && currentEvent.keyCode != KeyCode.LeftAlt
      && currentEvent.keyCode != KeyCode.RightControl
      && currentEvent.keyCode != KeyCode.LeftControl)
    {
      if (currentEvent.keyCode == KeyCode.KeypadEnter)
      {
        // Keypad Enter is folded into Return so receivers need to test only one key code.
        currentEvent.keyCode = KeyCode.Return;
      }
      // Stored as a copy because Unity reuses Event.current for later events.
      m_inputEvents.AddLast(new Event(currentEvent));
      return;
    }
    
    if (currentEvent.type == EventType.ScrollWheel)
    {
      m_inputEvents.AddLast(new Event(currentEvent));
      return;
    }
    
    if (currentEvent.isMouse)
    {
      if (currentEvent.type == EventType.MouseDown)
      {
        MouseReceiver receiver = GetMouseReceiverFromRay();
        // Stored even when null, so a press on empty space cancels any earlier pending click.
        m_lastMouseReceiverClicked = receiver;

        if (receiver != null)
        {
          receiver.OnMouseDepress(currentEvent);
        }
      }
      
      if (currentEvent.type == EventType.MouseUp)
      {
        MouseReceiver receiver = GetMouseReceiverFromRay();
        if (m_lastMouseReceiverClicked != null)
        {
          // Releasing over another receiver in the same nonzero group counts as releasing over the
          // pressed one; for example, press on A in group 3 and release on B in group 3, and A
          // gets the click.
          if (receiver != null && receiver.groupId > 0 && receiver.groupId == m_lastMouseReceiverClicked.groupId)
          {
            receiver = m_lastMouseReceiverClicked;
          }

          // Releasing over a different receiver, or over nothing, sends no click.
          if (receiver == m_lastMouseReceiverClicked)
          {
            receiver.OnMouseClick(currentEvent);
          }
        }

        m_lastMouseReceiverClicked = null;

        // The raw release is queued for click receivers whether or not a MouseReceiver took it.
        if (m_clickReceiverPriorityList.Count > 0)
        {
          m_clickEvents.AddLast(new Event(currentEvent));
        }
      }

      return;
    }
  }

  public static void RegisterInputReceiver(IMainInputReceiver receiver)
  {
    if (!m_mainInputReceiverPriorityList.Contains(receiver))
    {
      m_mainInputReceiverPriorityList.AddFirst(receiver);
    }
  }

  public static void RegisterClickReceiver(IClickReceiver receiver)
  {
    if (!m_clickReceiverPriorityList.Contains(receiver))
    {
      m_clickReceiverPriorityList.AddFirst(receiver);
    }
  }

  public static IMainInputReceiver TopInputRequester()
  {
    if (m_mainInputReceiverPriorityList.Count > 0)
    {
      return m_mainInputReceiverPriorityList.First.Value;
    }

    return null;
  }

  public static IClickReceiver TopClickRequester()
  {
    // this one can be null
    if (m_clickReceiverPriorityList.Count > 0)
    {
      return m_clickReceiverPriorityList.First.Value;
    }

    return null;
  }

  public static void UnregisterInputReceiver(IMainInputReceiver receiver)
  {
    if (m_mainInputReceiverPriorityList.Contains(receiver))
    {
      m_mainInputReceiverPriorityList.Remove(receiver);
    }
  }

  public static void UnregisterClickReceiver(IClickReceiver receiver)
  {
    if (m_clickReceiverPriorityList.Contains(receiver))
    {
      m_clickReceiverPriorityList.Remove(receiver);
      if (m_clickReceiverPriorityList.Count <= 0)
      {
        // With no click receiver left, nothing could take the queued clicks, so they are dropped.
        m_clickEvents.Clear();
      }
    }
  }

  public void Update()
  {
    if (m_restoreFocusTimer > 0.0f)
    {
      m_restoreFocusTimer -= Time.deltaTime;
      if (m_restoreFocusTimer <= 0.0f)
      {
        m_hasFocus = true;
        m_restoreFocusTimer = -1.0f;
      }
    }

    if (!m_hasFocus)
    {
      return;
    }

    // References to receivers disabled since the last frame are dropped before they get more
    // callbacks.
    if (m_lastMouseReceiverClicked != null && !m_lastMouseReceiverClicked.IsEnabled())
    {
      m_lastMouseReceiverClicked = null;
    }

    if (m_lastMouseReceiverHit != null && !m_lastMouseReceiverHit.IsEnabled())
    {
      m_lastMouseReceiverHit = null;
    }

    // Without a main camera, neither the mouse position nor the hover state is updated this frame.
    if (Camera.main == null)
    {
      return;
    }

    Vector3 convertedPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

    // Rounds to nearest for positive values: 3.4 becomes 3 and 3.6 becomes 4. The cast truncates
    // toward zero, so -1.4 becomes 0.
    m_mousePosition2D.x = (int)(convertedPos.x + 0.5f);
    m_mousePosition2D.y = (int)(convertedPos.y + 0.5f);

    // While a press is held, the pressed receiver keeps hover even if the cursor leaves it, and no
    // raycast is made.
    MouseReceiver receiver = m_lastMouseReceiverClicked;
    if (!receiver)
    {
      receiver = GetMouseReceiverFromRay();
    }

    if (receiver)
    {
      // OnMouseHit fires on every frame the cursor stays on a receiver, not only on entry.
      receiver.OnMouseHit();
      if (m_lastMouseReceiverHit != null && receiver != m_lastMouseReceiverHit)
      {
        m_lastMouseReceiverHit.OnMouseLeave();
      }
      m_lastMouseReceiverHit = receiver;
    }
    else if (m_lastMouseReceiverHit != null)
    {
      // The cursor left every receiver, so the last one gets a single OnMouseLeave.
      m_lastMouseReceiverHit.OnMouseLeave();
      m_lastMouseReceiverHit = null;
    }
  }
}
