/*
 * Shows a yes/no question in the message log and reports the answer once, through a callback.
 * Initialize registers the component for input, flushes input, posts the message and stores the
 * callback. Update then reads queued key events until Y, N or an allowed cancel key arrives. It
 * then unregisters, calls the callback with the answer and destroys its own game object.
 */
using UnityEngine;

[AddComponentMenu("UI/Confirmation Request")]
public class ConfirmationRequest : MonoBehaviour,
                                   IMainInputReceiver
{
  protected ConfirmationResult m_confirmationResultDelegate;
  protected bool m_allowEscapeCancel;
  /// <summary>
  /// Lets O answer no. It stays false unless EnableOCancel is called, separately from Initialize.
  /// </summary>
  protected bool m_allowOCancel;

  public
  delegate
  void
  ConfirmationResult(bool confirmed);

  public
  void
  Initialize(string           messageText,
             MessageColor     messageColor,
             bool             allowEscapeCancel,
             ConfirmationResult confirmationResultDelegate)
  {
    InputManager.RegisterInputReceiver(this);
    InputManager.Flush();
    MessageLog.AddMessageAndAcknowledge(messageText,
                                        messageColor,
                                        false);
    m_confirmationResultDelegate = confirmationResultDelegate;
    m_allowEscapeCancel = allowEscapeCancel;
  }

  public
  void
  EnableOCancel()
  {
    m_allowOCancel = true;
  }

  public
  void
  Update()
  {
    // Each frame reads every event queued for this receiver. The first deciding key ends the
    // question, and the return leaves any later events unread.
    for (Event e = InputManager.GetNextInputEvent(this); e != null;
         e = InputManager.GetNextInputEvent(this))
    {
      if (e.isKey)
      {
        if (e.keyCode == KeyCode.Y)
        {
          InputManager.UnregisterInputReceiver(this);
          // The callback runs before DestroyImmediate, so it still runs while this object exists.
          // DestroyImmediate then triggers OnDestroy, which unregisters a second time.
          m_confirmationResultDelegate(true);
          DestroyImmediate(gameObject);
          Resources.UnloadUnusedAssets();
          return;
        }
        else if (e.keyCode == KeyCode.N ||
                 e.keyCode == KeyCode.Escape && m_allowEscapeCancel ||
                 e.keyCode == KeyCode.O && m_allowOCancel)
        {
          InputManager.UnregisterInputReceiver(this);
          m_confirmationResultDelegate(false);
          DestroyImmediate(gameObject);
          Resources.UnloadUnusedAssets();
          return;
        }
      }
    }
  }

  public
  void
  OnDestroy()
  {
    // Covers destruction by any other path, so a question that is never answered does not stay
    // registered for input.
    InputManager.UnregisterInputReceiver(this);
  }
}
