/*
 * Draws one row of a destination picker: an optional prefix, the destination's icon, its
 * capitalised name and its walking distance from the player, each in a fixed-width column.
 * UpdateDisplay calls the enabled column writers left to right. Each writer takes a start column
 * and returns the next one. GenerateHeader builds a matching header line from the same flags.
 * Assign must run before UpdateDisplay, because every writer reads the assigned entity. The
 * mouse-over handler sends that entity to a tooltip found in the scene.
 */
using UnityEngine;

[AddComponentMenu("UI/Destination Listing")]
public
class DestinationListing : Listing
{
  [SerializeField]
  protected string m_prefixHeading = string.Empty;
  [SerializeField]
  protected bool m_showIcon = true;
  [SerializeField]
  protected bool m_showNotes = true;
  [SerializeField]
  protected bool m_showDistance = true;
  [SerializeField]
  protected int m_prefixSize;

  protected Entity m_entity;
  protected Icon m_icon;
  protected Tooltip m_tooltip;
  protected string m_prefix = string.Empty;

  public
  void
  Assign(Entity entity, string prefix = "")
  {
    m_entity = entity;

    // Cuts the prefix to m_prefixSize. With the default of zero, any prefix is cut to empty.
    if (prefix.Length > m_prefixSize)
    {
      m_prefix = prefix.Substring(0, m_prefixSize);
    }
    else
    {
      m_prefix = prefix;
    }

    ResizeMouseReceiver();
  }

  protected override
  void
  _Awake()
  {
    m_icon = GetComponentInChildren<Icon>();

    // Looks up a Tooltip anywhere in the scene, for use when the mouse is over the row.
    m_tooltip = FindObjectOfType(typeof(Tooltip)) as Tooltip;
  }

  protected
  int
  AddNotes(int startX)
  {
    // The entity may cast to Portal, Interactable or neither. The Interactable name is read
    // second, so it wins when both casts succeed; with neither, the name column is blank.
    Portal portal = m_entity as Portal;
    Interactable interactable = m_entity as Interactable;

    if (m_enabled)
    {
      // Red marks a known danger, but only on enabled rows. Disabled rows are always drawn in the
      // disabled colour.
      if (interactable != null && interactable.knownDanger)
      {
        m_textArea.SetTextColor(new Color32(255, 0, 0, 255));
      }
      else
      {
        m_textArea.SetTextColor(TextArea.k_defaultTextColor);
      }
    }
    else
    {
      m_textArea.SetTextColor(TextArea.k_disabledTextColor);
    }

    string text = string.Empty;

    if (portal != null)
    {
      text = GrammarUtility.Capitalize(portal.destinationDisplayName);
    }
    if (interactable != null)
    {
      text = GrammarUtility.Capitalize(interactable.messageName);
    }

    // Fixes the name at 16 characters plus a space, so the row advances 17 columns. That matches
    // the 17-character "Notes" header.
    if (text.Length > 16)
    {
      text = text.Substring(0, 16);
    }
    else
    {
      text = text.PadRight(16);
    }

    m_textArea.MoveCursor(new IVector2(startX, 0));
    m_textArea.Write(text + ' ');

    return startX + 17;
  }

  protected
  int
  AddDistance(int startX)
  {
    if (m_enabled)
    {
      m_textArea.SetTextColor(TextArea.k_defaultTextColor);
    }
    else
    {
      m_textArea.SetTextColor(TextArea.k_disabledTextColor);
    }

    // Recomputed on every UpdateDisplay from the player's current position.
    int distance = GridUtility.GetWalkDistanceTo(Demon.player.position,
                                                 m_entity.position);

    m_textArea.MoveCursor(new IVector2(startX, 0));
    m_textArea.Write(distance.ToString());

    // Advances 8 columns whatever the number of digits written.
    return startX + 8;
  }

  protected
  int
  AddIcon(int startX)
  {
    m_textArea.SetTextColor(TextArea.k_defaultTextColor);

    m_textArea.MoveCursor(new IVector2(startX, 0));
    // Three blank cells reserve the icon slot. The icon is centred between the second and third
    // cells and raised 0.25 units. For example, if cell x positions are 2.0 and 2.5, the icon sits
    // at x 2.25.
    m_textArea.Write("   ");

    Vector3 position = m_textArea.GetPositionOf(new IVector2(startX + 1, 0));
    position.x += m_textArea.GetPositionOf(new IVector2(startX + 2, 0)).x;
    position.x /= 2;
    position.y += 0.25f;
    m_icon.transform.position = position;

    m_icon.CopyAppearance(m_entity.gameObject, false, false);

    m_icon.Show();

    // Adds one more column than the three blanks, matching the 4-space header entry.
    return startX + 4;
  }

  protected
  int
  AddPrefix(int startX)
  {
    if (m_enabled)
    {
      m_textArea.SetTextColor(TextArea.k_defaultTextColor);
    }
    else
    {
      m_textArea.SetTextColor(TextArea.k_disabledTextColor);
    }

    m_textArea.MoveCursor(new IVector2(startX, 0));

    if (m_prefix.Length > m_prefixSize)
    {
      m_textArea.Write(m_prefix.Substring(0, m_prefixSize) + ' ');
    }
    else
    {
      m_textArea.Write(m_prefix.PadRight(m_prefixSize) + ' ');
    }

    // For example, m_prefixSize 2 and prefix "a)" write "a) " and return startX + 3.
    return startX + 1 + m_prefixSize;
  }

  public override
  void
  Clear()
  {
    m_entity = null;

    m_icon.Clear();
    m_textArea.Clear();
  }

  /// <summary>
  /// Disable and Enable only change which text colour the writers choose. The mouse receiver is
  /// switched by Show and Hide alone.
  /// </summary>
  public override
  void
  Disable()
  {
    m_enabled = false;
  }

  public override
  void
  Enable()
  {
    m_enabled = true;
  }

  public override
  string
  GenerateHeader()
  {
    string header = string.Empty;

    if (m_prefixSize > 0)
    {
      header += m_prefixHeading.PadRight(m_prefixSize) + ' ';
    }

    if (m_showIcon)
    {
      header += "    ";
    }

    if (m_showNotes)
    {
      header += "Notes            ";
    }

    if (m_showDistance)
    {
      header += "Distance ";
    }

    return header;
  }

  public override
  void
  Hide()
  {
    m_icon.Hide();
    m_textArea.Hide();

    m_mouseReceiver.Disable();
  }

  protected override
  void
  _OnMouseOver(MouseReceiver receiver)
  {
    // The two checks are independent. An entity that is neither type leaves the tooltip unchanged.
    if (m_entity is Portal)
    {
      m_tooltip.UpdateWithPortal(m_entity as Portal);
    }
    if (m_entity is Interactable)
    {
      m_tooltip.UpdateWithInteractable(m_entity as Interactable);
    }
  }

  public override
  void
  Show()
  {
    m_icon.Show();
    m_textArea.Show();

    m_mouseReceiver.Enable();
  }

  public override
  void
  UpdateDisplay()
  {
    int x = 0;

    if (m_prefixSize > 0)
    {
      x = AddPrefix(x);
    }

    if (m_showIcon)
    {
      x = AddIcon(x);
    }
    else
    {
      // The icon has to be hidden explicitly here, because Show displays it whatever the column
      // flags are.
      m_icon.Hide();
    }

    if (m_showNotes)
    {
      x = AddNotes(x);
    }

    if (m_showDistance)
    {
      x = AddDistance(x);
    }
  }
}
