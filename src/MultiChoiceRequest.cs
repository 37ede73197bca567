using UnityEngine;
using System.Xml.Serialization;

/// <summary>
///  Presents a UI that allows the user to make a choice by pressing a letter key. The result is passed
///  in a callback. Use Initialize(MultiChoiceResult multiChoiceResultDelegate, int validChoiceCount);
///  never directly instantiate a MultiChoiceRequest.
/// </summary>
[AddComponentMenu("UI/Multi Choice Request")]
public class MultiChoiceRequest : MonoBehaviour, IMainInputReceiver
{
  protected MultiChoiceResult m_multiChoiceResultDelegate;
  protected int m_validChoiceCount;
  public delegate void MultiChoiceResult(int selectedOption);

  /// <summary>
  ///  Instantiates the MultiChoice prefab and initializes it. Use this function instead of Instantiate, as 
  ///  the object needs to be added to the InputManager scene tree.
  ///  
  ///  Valid choices are the keys a, b, c, ... up to validChoiceCount; the callback receives 1 for a, 2 for b, etc.
  /// </summary>
  public static MultiChoiceRequest Initialize(MultiChoiceResult multiChoiceResultDelegate, int validChoiceCount)
  {
    // Instantiate the MultiChoiceRequest
    MultiChoiceRequest source;
    // Loaded by resource path. If the prefab is moved, the path must be updated or Instantiate
    // fails.
    GameObject sourceObject = Instantiate(Resources.Load("Prefabs/UI/Components/MultiChoiceRequest")) as GameObject;
    source = sourceObject.GetComponent<MultiChoiceRequest>();

    // Set the object's input receiver data
    InputManager.RegisterInputReceiver(source);
    // Flushing stops the keypress that opened this prompt from being read as a choice.
    InputManager.Flush(); // so key events don't get passed to it accidentally.

    source.m_multiChoiceResultDelegate = multiChoiceResultDelegate;
    source.m_validChoiceCount = validChoiceCount;
    return source;
  }

  public void Update( )
  {
    // Process input events
    for ( Event nextEvent = InputManager.GetNextInputEvent(this); nextEvent != null; nextEvent = InputManager.GetNextInputEvent( this ) )
    {
      // If a valid choice is received
      if ( nextEvent.isKey && nextEvent.keyCode >= KeyCode.A && nextEvent.keyCode < KeyCode.A + m_validChoiceCount )
      {
        // Send the callback
        int result = 1 + ( nextEvent.keyCode - KeyCode.A );
        // The callback runs before the object is destroyed, so it may still use this request.
        m_multiChoiceResultDelegate( result );

        // Destroy the UI
        DestroyImmediate( gameObject );
        Resources.UnloadUnusedAssets();
        return;
      }
    }
  }

  public void OnDestroy()
  {
    // Unregistering here also covers destruction by other code, not only after a choice.
    InputManager.UnregisterInputReceiver( this );
  }
}
