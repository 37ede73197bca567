/*
 * Draws one row of an element table for the player's whole party. The row shows the element name,
 * then how many party members use the element and how many are immune to it, resist it, take it
 * normally or are weak to it. Assign fills the report from the party. UpdateDisplay writes the
 * enabled columns left to right, each writer returning the next start column, and GenerateHeader
 * builds matching labels. A trailing asterisk on a count means the report's summoner flag for that
 * column is set.
 */
using UnityEngine;

[AddComponentMenu("UI/Element Report Listing")]
public
class ElementReportListing : Listing
{
  [SerializeField]
  protected bool m_showName;
  [SerializeField]
  protected bool m_showUsers;
  [SerializeField]
  protected bool m_showImmunes;
  [SerializeField]
  protected bool m_showResistants;
  [SerializeField]
  protected bool m_showNormals;
  [SerializeField]
  protected bool m_showWeaks;

  protected ResistanceType m_resistanceType;
  /// <summary>
  /// Given a new ElementReport in Clear. Assign fills whatever report instance is held here.
  /// </summary>
  protected ElementReport m_report;

  public
  void
  Assign(ResistanceType resistanceType)
  {
    m_resistanceType = resistanceType;

    // The counts reflect the party when Assign runs. Later party changes show only after another
    // Assign.
    m_report.ReportOnElement(resistanceType,
                             Demon.player.entireParty);

    ResizeMouseReceiver();
  }

  protected
  int
  AddName(int startX)
  {
    m_textArea.MoveCursor(new IVector2(startX, 0));
    // The colour is looked up by the enum's numeric value, so the colour table must follow
    // ResistanceType's order.
    m_textArea.SetTextColor(Resistances.k_resistanceTypeColors[(int)m_resistanceType]);
    m_textArea.Write(m_resistanceType.ToString());
    m_textArea.SetTextColor(TextArea.k_defaultTextColor);

    // 13 columns, matching the 13-character "Element" header entry.
    return startX + 13;
  }

  protected
  int
  AddUsers(int startX)
  {
    m_textArea.MoveCursor(new IVector2(startX, 0));

    // For example, 3 users with the summoner flag set write "3*". A zero count is drawn in the
    // disabled colour.
    string text = m_report.users.ToString();

    if (m_report.summonerUser)
    {
      text += "*";
    }

    if (m_report.users == 0)
    {
      m_textArea.SetTextColor(TextArea.k_disabledTextColor);
    }
    else
    {
      m_textArea.SetTextColor(TextArea.k_defaultTextColor);
    }

    m_textArea.Write(text);

    // Each count column advances 9, matching the 9-character header labels.
    return startX + 9;
  }

  protected
  int
  AddImmunes(int startX)
  {
    m_textArea.MoveCursor(new IVector2(startX, 0));

    string text = m_report.immunes.ToString();

    if (m_report.summonerImmune)
    {
      text += "*";
    }

    if (m_report.immunes == 0)
    {
      m_textArea.SetTextColor(TextArea.k_disabledTextColor);
    }
    else
    {
      m_textArea.SetTextColor(TextArea.k_defaultTextColor);
    }

    m_textArea.Write(text);

    return startX + 9;
  }

  protected
  int
  AddResistants(int startX)
  {
    m_textArea.MoveCursor(new IVector2(startX, 0));

    string text = m_report.resistants.ToString();

    if (m_report.summonerResistant)
    {
      text += "*";
    }

    if (m_report.resistants == 0)
    {
      m_textArea.SetTextColor(TextArea.k_disabledTextColor);
    }
    else
    {
      m_textArea.SetTextColor(TextArea.k_defaultTextColor);
    }

    m_textArea.Write(text);

    return startX + 9;
  }

  protected
  int
  AddNormals(int startX)
  {
    m_textArea.MoveCursor(new IVector2(startX, 0));

    string text = m_report.normals.ToString();

    if (m_report.summonerNormal)
    {
      text += "*";
    }

    if (m_report.normals == 0)
    {
      m_textArea.SetTextColor(TextArea.k_disabledTextColor);
    }
    else
    {
      m_textArea.SetTextColor(TextArea.k_defaultTextColor);
    }

    m_textArea.Write(text);

    return startX + 9;
  }

  protected
  int
  AddWeaks(int startX)
  {
    m_textArea.MoveCursor(new IVector2(startX, 0));

    string text = m_report.weaks.ToString();

    if (m_report.summonerWeak)
    {
      text += "*";
    }

    // Zero weak members is green. The count is red when the summoner flag is set or fewer than 4
    // party members are not weak. For example, a party of 6 with 3 weak leaves 3, so red; with 2
    // weak it leaves 4, the default colour.
    if (m_report.weaks == 0)
    {
      m_textArea.SetTextColor(new Color32(0, 255, 0, 255));
    }
    else if (m_report.summonerWeak ||
             Demon.player.entireParty.Count - m_report.weaks < 4)
    {
      m_textArea.SetTextColor(new Color32(255, 0, 0, 255));
    }
    else
    {
      m_textArea.SetTextColor(TextArea.k_defaultTextColor);
    }

    m_textArea.Write(text);

    return startX + 9;
  }

  public override
  void
  Clear()
  {
    m_resistanceType = ResistanceType.None;
    m_report = new ElementReport();

    m_textArea.Clear();
  }

  public override
  void
  Disable()
  {
    // Unlike the destination row, enabling and disabling here also switch mouse input.
    m_mouseReceiver.Disable();
    m_enabled = false;
  }

  public override
  void
  Enable()
  {
    m_mouseReceiver.Enable();
    m_enabled = true;
  }

  public override
  string
  GenerateHeader()
  {
    string header = string.Empty;

    if (m_showName)
    {
      header +=
      "Element      ";
    }

    if (m_showUsers)
    {
      header +=
      "Users    ";
    }

    if (m_showImmunes)
    {
      header +=
      "Immune   ";
    }

    if (m_showResistants)
    {
      header +=
      "Resist   ";
    }

    if (m_showNormals)
    {
      header +=
      "Normal   ";
    }

    if (m_showWeaks)
    {
      header +=
      "Weak     ";
    }

    return header;
  }

  public override
  void
  Hide()
  {
    m_textArea.Hide();
    m_mouseReceiver.Disable();
  }

  public override
  void
  Show()
  {
    m_textArea.Show();

    // Mouse input is restored only for enabled rows, so a disabled row stays unresponsive after
    // Hide and Show.
    if (m_enabled)
    {
      m_mouseReceiver.Enable();
    }
  }

  public override
  void
  UpdateDisplay()
  {
    int x = 0;

    if (m_showName)
    {
      x = AddName(x);
    }

    if (m_showUsers)
    {
      x = AddUsers(x);
    }

    if (m_showImmunes)
    {
      x = AddImmunes(x);
    }

    if (m_showResistants)
    {
      x = AddResistants(x);
    }

    if (m_showNormals)
    {
      x = AddNormals(x);
    }

    if (m_showWeaks)
    {
      x = AddWeaks(x);
    }
  }
}
