using UnityEngine;
using System.Xml.Serialization;
using System;

/// <summary>
///  Abstract class for all classes that manage display of the game's non-primary UI text.
/// </summary>
public abstract class Listing : MonoBehaviour
{
  /// <summary>
  /// Not read by any code shown here.
  /// </summary>
  public static int             k_zAdjustment = 11;

  protected bool                m_enabled;                //  If false, the listing is "greyed-out"; false by default.
  /// <summary>
  /// Runs from 1 down to 0; Update drops it by 2.5 per second, so a full flash fades over 0.4
  /// seconds.
  /// </summary>
  protected float               m_flashStrength;          //  If nonzero, background of listing is colored purple.
  protected bool                m_mouseOverHighlightState = false;
  protected MouseReceiver       m_mouseReceiver;          //  Allow other classes (SelectRequests) to respond to mouse events.
  protected SelectRequest       m_selectRequest;          //  If this listing is part of a SelectRequest, this reference is set by RegisterWithSelectRequest.
  protected TextArea            m_textArea;               //  The reference to the TextArea.

  /// <summary>
  ///  Convenience function for external classes.
  /// </summary>
  public MouseReceiver mouseReceiver
  {
    get
    {
      return m_mouseReceiver;
    }
  }

  /// <summary>
  ///  Overriden by derived classes.  Clears text and all other relevant data.  
  /// </summary>
  public abstract void Clear();

  /// <summary>
  ///  Setter function for m_enabled.
  /// </summary>
  public abstract void Disable();

  /// <summary>
  ///  Setter function for m_enabled.
  /// </summary>
  public abstract void Enable();

  /// <summary>
  ///  Hides the listing's TextArea, disables the MouseReceiver, and does anything else that the listing should not do when hidden.
  /// </summary>
  public abstract void Hide();

  /// <summary>
  ///  Sets up the listing in its MonoBehaviour form.
  /// </summary>
  public void Awake()
  {
    // The receiver and text area are fetched before _Awake, so derived setup can rely on both
    // being present.
    m_mouseReceiver = MouseReceiver.AddMouseReceiverTo(gameObject);
    m_mouseReceiver.RegisterOnMouseClick(OnMouseClick);
    m_mouseReceiver.RegisterOnMouseOver(OnMouseOver);
    m_textArea = GetComponentInChildren<TextArea>();
    _Awake();
  }

  /// <summary>
  ///  Called by Awake; overriden by derived classes.
  /// </summary>
  protected virtual void _Awake()
  {
  }

  /// <summary>
  ///  Sets flash to full strength; it fades out in Update.
  /// </summary>
  public void Flash()
  {
    m_flashStrength = 1.0f;
  }

  /// <summary>
  ///  Overriden by derived classes. Returns a header column string associated with the type of the derived 
  ///  listing class.
  /// </summary>
  public virtual string GenerateHeader()
  {
    return string.Empty;
  }

  /// <summary>
  ///  Convenience function for external classes.
  /// </summary>
  public bool IsEnabled()
  {
    return m_enabled;
  }

  /// <summary>
  ///  Changes the background highlight status of the listing.
  /// </summary>
  public void MouseOverHighlight( bool highlightState )
  {
    // Skipping a repeat state avoids rewriting the background every frame the mouse stays over the
    // row.
    if ( m_mouseOverHighlightState == highlightState ) return;

    m_mouseOverHighlightState = highlightState;
    if  (m_mouseOverHighlightState )
      m_textArea.SetBackgroundColor( new Color32( 0, 0, 255, 128 ) );
    else
      m_textArea.SetBackgroundColor( new Color32( 0, 0, 0, 0 ) );
  }

  /// <summary>
  ///  Invoked when the MouseReceiver has a click event. 
  ///  Passes left clicks to the SelectRequest if the Listing was configured to be part of one,
  ///  then lets the event propogate to the derived class's handler.
  /// </summary>
  public void OnMouseClick( MouseReceiver receiver, Event clickEvent )
  {
    // Only allow mouse events if the select request has focus.
    if ( m_selectRequest != null && !InputManager.TopInputRequester().Equals( m_selectRequest ) ) return;

    // If this is part of a select request, pass the left click along.
    if ( clickEvent.button == 0 && m_selectRequest != null ) m_selectRequest.ProcessMouseClick( this );

    // Process regular mouse click events.
    _OnMouseClick( receiver, clickEvent );
  }

  /// <summary>
  ///  Left blank for derived classes to define, will be called for mouse clicks.
  /// </summary>
  protected virtual void _OnMouseClick( MouseReceiver receiver, Event clickEvent )
  {
  }

  /// <summary>
  ///  Invoked when the MouseReceiver recognizes a mouse over event. 
  ///  Passes the event to the SelectRequest if the Listing was configured to be part of one,
  ///  then lets the event propogate to the derived class's handler.
  /// </summary>
  public void OnMouseOver( MouseReceiver receiver )
  {
    // Only allow mouse events if the select request has focus.
    if ( m_selectRequest != null && !InputManager.TopInputRequester().Equals( m_selectRequest ) ) return;

    // If this is part of a select request, pass the mouse over along.
    if ( m_selectRequest != null ) m_selectRequest.ProcessMouseOver( this );

    // Process regular mouse over events.
    _OnMouseOver( receiver );
  }

  /// <summary>
  ///  Left blank for derived classes to define.
  /// </summary>
  protected virtual void _OnMouseOver( MouseReceiver receiver )
  {
  }

  /// <summary>
  ///  Notifies the listing of its select request so that the listing can pass along any mouse click events.
  /// </summary>
  public virtual void RegisterWithSelectRequest( SelectRequest request )
  {
    m_selectRequest = request;
  }

  /// <summary>
  ///  Changes the size and position of the mouse receiver based on the current GenerateHeader string.
  /// </summary>
  public void ResizeMouseReceiver()
  {
    // Mouse width follows the header length, so header and row text must keep the same column
    // widths.
    int width = GenerateHeader().Length;
    // One character cell wider than the header. With 10 header characters and spacing s, the
    // length is 11s.
    float length = (1 + width) * TextArea.k_characterSpacing.x;
    // Centres the box, shifted back half a cell. With 10 characters this gives 5s, which is 5.5s
    // minus 0.5s.
    float xPosition = (length / 2) - (TextArea.k_characterSpacing.x / 2);
    m_mouseReceiver.SetLengthAndXPosition( length, xPosition );
    // This adds to the current position, so every call raises the receiver by another 0.25.
    m_mouseReceiver.transform.localPosition += new Vector3( 0.0f, 0.25f, 0.0f );
  }

  /// <summary>
  ///  Changes the receiver height.
  /// </summary>
  public virtual void SetMouseReceiverHeight( float newHeight )
  {
    m_mouseReceiver.SetHeight( newHeight );
  }

  /// <summary>
  ///  Colors the background purple when flash is nonzero.
  /// </summary>
  public void Update()
  {
    if ( m_flashStrength > 0.0f )
    {
      // Frame-rate independent. At 60 fps each frame takes off about 0.042.
      m_flashStrength -= Time.deltaTime * 2.5f;
      // Clamping to zero stops the fade. The last colour written is then opaque black, not clear,
      // so a hover highlight set earlier is lost.
      if ( m_flashStrength <= 0.0f ) m_flashStrength = 0.0f;
      // Red and blue scale together, giving purple that fades to black. This overrides any hover
      // background while it runs.
      m_textArea.SetBackgroundColor( new Color( m_flashStrength, 0.0f, m_flashStrength, 1.0f ) );
    }
  }

  /// <summary>
  ///  Shows the listing's TextArea, enables the MouseReceiver, and does anything else the listing needs when shown.
  /// </summary>
  public abstract void Show();

  /// <summary>
  ///  Overriden by derived classes.  Writes the listing's columns to its TextArea.
  /// </summary>
  public abstract void UpdateDisplay();
}
