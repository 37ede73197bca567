/*
 * Shows a level name in one text area. Each UpdateDisplay clears the area and writes the name at
 * the origin in the default colour; Show and Hide pass straight through.
 */
using UnityEngine;

// ----------------------------------------------------------------------------
// A widget for tracking the player character's local level.
// ----------------------------------------------------------------------------
[AddComponentMenu("UI/Level Display")]
public class LevelDisplay : MonoBehaviour
{
    [SerializeField] protected TextArea     m_display;

    public void Hide()
    {
        m_display.Hide();
    }

    public void Show()
    {
        m_display.Show();
    }

    public void UpdateDisplay( string levelName )
    {
        // Clearing first keeps a shorter name from leaving characters of the previous one.
        m_display.Clear();
        m_display.MoveCursor( new IVector2( 0, 0 ) );
        m_display.SetTextColor( TextArea.k_defaultTextColor );
        m_display.Write( levelName );
    }
}
