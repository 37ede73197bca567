/*
 * Enables the active MouseReceivers on this object and its children while Unity reports it visible
 * to a camera, and disables them once it is hidden.
 */
using UnityEngine;

[AddComponentMenu("UI/Border on Awake")]
public class BackgroundBorder : MonoBehaviour
{
  protected void OnBecameVisible()
  {
    foreach(MouseReceiver mouseReceiver in GetComponentsInChildren<MouseReceiver>())
      mouseReceiver.Enable();
  }

  protected void OnBecameInvisible()
  {
    foreach(MouseReceiver mouseReceiver in GetComponentsInChildren<MouseReceiver>())
      mouseReceiver.Disable();
  }
}
