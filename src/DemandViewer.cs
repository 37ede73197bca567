/*
 * Draws a two-party exchange screen made of two icons copied from the enemy and player entities
 * and one text area. The text area holds the enemy's name and message, a divider, the player's
 * name, an approval/patience status and an optional continue prompt. UpdateSpeakers must run
 * before UpdateMessages, which reads both entities' message names, clears the area and redraws
 * every part from stored fields. The approval and prompt updaters redraw only their own regions,
 * so they can be called between messages without a full redraw. Show and Hide toggle all three
 * widgets together.
 */
using UnityEngine;

[AddComponentMenu("UI/Demand Viewer")]
public class DemandViewer : MonoBehaviour
{
    [SerializeField] protected Icon         m_enemyCharacterIcon;
    [SerializeField] protected Icon         m_playerCharacterIcon;
    [SerializeField] protected TextArea     m_textArea;

    protected Entity                        m_enemy;
    protected Entity                        m_player;
    protected int                           m_currentApproval;
    protected int                           m_requiredApproval;
    protected int                           m_remainingPatience;
    protected bool                          m_showContinuePrompt;
    /// <summary>
    /// Guards Show and Hide so repeated calls do not re-toggle the widgets.
    /// </summary>
    protected bool                          m_isVisible          = false;

    public bool isVisible
    {
        get { return m_isVisible; }
    }

    public void Hide()
    {
        if ( m_isVisible == true )
        {
            m_enemyCharacterIcon.Hide();
            m_playerCharacterIcon.Hide();
            m_textArea.Hide();
            m_isVisible = false;
        }
    }

    public void Show()
    {
        if ( m_isVisible == false )
        {
            m_enemyCharacterIcon.Show();
            m_playerCharacterIcon.Show();
            m_textArea.Show();
            m_isVisible = true;
        }
    }

    public void UpdateApprovalAndPatience( int current, 
                                           int required, 
                                           int patience )
    {
        m_currentApproval = current;
        m_requiredApproval = required;
        m_remainingPatience = patience;

        // Approval shown never exceeds the requirement: current 12 with required 10 is stored and
        // drawn as 10/10.
        if ( m_currentApproval > m_requiredApproval )
            m_currentApproval = m_requiredApproval;

        // Clamped at -1 because the display adds one, so the shown patience never drops below 0.
        if ( m_remainingPatience < -1 )
            m_remainingPatience = -1;

        UpdateApprovalAndPatienceDisplay();
    }

    /// <summary>
    /// Redraws only when the status changes, so calling this every frame with the same value writes
    /// nothing.
    /// </summary>
    public void UpdateContinuePrompt( bool newStatus )
    {
        if ( m_showContinuePrompt != newStatus )
        {
            m_showContinuePrompt = newStatus;
            UpdateContinuePromptDisplay();
        }
    }

    /// <summary>
    /// The status shares the row used by the enemy's name, at y = size.y - 1: approval starts at
    /// column 17 and patience at column 37.
    /// </summary>
    protected void UpdateApprovalAndPatienceDisplay()
    {
        m_textArea.MoveCursor
        ( 
            new IVector2( 17, m_textArea.size.y - 1 ) 
        );
        m_textArea.SetTextColor( new Color32( 0, 255, 0, 255 ) );
        m_textArea.Write( "Approval: " +
                          m_currentApproval + 
                          "/" + 
                          m_requiredApproval ); 

        m_textArea.MoveCursor
        ( 
            new IVector2( 37, m_textArea.size.y - 1 ) 
        );

        // Yellow while stored patience is above 1 and red otherwise; for example, stored 1 is
        // shown as "Patience: 2" in red.
        if ( m_remainingPatience > 1 )
            m_textArea.SetTextColor( new Color32( 255, 224, 0, 255 ) );
        else
            m_textArea.SetTextColor( new Color32( 255, 0, 0, 255 ) );

        // Stored patience is offset by one for display, so the clamped minimum of -1 appears as 0.
        m_textArea.Write( "Patience: " + ( m_remainingPatience + 1 ) );    
    }

    /// <summary>
    /// The prompt and the run of spaces go to the same spot, row size.y - 13 at column 11, so the
    /// spaces overwrite the prompt to hide it.
    /// </summary>
    protected void UpdateContinuePromptDisplay()
    {
        if ( m_showContinuePrompt == true )
        {
            m_textArea.MoveCursor
            (
                new IVector2( 11, m_textArea.size.y - 13 )
            );
            m_textArea.SetTextColor( TextArea.k_highlightTextColor );
            m_textArea.Write( "- Click or press Enter or Escape to continue " +
                              "-" );
        }
        else
        {
            m_textArea.MoveCursor
            (
                new IVector2( 11, m_textArea.size.y - 13 )
            );
            m_textArea.Write( "                      " +
                              "                        " );
        }
    }

    /// <summary>
    /// Both entities must be non-null because their game objects are read here; they are also kept
    /// for the names that UpdateMessages writes.
    /// </summary>
    public void UpdateSpeakers( Entity enemy, Entity player )
    {
        m_enemy = enemy;
        m_enemyCharacterIcon.CopyAppearance( enemy.gameObject, false, false );
        m_player = player;
        m_playerCharacterIcon.CopyAppearance( player.gameObject, 
                                              false,
                                              false );
    }

    public void UpdateMessages( string enemyChat )
    {
        // Convenience overload that draws the enemy's message in the default text colour.
        UpdateMessages( enemyChat, TextArea.k_defaultTextColor );
    }

    public void UpdateMessages( string enemyChat, Color32 enemyChatColor )
    {
        // The full clear also wipes the status and prompt, which is why both are redrawn from
        // stored fields at the end.
        m_textArea.Clear();
        m_textArea.SetTextColor( TextArea.k_defaultTextColor );

        // Enemy name goes at column 1 of the status row, the divider at row size.y - 9 and the
        // player name at row size.y - 10, all in the default colour.
        m_textArea.MoveCursor( new IVector2( 1, m_textArea.size.y - 1 ) );
        m_textArea.Write( GrammarUtility.Capitalize( m_enemy.messageName ) );

        m_textArea.MoveCursor( new IVector2( 0, m_textArea.size.y - 9 ) );
        m_textArea.Write( "----------------------" +
                           "--------------------------------------" );

        m_textArea.MoveCursor( new IVector2( 1, m_textArea.size.y - 10 ) );
        m_textArea.Write( GrammarUtility.Capitalize( m_player.messageName ) );

        // The custom colour is set only after both names are written, so it affects just the
        // wrapped message starting at column 11 of row size.y - 3.
        m_textArea.SetTextColor( enemyChatColor );
        m_textArea.MoveCursor( new IVector2( 11, m_textArea.size.y - 3 ) );
        m_textArea.WriteAndWrap( enemyChat );

        UpdateApprovalAndPatienceDisplay();
        UpdateContinuePromptDisplay();
    }
}
