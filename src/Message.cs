/*
 * Holds a message's text, colour and a flag named for forcing a more prompt. The optional
 * parameters default to MessageColor.Normal and false, so callers can pass only the text. The
 * fields are public and can still be changed after construction.
 */
using UnityEngine;

// ----------------------------------------------------------------------------
// A simple data structure to contain several pieces of information about
// messages.
// ----------------------------------------------------------------------------
public class Message
{
    // --------------------------------------------
    // Data
    // --------------------------------------------
    public string       m_text;
    public MessageColor m_color;
    public bool         m_forceMorePrompt;

    // --------------------------------------------
    // Methods
    // --------------------------------------------
    public Message( string initText,
                    MessageColor initColor = MessageColor.Normal,
                    bool initForceMorePrompt = false )
    {
        m_text = initText;
        m_color = initColor;
        m_forceMorePrompt = initForceMorePrompt;
    }
}
