/*
 * Hotkey bars collect the HotkeyButton components under them in Awake and show, hide or refresh
 * those buttons as a group. The ability-set bar maps its first eight buttons onto ability slots 1
 * to 8, labelled with their digits. The static bar lets each button refresh from its own stored or
 * initial ability against the given set.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("UI/Ability Set Hotkey Bar")]
public class AbilitySetHotkeyBar : HotkeyBar
{    
    
    public void UpdateWithAbilitySet( AbilitySet abilitySet )
    {
        if ( abilitySet == null )
        {  
            // Index i - 1 pairs the first eight collected buttons with slots 1 to 8, so the bar
            // needs at least eight buttons. A null set clears every button to a dash label.
            for( int i = 1; i < 9; ++i )
            {
                m_hotkeyButtons[i-1].UpdateWithAbility( null, null, i.ToString() );
            }
        }
        else
        {
            for (int i = 1; i < 9; ++i)
            {
                m_hotkeyButtons[i - 1].UpdateWithAbility(abilitySet, i, i.ToString());
            }
        }

    }
}

// ----------------------------------------------------------------------------
// Represents the GUI view of an in-game hotkey bar area.
// ----------------------------------------------------------------------------
public abstract class HotkeyBar : MonoBehaviour
{
    protected List<HotkeyButton> m_hotkeyButtons;

    protected HotkeyBar() {}

    public void Awake()
    {
        // Must run before Hide, Show or any update, because the list is null until then. This
        // overload of GetComponentsInChildren skips inactive children.
        m_hotkeyButtons = new List<HotkeyButton>( GetComponentsInChildren<HotkeyButton>() );
    }

    public void Hide()
    {
        foreach ( HotkeyButton button in m_hotkeyButtons )
        {
            button.Hide();
        }
    }

    public void Show()
    {
        foreach ( HotkeyButton button in m_hotkeyButtons )
        {
            button.Show();
        }
    }
}

[AddComponentMenu("UI/Static Hotkey Bar")]
public class StaticHotkeyBar : HotkeyBar
{

    public void UpdateAbilities( AbilitySet abilitySet )
    {
        foreach ( HotkeyButton button in m_hotkeyButtons )
        {
            button.UpdateWithCurrentData( abilitySet );
        }
    }

}
