/*
 * A clickable collider component that InputManager finds by raycast and calls for press, click,
 * hover and leave. Each of the four events forwards to at most one registered delegate, and only
 * while the receiver is enabled. Enable and Disable also switch the box collider, so a disabled
 * receiver is not hit by raycasts at all. Group ids let several receivers act as one target for a
 * click.
 */
using UnityEngine;

[AddComponentMenu("Framework/Mouse Receiver")]
public class MouseReceiver : MonoBehaviour
{
  public delegate void MouseClick(MouseReceiver receiver, Event clickEvent);
  public delegate void MouseDepress(MouseReceiver receiver, Event clickEvent);
  public delegate void MouseLeave(MouseReceiver receiver);
  public delegate void MouseOver(MouseReceiver receiver);

  public static int m_nextGroupId = 1; // 0 means not in a group

  protected bool m_enabled = false; // this doesn't get sent through InstantiatePrefab or any of the copy functions! Always default to false

  protected int m_groupId = 0;

  protected MouseDepress m_mouseDepressDelegate = null;
  protected MouseClick m_mouseClickDelegate = null;
  protected MouseOver m_mouseOverDelegate = null;
  protected MouseLeave m_mouseLeaveDelegate = null;

  protected BoxCollider m_boxCollider = null;

  public static MouseReceiver AddMouseReceiverTo(GameObject targetObject)
  {
    // Loads the receiver prefab from Resources and makes it a child at the target's origin, so it
    // moves with the target.
    GameObject newReceiverObject = Instantiate(Resources.Load("Prefabs/UI/Listings/MouseReceiver")) as GameObject;
    newReceiverObject.transform.parent = targetObject.transform;
    newReceiverObject.transform.localPosition = Vector3.zero;

    return newReceiverObject.GetComponent<MouseReceiver>();
  }

  /// <summary>
  /// If first already has a group, second joins it; otherwise both get a fresh id from
  /// m_nextGroupId, for example 1 and then 2 for the next new group. Any group that second had
  /// before is overwritten.
  /// </summary>
  public static void GroupTogether(MouseReceiver first, MouseReceiver second)
  {
    if (first.groupId > 0)
    {
      second.groupId = first.groupId;
    }
    else
    {
      first.groupId = m_nextGroupId++;
      second.groupId = first.groupId;
    }
  }

  public int groupId
  {
    get
    {
      return m_groupId;
    }

    set
    {
      m_groupId = value;
    }
  }

  public void Awake()
  {
    // A receiver starts with its collider off, so it cannot be hit until Enable is called.
    m_boxCollider = GetComponent<BoxCollider>();
    // Without a box collider, Enable and Disable change only the flag.
    if (m_boxCollider == null)
    {
      Debug.LogError("MouseReceiver.Awake: " + name + " does not have a box collider component!");
      return;
    }
    else
    {
      m_boxCollider.enabled = false;
    }
  }

  public void Disable()
  {
    m_enabled = false;

    if (m_boxCollider != null)
    {
      m_boxCollider.enabled = false;
    }
  }

  public void Enable()
  {
    m_enabled = true;

    if (m_boxCollider != null)
    {
      m_boxCollider.enabled = true;
    }
  }

  public bool IsEnabled()
  {
    return m_enabled;
  }

  public void OnMouseDepress(Event clickEvent)
  {
    // Every callback is ignored while disabled, even if InputManager still holds this receiver.
    if (m_enabled && m_mouseDepressDelegate != null)
    {
      m_mouseDepressDelegate(this, clickEvent);
    }
  }

  public void OnMouseClick(Event clickEvent)
  {
    if (m_enabled && m_mouseClickDelegate != null)
    {
      m_mouseClickDelegate(this, clickEvent);
    }
  }

  public void OnMouseHit()
  {
    if (m_enabled && m_mouseOverDelegate != null)
    {
      m_mouseOverDelegate(this);
    }
  }

  public void OnMouseLeave()
  {
    if (m_enabled && m_mouseLeaveDelegate != null)
    {
      m_mouseLeaveDelegate(this);
    }
  }

  public void RegisterOnMouseDown(MouseDepress mouseDownDelegate)
  {
    // Each Register call replaces the previous delegate, and passing null clears it.
    m_mouseDepressDelegate = mouseDownDelegate;
  }

  public void RegisterOnMouseClick(MouseClick mouseClickDelegate)
  {
    m_mouseClickDelegate = mouseClickDelegate;
  }

  public void RegisterOnMouseOver(MouseOver mouseOverDelegate)
  {
    m_mouseOverDelegate = mouseOverDelegate;
  }

  public void RegisterOnMouseLeave(MouseLeave mouseLeaveDelegate)
  {
    m_mouseLeaveDelegate = mouseLeaveDelegate;
  }

  public void SetLengthAndXPosition(float newLength, float newX)
  {
    // Resets local y and z to 0 and sets only the collider's x size, keeping its height and depth.
    transform.localPosition = new Vector3(newX, 0.0f, 0.0f);
    m_boxCollider.size = new Vector3(newLength, m_boxCollider.size.y, m_boxCollider.size.z);
  }

  public void SetHeight(float newHeight)
  {
    m_boxCollider.size = new Vector3(m_boxCollider.size.x, newHeight, m_boxCollider.size.z);
  }
}
