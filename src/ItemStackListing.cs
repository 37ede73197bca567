/*
 * Draws one row of an item picker: an optional prefix, the item's icon, its capitalised name and
 * its quantity, in fixed columns. UpdateDisplay calls the enabled writers left to right, each
 * taking a start column and returning the next, and GenerateHeader builds the header from the same
 * flags. Assign must run first, because the writers and the mouse-over tooltip read the assigned
 * stack's item.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("UI/Item Stack Listing")]
public
class ItemStackListing : Listing
{
  [SerializeField]
  protected string m_prefixHeading = string.Empty;
  [SerializeField]
  protected bool m_showItemIcon = true;
  [SerializeField]
  protected bool m_showName = true;
  [SerializeField]
  protected bool m_showQuantity = true;
  [SerializeField]
  protected int m_prefixSize;

  protected ItemStack m_itemStack;
  protected Icon m_itemIcon;
  protected Tooltip m_tooltip;
  protected string m_prefix = string.Empty;

  protected override
  void
  _Awake()
  {
    m_itemIcon = GetComponentInChildren<Icon>();

    m_tooltip = FindObjectOfType(typeof(Tooltip)) as Tooltip;
  }

  public
  void
  Assign(ItemStack itemStack, string prefix = "")
  {
    m_itemStack = itemStack;

    // Cuts the prefix to the column width. With the default of zero, any prefix is cut to empty.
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

  protected
  int
  AddItemIcon(int startX)
  {
    m_textArea.SetTextColor(TextArea.k_defaultTextColor);

    m_textArea.MoveCursor(new IVector2(startX, 0));
    // Three blanks reserve the icon slot. The icon is centred between the second and third cells,
    // raised 0.25 units, and the writer returns four columns on.
    m_textArea.Write("   ");

    Vector3 position = m_textArea.GetPositionOf(new IVector2(startX + 1, 0));
    position.x += m_textArea.GetPositionOf(new IVector2(startX + 2, 0)).x;
    position.x /= 2;
    position.y += 0.25f;
    m_itemIcon.transform.position = position;

    // Copies the look of the item's game object onto the row's icon.
    m_itemIcon.CopyAppearance(m_itemStack.item.gameObject, false, false);

    m_itemIcon.Show();

    return startX + 4;
  }

  protected
  int
  AddName(int startX)
  {
    if (m_enabled)
    {
      m_textArea.SetTextColor(TextArea.k_defaultTextColor);
    }
    else
    {
      m_textArea.SetTextColor(TextArea.k_disabledTextColor);
    }

    string name = GrammarUtility.Capitalize(m_itemStack.item.messageName);

    // Fixes the name at 16 characters plus a space, giving a 17-column step.
    if (name.Length > 16)
    {
      name = name.Substring(0, 16);
    }
    else
    {
      name = name.PadRight(16);
    }

    m_textArea.MoveCursor(new IVector2(startX, 0));
    m_textArea.Write(name + ' ');

    return startX + 17;
  }

  protected
  int
  AddQuantity(int startX)
  {
    if (m_enabled)
    {
      m_textArea.SetTextColor(TextArea.k_defaultTextColor);
    }
    else
    {
      m_textArea.SetTextColor(TextArea.k_disabledTextColor);
    }

    string quantity = m_itemStack.quantity.ToString();

    // Right-aligns to 3 characters, so 7 writes "  7". Longer numbers keep only their first three
    // digits, so 1234 writes "123".
    if (quantity.Length > 3)
    {
      quantity = quantity.Substring(0, 3);
    }
    else
    {
      quantity = quantity.PadLeft(3);
    }

    m_textArea.MoveCursor(new IVector2(startX, 0));
    m_textArea.Write(quantity + ' ');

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

    // For example, width 2 and prefix "b)" write "b) " and return startX + 3.
    return startX + 1 + m_prefixSize;
  }

  public override
  void
  Clear()
  {
    m_itemStack = null;

    m_itemIcon.Clear();
    m_textArea.Clear();
  }

  /// <summary>
  /// Only changes the text colour the writers choose. Mouse input follows Show and Hide.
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

    if (m_showItemIcon)
    {
      header +=
      "    ";
    }

    if (m_showName)
    {
      header +=
      "Name         ";
    }

    if (m_showQuantity)
    {
      // Four blank header characters, matching the 3-digit quantity and its space.
      header +=
      "    ";
    }

    return header;
  }

  public override
  void
  Hide()
  {
    m_itemIcon.Hide();
    m_textArea.Hide();

    m_mouseReceiver.Disable();
  }

  protected override
  void
  _OnMouseOver(MouseReceiver receiver)
  {
    // Reads the assigned stack's item, so this needs an assigned row.
    m_tooltip.UpdateWithItem(m_itemStack.item, null);
  }

  public override
  void
  Show()
  {
    m_itemIcon.Show();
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

    if (m_showItemIcon)
    {
      x = AddItemIcon(x);
    }
    else
    {
      // Hidden explicitly, because Show displays the icon whatever the flags are.
      m_itemIcon.Hide();
    }

    if (m_showName)
    {
      x = AddName(x);
    }

    if (m_showQuantity)
    {
      x = AddQuantity(x);
    }
  }
}
