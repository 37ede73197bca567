/*
 * Each frame, polls the Summoner handed to UpdateDisplay and redraws the text area only when its
 * currency differs from the amount last drawn. UpdateDisplay just stores the target, so nothing
 * appears until the next Update. Removing the target clears the area once.
 */
using UnityEngine;

// ----------------------------------------------------------------------------
// A widget for tracking the player character's currency level.
// ----------------------------------------------------------------------------
[AddComponentMenu("UI/Currency Display")]
public class CurrencyDisplay : MonoBehaviour
{
    [SerializeField] protected TextArea     m_display;
    protected Summoner                      m_targetSummoner;
    /// <summary>
    /// -1 marks "nothing drawn". Any amount other than -1 therefore triggers a draw on the first
    /// Update after a target is set.
    /// </summary>
    protected int                           m_lastAmount  = -1;

    public void Hide()
    {
        m_display.Hide();
    }

    public void Show()
    {
        m_display.Show();
    }

    public void UpdateDisplay( Summoner targetSummoner )
    {
        m_targetSummoner = targetSummoner;
    }

    public void Update()
    {
        // Resetting the sentinel means the clear runs once rather than every frame, and a later
        // target is redrawn even if its currency matches the old one.
        if ( m_targetSummoner == null && m_lastAmount != -1 )
        {
            m_lastAmount = -1;
            m_display.Clear();
        }

        if ( m_targetSummoner != null && m_lastAmount != m_targetSummoner.currency )
        {
            m_lastAmount = m_targetSummoner.currency;
            m_display.MoveCursor( new IVector2( 0, 0 ) );
            m_display.SetTextColor( TextArea.k_defaultTextColor );
            // Pads to eight characters, so 150 becomes "     150 C". Amounts longer than eight
            // digits are written unpadded.
            m_display.Write( m_lastAmount.ToString().PadLeft( 8 ) + " C" );
        }
    }
}
