using UnityEngine;

/// <summary>
/// This class is used to create a prompt and solicit a response from
/// the user, who will type responses and see them before hitting the
/// enter key to actually submit a string back to the caller.
/// 
/// String results can be gathered either through regular delegate,
/// asynchronous operation, or polling the class to see when the request 
/// status has changed from Active to Complete.
/// </summary>
[AddComponentMenu("UI/String Request")]
public class StringRequest : MonoBehaviour, IMainInputReceiver
{
    
    /// <summary>
    /// Delegate whose invocation sends the user string back.
    /// The string will be set to StringRequest.k_cancelString
    /// if the player has cancelled the request.
    /// </summary>
    public delegate void StringResult(string result);


    /// <summary>
    /// A string that will be returned to the calling class if the 
    /// user hits escape, indicating that they want to cancel the current
    /// string request.
    /// </summary>
    public const string k_cancelString = "^esc";


    /// <summary>
    /// The cursor display (blink) rate.
    /// </summary>
    public const float k_cursorBlinkRate = 0.25f;


    /// <summary>
    /// Should this StringRequest deal only with capitalized strings?
    /// </summary>
    protected bool m_capitalize = false;
  
    /// <summary>
    /// The delegate that gets called when the string has been solicited
    /// from the user.
    /// </summary>
    protected StringResult m_stringResultDelegate;

    /// <summary>
    /// The utility classs that handles visualizing the string request.
    /// </summary>
    protected StringRequestDisplay m_stringRequestDisplay;
    
    /// <summary>
    /// Is the current string the default string? 
    /// </summary>
    protected bool m_pristineDefault = false;
    
    /// <summary>
    /// What is the default string? 
    /// </summary>
    protected string m_defaultString = string.Empty;
   
    /// <summary>
    /// What is the minimum length of the string that will be accepted?
    /// </summary>
    protected int m_minimumLength = 1;
    
    /// <summary>
    /// What is the maximum length of the string that will be accepted?
    /// </summary>
    protected int m_maximumLength = 12;

    /// <summary>
    /// Should this StringRequest only accept standard lower-case letters
    /// or accept other symbols as well?
    /// </summary>
    protected bool m_forceLetters = true;    
    
    /// <summary>
    /// The current, working version of the string we are trying to obtain
    /// from the user.
    /// </summary>
    protected string m_currentString = string.Empty;
    
    /// <summary>
    /// Timer that goes off to see when we are supposed to blink the cursor.
    /// </summary>
    protected float m_cursorTimer = k_cursorBlinkRate;
    
    /// <summary>
    /// Whether the cursor is visible or not.
    /// </summary>
    protected bool m_cursorVisible = true;

    
    /// <summary>
    /// Sets a callback and kicks off the string request from the user.
    /// </summary>
    /// <param name="stringResultDelegate">The delegate that will be called to indicate
    /// that the string has been obtained.</param>
    /// <param name="requestText">The text prompt that will accompany the
    /// string request.</param>
    /// <param name="minimumLength">The minimum length of the string that the
    /// user can enter.</param>
    /// <param name="maximumLength">The maximum length of the string that the
    /// user can enter.</param>
    /// <param name="forceLetters">Whether the request will only accept
    /// letters, or allow any regular character (e.g., symbols) as well,
    /// while only defaulting to a-z lower case letter characters.</param>
    /// <param name="capitalize">Whether the request will only accept
    /// captials.</param>
    /// <param name="defaultValue">The string to display by default when 
    /// the request is initially made.</param>
    public void Initialize(StringResult stringResultDelegate, string requestText, int minimumLength, int maximumLength, bool forceLetters, bool capitalize, string defaultValue)
    {
        // Registering and flushing first means keys pressed before the prompt opened are not typed
        // into it.
        InputManager.RegisterInputReceiver(this);
        InputManager.Flush();
        
        // This actually needs to be spawned.  Right now the object acts
        // as its own anchor and it's hardcoded where it's going to be
        // in the scene.
        m_stringRequestDisplay = (Object.FindObjectOfType(typeof(StringRequestDisplay)) as StringRequestDisplay);

        m_forceLetters = forceLetters;
        m_capitalize = capitalize;
        m_defaultString = defaultValue;
        m_currentString = defaultValue;
        m_minimumLength = minimumLength;
        m_maximumLength = maximumLength;
        m_stringResultDelegate = stringResultDelegate;
        
        m_stringRequestDisplay.SetRequestText(requestText);
        m_stringRequestDisplay.SetInputText(m_currentString, new Color32(0,255,255,255), true);
        m_stringRequestDisplay.Show();
        
        // Pristine means the first typed character replaces the default string rather than
        // appending to it.
        m_pristineDefault = true;
        
        m_stringRequestDisplay.SetInstructionsText(string.Empty,TextArea.k_defaultTextColor);
    }


    /// <summary>
    /// Gets player input. 
    /// </summary>
    public void Update()
    {
        Event nextEvent = InputManager.GetNextInputEvent(this);

        // If we make some change to the string, this will be
        // set to true so that we can update the string display.
        // There is some optimization to be done with the string
        // display, I'm sure.
        bool informDisplayOfChange = false;
       
        while(nextEvent != null)
        {
            if(nextEvent.isKey)
            {
                // Handle Backspacing - whacks the last character
                // off of the current string, as long as it isn't already
                // null.
                if(nextEvent.keyCode == KeyCode.Backspace || nextEvent.keyCode == KeyCode.Delete)
                {
                    // Do we need to overwrite the default string?
                    if(m_currentString == m_defaultString && m_pristineDefault)
                    {
                        m_currentString = string.Empty;
                        informDisplayOfChange = true;
                        m_pristineDefault = false;
                    }
                    // Should we just shorten the string?
                    else if(m_currentString.Length >= 1)
                    {
                        m_currentString = m_currentString.Substring(0, m_currentString.Length - 1);
                        informDisplayOfChange = true;
                        m_pristineDefault = false;
                    }
                }
                
                // Handle Submitting by hitting Enter, as long as we are within 
                // our parameter requirements.
                else if(nextEvent.keyCode == KeyCode.Return)
                {
                    // On success the delegate runs before this object is destroyed, so the
                    // callback can still read its state.
                    if(m_currentString.Length >= m_minimumLength && m_currentString.Length <= m_maximumLength)
                    {
                        InputManager.UnregisterInputReceiver(this);
                        m_stringResultDelegate((m_currentString));
                        
                        GameObject.DestroyImmediate(this.gameObject);
                        Resources.UnloadUnusedAssets();
                    }
                    else if(m_currentString.Length < m_minimumLength)
                    {
                        m_stringRequestDisplay.SetInstructionsText("Too short!",new Color32(255,0,0,255));
                    }
                    else if(m_currentString.Length > m_maximumLength)
                    {
                        m_stringRequestDisplay.SetInstructionsText("Too long!",new Color32(255,0,0,255));
                    }
                }
                
                // Handle cancellation by hitting Escape - send the 
                // cancel string back to the delegate so it knows what happened.
                else if(nextEvent.keyCode == KeyCode.Escape)
                {
                    // The first Escape clears typed text. Escape on an empty or default string
                    // cancels with k_cancelString.
                    if(m_currentString != string.Empty && m_currentString != m_defaultString)
                    {
                        m_currentString = string.Empty;
                        informDisplayOfChange = true;
                        m_pristineDefault = false;
                    }
                    else
                    {
                        InputManager.UnregisterInputReceiver(this);
                        m_stringResultDelegate((k_cancelString));
                        
                        Object.Destroy(this.gameObject);
                        Resources.UnloadUnusedAssets();
                    }
                }

                // Special character to separate the handling of alphabetical
                // characters
                else if((nextEvent.keyCode >= KeyCode.A && nextEvent.keyCode <= KeyCode.Z)
                        || nextEvent.keyCode == KeyCode.Space)
                {
                    // Handle first past the post string replacement.
                    if(m_pristineDefault == true)
                    {
                        m_currentString = string.Empty;
                        informDisplayOfChange = true;
                        m_pristineDefault = false;
                    }
                    
                    if(m_currentString.Length < m_maximumLength)
                    {
                        // Adding a character - first compute the proper character
                        // choice based on control and capitalization inputs.
                        char transcribableKey = ' ';
                        if(nextEvent.keyCode >= KeyCode.A && nextEvent.keyCode <= KeyCode.Z)
                        {
                            // Shift and Caps Lock cancel each other out. The letter is computed
                            // from its distance to KeyCode.Z.
                            if(nextEvent.shift ^ nextEvent.capsLock)
                                transcribableKey = (char)('Z' - (KeyCode.Z - nextEvent.keyCode));
                            else
                                transcribableKey = (char)('z' - (KeyCode.Z - nextEvent.keyCode));
                        }
                        m_currentString += transcribableKey;
                       
                        informDisplayOfChange = true;
                        m_pristineDefault = false;              
                    }
                }
                else if(m_forceLetters == false)
                {
                    // Handle first past the post string replacement.
                    if(m_pristineDefault == true)
                    {
                        m_currentString = string.Empty;
                        informDisplayOfChange = true;
                        m_pristineDefault = false;
                    }
                    
                    if(m_currentString.Length < m_maximumLength)
                    {
                        // Adding a character - first compute the proper character
                        // choice based on control and capitalization inputs.
                        char transcribableKey = (char)(int)(nextEvent.keyCode);
                        if(nextEvent.keyCode >= KeyCode.A && nextEvent.keyCode <= KeyCode.Z)
                        {
                            if(nextEvent.shift ^ nextEvent.capsLock)
                                transcribableKey = (char)('Z' - (KeyCode.Z - nextEvent.keyCode));
                            else
                                transcribableKey = (char)('z' - (KeyCode.Z - nextEvent.keyCode));
                        }
                        
                        if(nextEvent.keyCode == KeyCode.Minus && nextEvent.shift)
                        {
                            transcribableKey = '_';
                        }
                        
                        if(nextEvent.keyCode == KeyCode.Semicolon && nextEvent.shift)
                        {
                            transcribableKey = ':';
                        }
                        
 
                       
                        m_currentString += transcribableKey;
                       
                        informDisplayOfChange = true;
                        m_pristineDefault = false;              
                    }
                }
            }
            
            nextEvent = InputManager.GetNextInputEvent(this);
        }

        // Handle cursor blinking.      
        m_cursorTimer -= Time.deltaTime;
        // Adding the period instead of resetting to it keeps the blink regular when frames are
        // uneven.
        if(m_cursorTimer <= 0.0f)
        {
            m_cursorVisible = !m_cursorVisible;
            informDisplayOfChange = true;
            m_cursorTimer += k_cursorBlinkRate;
        }
            
        if(informDisplayOfChange)
        {
            Color32 color = TextArea.k_defaultTextColor;
            if(m_pristineDefault)
                color = new Color32(0,255,255,255);             

            // At maximum length no cursor is drawn, since no more characters can be added.
            if(m_cursorVisible && m_currentString.Length < m_maximumLength)
                m_stringRequestDisplay.SetInputText(m_currentString, color, true);
            else
                m_stringRequestDisplay.SetInputText(m_currentString, color, false);
        }
    }
    
    /// <summary>
    /// Cleans up when the object is destroyed.
    /// </summary>
    public void OnDestroy()
    {
        if(m_stringRequestDisplay != null)
        {
            m_stringRequestDisplay.Hide();
        }
        
        // Unregistering again on destroy covers destruction by other means than Enter or Escape.
        InputManager.UnregisterInputReceiver(this);
    }
}
