/*
 * Draws one row of a ghost statistics table: a name padded to 16 characters, then spawn and kill
 * counts in 8-column fields. Assign stores the statistics and resizes the mouse area.
 * UpdateDisplay writes the enabled columns in order, each writer returning the next start column,
 * with widths matching GenerateHeader.
 */
using UnityEngine;

[AddComponentMenu("UI/Ghost Stats Listing")]
public
class GhostStatsListing : Listing
{
  [SerializeField]
  protected bool m_showName;
  [SerializeField]
  protected bool m_showSpawnCount;
  [SerializeField]
  protected bool m_showKillCount;

  protected GhostStats m_ghostStats;

  public
  void
  Assign(GhostStats ghostStats)
  {
    // Assigning a different stats object clears the old text first. Assigning the same object, or
    // filling an empty row, keeps what is drawn.
    if (m_ghostStats != null && !ReferenceEquals(m_ghostStats, ghostStats))
    {
      Clear();
    }

    m_ghostStats = ghostStats;

    ResizeMouseReceiver();
  }

  protected
  int
  AddName(int startX)
  {
    m_textArea.MoveCursor(new IVector2(startX, 0));
    m_textArea.SetTextColor(TextArea.k_defaultTextColor);

    // Truncates or pads to 16 and advances 17, matching the 17-character "Name" header. For
    // example, a 20-character name shows only its first 16.
    string text = m_ghostStats.name;

    if (text.Length > 16)
    {
      text = text.Substring(0, 16);
    }
    else
    {
      text = text.PadRight(16);
    }

    m_textArea.Write(text);

    return startX + 17;
  }

  protected
  int
  AddSpawnCount(int startX)
  {
    m_textArea.MoveCursor(new IVector2(startX, 0));
    m_textArea.SetTextColor(TextArea.k_defaultTextColor);
    m_textArea.Write(m_ghostStats.spawnCount.ToString());

    // Advances 8 columns, matching the 8-character "Spawns" and "Kills" labels.
    return startX + 8;
  }

  protected
  int
  AddKillCount(int startX)
  {
    m_textArea.MoveCursor(new IVector2(startX, 0));
    m_textArea.SetTextColor(TextArea.k_defaultTextColor);
    m_textArea.Write(m_ghostStats.killCount.ToString());

    return startX + 8;
  }

  public override
  void
  Clear()
  {
    m_ghostStats = null;

    m_textArea.Clear();
  }

  public override
  void
  Disable()
  {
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
      "Name             ";
    }

    if (m_showSpawnCount)
    {
      header +=
      "Spawns  ";
    }

    if (m_showKillCount)
    {
      header +=
      "Kills   ";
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

    // Mouse input returns only if the row is enabled.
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

    if (m_showSpawnCount)
    {
      x = AddSpawnCount(x);
    }

    if (m_showKillCount)
    {
      x = AddKillCount(x);
    }
  }
}
