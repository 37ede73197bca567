/*
 * Draws one row of an ability menu as a strip of text columns: an optional key prefix, an ability
 * icon with an optional "NA" or cooldown overlay, and the capitalized name. Callers usually call
 * ReconfigureDisplay to choose which columns appear, Assign to bind an ability set, ability and
 * prefix, and Enable or Disable. UpdateDisplay then writes each visible column from left to right,
 * passing the next free column along as it goes. GenerateHeader builds a heading from the same
 * column settings. Mouse-over shows the shared tooltip unless alternate handlers were installed
 * with SetMouseDelegates.
 */
using UnityEngine;

[AddComponentMenu("UI/Ability Listing")]
public class AbilityListing : Listing {
  public delegate void AlternateMouseClickHandler(MouseReceiver receiver, Event clickEvent);
  public delegate void AlternateMouseOverHandler(MouseReceiver receiver);

  #region Unity Editor Properties
  /// <summary>
  /// Width in text columns of the prefix field; zero hides the prefix column and its heading.
  /// </summary>
  [SerializeField] protected int m_prefixSize = 0;
  [SerializeField] protected bool m_showAbilityIcon = true;
  [SerializeField] protected bool m_showName = true;
  [SerializeField] protected bool m_showCooldownTimer = false;
  [SerializeField] protected bool m_showDisabledStatus = false;
  [SerializeField] protected Icon m_abilityIcon = null;
  [SerializeField] protected TextArea m_cooldownTextArea = null;
  [SerializeField] protected string m_prefixHeading = string.Empty;
  #endregion

  /// <summary>
  /// When set, these handlers replace the default click and hover behaviour in _OnMouseClick and
  /// _OnMouseOver.
  /// </summary>
  protected AlternateMouseClickHandler m_alternateMouseClick = null;
  protected AlternateMouseOverHandler m_alternateMouseOver = null;
  protected Ability m_ability = null;
  protected AbilitySet m_abilitySet = null;
  protected string m_prefix = string.Empty;
  /// <summary>
  /// Set by Suggest and cleared by every Assign that changes the listing, so a suggestion only
  /// highlights the ability it was made for.
  /// </summary>
  protected bool m_suggested = false;
  protected Tooltip m_tooltip = null;

  public Ability ability { get { return m_ability; } }

  protected override void _Awake() {
    // Looks up the first Tooltip in the scene once; every hover on this listing reuses it.
    m_tooltip = FindObjectOfType(typeof(Tooltip)) as Tooltip;
  }

  public void Assign(AbilitySet abilitySet, Ability newAbility, string prefix = "") {
    // Skips the work when nothing changed, so repeated calls with the same values keep the
    // suggestion flag. Assign does not redraw; UpdateDisplay must run afterwards for the change to
    // show.
    if (m_abilitySet == abilitySet && m_ability == newAbility && m_prefix == prefix) {
      return;
    }
    m_ability = newAbility;
    m_abilitySet = abilitySet;
    m_suggested = false;
    // When the prefix is longer than the column, its first m_prefixSize characters are stored; a
    // shorter prefix is stored whole.
    if (prefix.Length > m_prefixSize) {
      m_prefix = prefix.Substring(0, m_prefixSize);
    } else {
      m_prefix = prefix;
    }
    ResizeMouseReceiver();
  }

  /// <summary>
  /// Reserves three blank cells at startX..startX+2 and places the icon sprite over them, centred
  /// between columns startX+1 and startX+2 and raised 0.25 units. With startX 4, the icon sits
  /// between columns 5 and 6 and the method returns 8: three cells plus one gap column.
  /// </summary>
  protected int AddAbilityIcon(int startX, bool greyedOut) {
    m_textArea.SetTextColor(TextArea.k_defaultTextColor);
    m_textArea.MoveCursor(new IVector2(startX, 0));
    m_textArea.Write("   ");
    Vector3 tilePosition = m_textArea.GetPositionOf(new IVector2(startX + 1, 0));
    tilePosition.x += (m_textArea.GetPositionOf(new IVector2(startX + 2, 0)).x);
    tilePosition.x /= 2f;
    tilePosition.y += 0.25f;
    m_abilityIcon.transform.position = tilePosition;
    if (m_cooldownTextArea != null) { 
      // The cooldown text sits 0.2 units left of the icon centre so that it overlays the icon.
      m_cooldownTextArea.transform.position = new Vector3(tilePosition.x - 0.2f, 
                                                          tilePosition.y, 
                                                          tilePosition.z);
    }
    if (m_ability != null) { 
      m_abilityIcon.CopyAppearance(m_ability.gameObject, greyedOut);
    } else {
      m_abilityIcon.CopyAppearance(CommonAbilitySet.Get(CommonAbilityId.BasicPass).gameObject);
    }
    m_abilityIcon.Show();
    return startX + 4;
  }

  /// <summary>
  /// Returns the remaining turns reported by the ability, or 0 when either the ability or the set
  /// is missing. UpdateDisplay greys the icon for any value above 0.
  /// </summary>
  protected int AddCooldownTimer() {
    if (m_ability != null && m_abilitySet != null) {
      return m_ability.WriteCooldownTimer(m_cooldownTextArea, m_abilitySet);
    }
    return 0;
  }

  /// <summary>
  /// Writes a red "NA" over the icon and returns true only when the whole chain from ability set to
  /// entity to enchantable exists and the enchantments forbid this ability. A missing link counts
  /// as allowed.
  /// </summary>
  protected bool AddDisabledIndicator() {
    if (m_ability != null && 
        m_abilitySet != null && 
        m_abilitySet.entity != null &&
        m_abilitySet.entity.enchantable != null &&
        m_abilitySet.entity.enchantable.IsAbilityAllowedByEnchantments(m_ability) == false) {
        m_cooldownTextArea.SetTextColor(new Color32(255, 0, 0, 255));
        m_cooldownTextArea.Write("NA");
        return true;
    }
    return false;
  }

  protected int AddName(int startX) {
    // Colour priority: a disabled listing or a missing ability uses the disabled colour. A
    // suggested ability flashes between the default colour and magenta when suggestions are turned
    // on in the options, and the four listed common abilities flash even when suggestions are off.
    // Anything else uses the default colour.
    if (m_enabled == true && m_ability != null) {
      if (m_suggested == true) {
        if (OptionManager.showSuggestions.setting == YesOrNoOption.Setting.Yes ||
            m_ability == CommonAbilitySet.Get(CommonAbilityId.UpgradeRelic) ||
            m_ability == CommonAbilitySet.Get(CommonAbilityId.DeleteDemon) ||
            m_ability == CommonAbilitySet.Get(CommonAbilityId.LevelUp) ||
            m_ability == CommonAbilitySet.Get(CommonAbilityId.DeleteBrand)) {
          m_textArea.SetTextColor(ColorUtility.AlternateColors(TextArea.k_defaultTextColor,
                                                               new Color32(255, 64, 255, 255), 
                                                               0.25f));
        } else {
          m_textArea.SetTextColor(TextArea.k_defaultTextColor);
        }
      } else {
        m_textArea.SetTextColor(TextArea.k_defaultTextColor);
      }
    } else {
        m_textArea.SetTextColor(TextArea.k_disabledTextColor);
    }

    string str = string.Empty;
    if (m_ability != null) {
      str = GrammarUtility.Capitalize(m_ability.name);
    } else {
      m_textArea.SetTextColor(TextArea.k_disabledTextColor);
      str = " - - - - - - -";
    }

    // The name field is exactly 16 characters. Longer names are cut and shorter ones padded, so an
    // 8-character name gets 8 trailing spaces. With the trailing space, the column takes 17 cells,
    // which is why the method returns startX + 17.
    if (str.Length > 16) {
      str = str.Substring(0, 16);
    } else {
      str = str.PadRight(16);
    }
    m_textArea.MoveCursor(new IVector2(startX, 0));
    m_textArea.Write(str + ' ');
    return startX + 17;
  }

  protected int AddPrefix(int startX) {
    if (m_enabled == true) {
      m_textArea.SetTextColor(TextArea.k_defaultTextColor);
    } else {
      m_textArea.SetTextColor(TextArea.k_disabledTextColor);
    }
    m_textArea.MoveCursor(new IVector2(startX, 0));
    // Pads the prefix to the field width plus a separating space. With a size of 3 and the prefix
    // "x)", it writes "x)  " and returns startX + 4.
    if (m_prefix.Length > m_prefixSize) {
      m_textArea.Write(m_prefix.Substring(0, m_prefixSize) + ' ');
    } else {
      m_textArea.Write(m_prefix.PadRight(m_prefixSize) + ' ');
    }
    return startX + 1 + m_prefixSize;
  }


  public override void Clear() {
    m_ability = null;
    m_abilityIcon.Clear();
    m_textArea.Clear();
  }

  public override void Disable() {
    m_enabled = false;
  }

  public override void Enable() {
    m_enabled = true;
  }

  /// <summary>
  /// Mirrors the widths that UpdateDisplay writes: the heading is padded like AddPrefix, and four
  /// blanks stand for the icon's four columns. The cooldown and "NA" overlays sit on the icon, so
  /// they get no heading of their own.
  /// </summary>
  public override string GenerateHeader() {
    string output = string.Empty;
    if (m_prefixSize > 0) {
      output += m_prefixHeading.PadRight(m_prefixSize) + ' ';
    }

    if (m_showAbilityIcon == true) {
      output += "    ";
    }

    if (m_showName == true) {
      output += "Name             ";
    }

    return output;
  }

  public override void Hide() {
    m_abilityIcon.Hide();
    m_cooldownTextArea.Hide();
    m_textArea.Hide();
    m_mouseReceiver.Disable();
  }

  /// <summary>
  /// Shifts the cooldown text 0.25 units along negative z relative to its current position, so each
  /// call adds another shift.
  /// </summary>
  public void Initialize() {
    if (m_cooldownTextArea != null) { 
      m_cooldownTextArea.transform.position = new Vector3(m_cooldownTextArea.transform.position.x,
                                                          m_cooldownTextArea.transform.position.y,
                                                          m_cooldownTextArea.transform.position.z - 0.25f);
    }
  }

  protected override void _OnMouseOver(MouseReceiver receiver) {
    if (m_alternateMouseOver == null) {
      // Without an alternate handler, hovering shows the ability in the shared tooltip, including
      // when the ability set is null.
      m_tooltip.UpdateWithAbility(m_abilitySet, m_ability);
    } else {
      m_alternateMouseOver(receiver);
    }
  }

  /// <summary>
  /// Clicks do nothing here unless an alternate handler is installed.
  /// </summary>
  protected override void _OnMouseClick(MouseReceiver receiver, Event clickEvent) {
    if (m_alternateMouseClick != null) {
      m_alternateMouseClick(receiver, clickEvent);
    }
  }

  public void ReconfigureDisplay(int prefixSize, string prefixHeading, bool showName, 
                                                bool showAbilityIcon, bool showCooldownTimer, 
                                                bool showDisabledStatus) {
    m_showName = showName;
    m_showAbilityIcon = showAbilityIcon;
    m_showCooldownTimer = showCooldownTimer;
    m_showDisabledStatus = showDisabledStatus;
    m_prefixSize = prefixSize;
    m_prefixHeading = prefixHeading;
    // Trims the stored prefix to the new width at once; shorter prefixes are kept and padded when
    // written.
    if (m_prefix.Length > m_prefixSize) {
      m_prefix = m_prefix.Substring(0, m_prefixSize);
    }
    ResizeMouseReceiver();
    UpdateDisplay();
  }

  public void SetParentRequest(SelectRequest parent) {
    // Only the first parent is kept. Later calls are logged and ignored, even when they pass a
    // different request.
    if (m_selectRequest == null) {
      m_selectRequest = parent;
    } else {
      Debug.Log("AbilityListing: Attempted to assign a select request parent unnecessarily!");
    }
  }

  public void SetMouseDelegates(AlternateMouseClickHandler clickHandler,
                                AlternateMouseOverHandler mouseOverHandler) {
    m_alternateMouseClick = clickHandler;
    m_alternateMouseOver = mouseOverHandler;
  }

  public override void Show() {
    m_abilityIcon.Show();
    m_cooldownTextArea.Show();
    m_textArea.Show();
    m_mouseReceiver.Enable();
  }

  public void Suggest(bool suggested) {
    m_suggested = suggested;
  }

  public override void UpdateDisplay() {
    // Tracks the next free column. With a prefix size of 3, an icon and a name, it goes 0 → 4 → 8
    // → 25.
    int xPosition = 0;

    if (m_prefixSize > 0) {
      xPosition = AddPrefix(xPosition);
    }

    if (m_showAbilityIcon == true) {
      bool greyedOut = false;
      // The disabled check runs first, and the cooldown timer is only written when the ability is
      // not already disabled, so the "NA" mark is not overwritten. Either result greys the icon.
      if (m_showDisabledStatus) {
        bool disabled = AddDisabledIndicator();
        if (disabled) {
          greyedOut = true;
        }
      }

      if (greyedOut == false && m_showCooldownTimer) {
        int remainingTurns = AddCooldownTimer();
        if (remainingTurns > 0) {
          greyedOut = true;
        }
      }

      xPosition = AddAbilityIcon(xPosition, greyedOut);
    } else {
      // Hides both overlays with the icon, since their positions come from the icon column.
      m_abilityIcon.Hide();
      m_cooldownTextArea.Hide();
    }

    if (m_showName == true) {
      xPosition = AddName(xPosition);
    }
  }
}
