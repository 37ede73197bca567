/*
 * Waits for any click or a Return, Space, Escape or Tab key, then invokes the given callback and
 * destroys itself. Initialize registers it with InputManager for input and clicks; OnDestroy
 * unregisters it.
 */
using UnityEngine;

[AddComponentMenu("UI/Wait Request")]
public class WaitRequest : MonoBehaviour, IMainInputReceiver, IClickReceiver
{
  public delegate void WaitResult();
  protected WaitResult m_waitResultDelegate;

  public static WaitRequest Initialize(WaitResult waitResultDelegate)
  {
    WaitRequest newWaitRequest = ((GameObject)Instantiate(Resources.Load("Prefabs/UI/Components/WaitRequest"))).GetComponent<WaitRequest>();

    InputManager.RegisterInputReceiver(newWaitRequest);
    InputManager.RegisterClickReceiver(newWaitRequest);
    // Flushing keeps input queued before the wait from ending it at once.
    InputManager.Flush();

    newWaitRequest.m_waitResultDelegate = waitResultDelegate;

    return newWaitRequest;
  }

  public void Update()
  {
    if (!InputManager.NoClickEvents())
    {
      // The callback runs before the object is destroyed and unused assets are unloaded.
      m_waitResultDelegate();
      DestroyImmediate(gameObject);
      Resources.UnloadUnusedAssets();

      return;
    }

    for (Event clickEvent = InputManager.GetNextInputEvent(this); clickEvent != null; clickEvent = InputManager.GetNextInputEvent(this))
    {
      if (clickEvent.isKey)
      {
        if (clickEvent.keyCode == KeyCode.Return || clickEvent.keyCode == KeyCode.Space || clickEvent.keyCode == KeyCode.Escape || clickEvent.keyCode == KeyCode.Tab)
        {
          m_waitResultDelegate();
          DestroyImmediate(gameObject);
          Resources.UnloadUnusedAssets();
          
          return;
        }
      }
    }
  }

  public void OnDestroy()
  {
    InputManager.UnregisterInputReceiver(this);
    InputManager.UnregisterClickReceiver(this);
  }
}
