/*
 * Each button displays one ability, forwards clicks to the player's controller and feeds the
 * tooltip on hover. Three statics shared by all buttons (hinted, in-use and hovered ability)
 * decide which button is highlighted, and changing any of them redraws every active HotkeyButton
 * through UpdateWithCurrentData. UpdateWithAbility is the single drawing path. It decides whether
 * the ability is usable from stamina, enchantment restrictions, cooldown and whether another
 * ability is in use, then picks one of five looks. It creates or destroys indicator prefabs so
 * that, after a draw with a non-null ability, at most one indicator child remains. Awake must run
 * before mouse events, since it registers the handlers and finds the tooltip.
 */
using UnityEngine;

// ----------------------------------------------------------------------------
// A simple script to represent data and UI view for a hotkey button in a hotkey
// bar.  Most of the work of displaying ability data is done by another script.
// Most of the work of detecting button pressed/released states and
// enabling/diabling click detection is done by a MouseReceiver script.
// ----------------------------------------------------------------------------
[AddComponentMenu("UI/Hotkey Button")]
public class HotkeyButton : MonoBehaviour
{
    /// <summary>
    /// These statics are shared by every button and compared by reference against each button's own
    /// m_ability when drawing.
    /// </summary>
    public static Ability m_heyUseMeAbility = null;
    public static Ability m_inUseAbility    = null;
    protected static Ability m_mouseOverAbility = null;

    /// <summary>
    /// Initial values are adopted by UpdateWithCurrentData only while the button has no ability
    /// yet.
    /// </summary>
    [SerializeField] protected Ability      m_initialAbility = null;
    [SerializeField] protected string       m_initialKeyText = string.Empty;
    [SerializeField] protected Icon         m_abilityIcon;
    [SerializeField] protected TextArea     m_cooldownTextArea;
    [SerializeField] protected TextArea     m_hotkeyTextArea;
    [SerializeField] protected MouseReceiver m_mouseReceiver;
    protected Ability                       m_ability          = null;
    protected AbilitySet                    m_abilitySet       = null;
    protected string                        m_keyText          = string.Empty;
    /// <summary>
    /// Indicator instances are parented to this button; UpdateWithAbility creates or destroys them
    /// as the look changes.
    /// </summary>
    protected GameObject                    m_heyUseMeIndicator = null;
    protected GameObject                    m_inUseIndicator    = null;
    protected GameObject                    m_mouseOverIndicator = null;
    protected Tooltip                       m_tooltip           = null;

    public void Awake()
    {
        m_mouseReceiver.RegisterOnMouseClick( OnMouseClick );
        m_mouseReceiver.RegisterOnMouseOver( OnMouseOver );
        m_mouseReceiver.RegisterOnMouseLeave( OnMouseLeave );

        // Looked up once; OnMouseOver relies on a Tooltip being present in the scene when this
        // runs.
        m_tooltip = FindObjectOfType( typeof( Tooltip ) ) as Tooltip;
    }

    public void Clear()
    {
        // The BasicPass ability's appearance serves as the placeholder icon. Indicators are left
        // untouched here.
        m_abilityIcon.CopyAppearance( CommonAbilitySet.Get( CommonAbilityId.BasicPass ).gameObject, false, false );
        m_cooldownTextArea.Clear();
        m_cooldownTextArea.Write( string.Empty );
        m_hotkeyTextArea.Clear();
        m_hotkeyTextArea.Write( '-' );
    }

    public void Hide()
    {
        m_abilityIcon.Hide();
        m_cooldownTextArea.Hide();
        m_hotkeyTextArea.Hide();
        m_mouseReceiver.Disable();
    }

    public void OnMouseOver(MouseReceiver receiver)
    {
        // The tooltip updates on every hover, but the shared highlight changes only when the hover
        // target is new and the player controller is in its initial state.
        if ( m_ability != null )
        {
            m_tooltip.UpdateWithAbility( m_abilitySet, m_ability, m_keyText );

            if ( m_mouseOverAbility != m_ability )
            { 
                if ( Demon.player.playerController.inInitialState )
                {
                    m_mouseOverAbility = m_ability;

                    // Every button redraws so that the previously hovered button drops its
                    // highlight and this one gains it.
                    foreach (HotkeyButton button in FindObjectsOfType(typeof(HotkeyButton)))
                    {
                        button.UpdateWithCurrentData();
                    }
                }
            }
        }
    }

    public void OnMouseLeave(MouseReceiver receiver)
    {
        if ( m_ability != null )
        {
            // Clears the hover only if it still points at this button's ability, so leaving a
            // button after another has taken the hover leaves that one intact.
            if ( m_mouseOverAbility == m_ability )
            {
                m_mouseOverAbility = null;

                foreach (HotkeyButton button in FindObjectsOfType(typeof(HotkeyButton)))
                {
                    button.UpdateWithCurrentData();
                }
            }
        }
    }

    public void OnMouseClick(MouseReceiver receiver, Event clickEvent)
    {
        if ( m_ability != null      && 
             Demon.player != null   && 
             Demon.player.playerController != null )
        {
            Demon.player.playerController.ProcessHotKeyClick( m_ability );
        }
    }

    public static void SetHeyUseMeAbility( Ability newAbility )
    {
        if ( newAbility == m_heyUseMeAbility )
            return;

        m_heyUseMeAbility = newAbility;

        // The hover look outranks the hint look in UpdateWithAbility, so the hover is dropped when
        // it matches the new hint to let the hint show.
        if ( m_heyUseMeAbility == m_mouseOverAbility )
            m_mouseOverAbility = null;

        foreach ( HotkeyButton button in FindObjectsOfType( typeof( HotkeyButton ) ) )
        {
            button.UpdateWithCurrentData();
        }
    }

    public static void SetInUseAbility( Ability newAbility )
    {
        if ( newAbility == m_inUseAbility )
            return;

        m_inUseAbility = newAbility;

        // Same reason as for the hint: a matching usable hover would otherwise take priority over
        // the in-use look.
        if ( m_inUseAbility == m_mouseOverAbility )
            m_mouseOverAbility = null;

        foreach ( HotkeyButton button in FindObjectsOfType( typeof( HotkeyButton ) ) )
        {
            button.UpdateWithCurrentData();
        }
    }

    public void Show()
    {
        m_abilityIcon.Show();
        m_cooldownTextArea.Show();
        m_hotkeyTextArea.Show();
        m_mouseReceiver.Enable();
    }

    public void UpdateWithCurrentData()
    {
        // With no ability yet, the first call stores the initial ability, key text and a null set.
        // The call after it then redraws from those stored values.
        if ( m_ability == null && m_initialAbility != null )
        {
            UpdateWithAbility( null, m_initialAbility, m_initialKeyText );
        }

        UpdateWithAbility( m_abilitySet, m_ability, m_keyText );
    }

    public void UpdateWithCurrentData( AbilitySet abilitySet )
    {
        if ( m_ability == null && m_initialAbility != null )
        {
            // Same as the parameterless overload, except the given set replaces the stored one in
            // both calls.
            UpdateWithAbility( abilitySet, m_initialAbility, m_initialKeyText );
            
        }
        
        UpdateWithAbility( abilitySet, m_ability, m_keyText );

    }

    public void UpdateWithAbility( AbilitySet abilitySet, 
                                   Ability ability,
                                   string keyText = "" )
    {
        m_ability = ability;
        m_abilitySet = abilitySet;
        m_keyText = keyText;

        // A null ability clears the widgets and returns before any indicator handling.
        if ( m_ability == null )
        {
            Clear();
            return;
        }

        // Abilities that are not ActiveAbility skip the stamina check and always get a dash hotkey
        // label.
        ActiveAbility activeAbility = m_ability as ActiveAbility;

        bool canUseThisAbility = true;
        // For example, stamina 3 against a cost of 5 marks the ability unusable, which gives the
        // grey look unless a higher-priority case applies.
        if ( abilitySet != null &&
             activeAbility != null && 
             abilitySet.stamina < activeAbility.GetStaminaCost( abilitySet.entity ) )
        {
            canUseThisAbility = false;
        }

        m_cooldownTextArea.Clear();

        bool abilityIsRestricted = false;
        // When a set is given, its entity must be non-null because its enchantable is read.
        if ( abilitySet != null && abilitySet.entity.enchantable != null && 
             abilitySet.entity.enchantable.IsAbilityAllowedByEnchantments(m_ability) == false )
        {
            abilityIsRestricted = true;
        }

        // A restriction takes precedence over cooldown: "NA" is shown in red and no timer is
        // written. Without a set, the cooldown area stays empty.
        if ( abilityIsRestricted == true )
        {
            canUseThisAbility = false;

            m_cooldownTextArea.SetTextColor( new Color32( 255, 0, 0, 255 ) );
            m_cooldownTextArea.Write( "NA" );
        }
        else if ( abilitySet != null && 
                  m_ability.WriteCooldownTimer( m_cooldownTextArea, m_abilitySet ) > 0 )
        {
            canUseThisAbility = false;
        }

        // While any other ability is in use, every other button counts as unusable and greys out.
        if ( m_inUseAbility != null && m_inUseAbility != m_ability )
        {
            canUseThisAbility = false;
        }

        m_hotkeyTextArea.Clear();

        // Looks in priority order: hovered and usable (green), hinted while nothing is in use
        // (pink), in use (yellow), usable (white), then unusable (grey). Only the unusable look
        // passes true as the second CopyAppearance argument.
        if ( m_mouseOverAbility != null && m_mouseOverAbility == m_ability && canUseThisAbility )
        {
            m_abilityIcon.CopyAppearance( m_ability.gameObject, false, false );
            m_hotkeyTextArea.SetTextColor( new Color32( 0, 255, 0, 255 ) );
        
            if ( m_mouseOverIndicator == null )
            {
                // The prefab is loaded and instantiated only when no instance exists, then placed
                // at the button's origin offset -0.1 on z.
                m_mouseOverIndicator = Instantiate( Resources.Load( "Prefabs/UI/Widgets/MouseOverAbilityIndicator" ) ) as GameObject;
                m_mouseOverIndicator.transform.parent = this.transform;
                m_mouseOverIndicator.transform.localPosition = new Vector3( 0.0f, 0.0f, -0.1f );
            }

            if ( m_heyUseMeIndicator != null )
            {
                // Unity's overloaded null check treats a destroyed object as null, so the matching
                // branch recreates this indicator later when needed.
                DestroyImmediate( m_heyUseMeIndicator );
            }

            if ( m_inUseIndicator != null )
            {
                DestroyImmediate( m_inUseIndicator );
            }
        }
        else if ( m_inUseAbility == null && m_heyUseMeAbility != null && 
                  m_heyUseMeAbility == m_ability )
        {
            m_abilityIcon.CopyAppearance( m_ability.gameObject, false, false );
            m_hotkeyTextArea.SetTextColor( new Color32( 255, 96, 255, 255 ) );
        
            if ( m_mouseOverIndicator != null )
            {
                DestroyImmediate( m_mouseOverIndicator );
            }

            if ( m_heyUseMeIndicator == null )
            {
                m_heyUseMeIndicator = Instantiate( Resources.Load( "Prefabs/UI/Widgets/HeyUseMeAbilityIndicator" ) ) as GameObject;
                m_heyUseMeIndicator.transform.parent = this.transform;
                m_heyUseMeIndicator.transform.localPosition = new Vector3( 0.0f, 0.0f, -0.1f );
            }

            if ( m_inUseIndicator != null )
            {
                DestroyImmediate( m_inUseIndicator );
            }
        }
        else if ( m_inUseAbility != null && m_inUseAbility == m_ability )
        {
            m_abilityIcon.CopyAppearance( m_ability.gameObject, false, false );
            m_hotkeyTextArea.SetTextColor( new Color32( 255, 255, 0, 255 ) );

            if ( m_mouseOverIndicator != null )
            {
                DestroyImmediate( m_mouseOverIndicator );
            }

            if ( m_heyUseMeIndicator != null )
            {
                DestroyImmediate( m_heyUseMeIndicator );
            }

            if ( m_inUseIndicator == null )
            {
                m_inUseIndicator = Instantiate( Resources.Load( "Prefabs/UI/Widgets/InUseAbilityIndicator" ) ) as GameObject;
                m_inUseIndicator.transform.parent = this.transform;
                m_inUseIndicator.transform.localPosition = new Vector3( 0.0f, 0.0f, -0.1f );
            }
        }
        else if ( canUseThisAbility == true )
        {
            m_abilityIcon.CopyAppearance( m_ability.gameObject, false, false );
            m_hotkeyTextArea.SetTextColor( new Color32( 255, 255, 255, 255 ) );

            if ( m_mouseOverIndicator != null )
            {
                DestroyImmediate( m_mouseOverIndicator );
            }

            if ( m_heyUseMeIndicator != null )
            {
                DestroyImmediate( m_heyUseMeIndicator );
            }

            if ( m_inUseIndicator != null )
            {
                DestroyImmediate( m_inUseIndicator );
            }
        }
        else
        {
            m_abilityIcon.CopyAppearance( m_ability.gameObject, true, false );
            m_hotkeyTextArea.SetTextColor( new Color32( 84, 84, 84, 255 ) );

            if ( m_mouseOverIndicator != null )
            {
                DestroyImmediate( m_mouseOverIndicator );
            }

            if ( m_heyUseMeIndicator != null )
            {
                DestroyImmediate( m_heyUseMeIndicator );
            }

            if ( m_inUseIndicator != null )
            {
                DestroyImmediate( m_inUseIndicator );
            }
        }

        // Active abilities without reaction triggers show the first character of the key text (for
        // example, "10" shows "1"). Everything else shows a dash.
        if ( activeAbility != null && activeAbility.reactionTriggers.Count == 0 )
        {
            if ( m_keyText.Length <= 1 )
            {
                m_hotkeyTextArea.Write( m_keyText );
            }
            else
            {
                m_hotkeyTextArea.Write( m_keyText.Substring( 0, 1 ) );
            }
        }
        else
        {
            m_hotkeyTextArea.Write( '-' );
        }
    }

    public void UpdateWithAbility( AbilitySet abilitySet, 
                                   int abilitySlot, 
                                   string keyText = "" )
    {
        // The set must be non-null here. A slot holding no ability yields null, which clears the
        // button.
        Ability ability = abilitySet.GetAbility( abilitySlot );

        UpdateWithAbility( abilitySet, ability, keyText );
    }

}
