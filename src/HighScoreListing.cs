/*
 * Draws one row of a high score table: rank, name, score, cycle, location and version, each in a
 * fixed column. A highlighted row gets an asterisk before its rank and green text. Assign stores
 * the score. UpdateDisplay calls the enabled column writers in order, each returning the next
 * start column, with widths matching GenerateHeader. The highlight is set from outside and read by
 * GetTextColor for every column except version.
 */
using UnityEngine;

[AddComponentMenu("UI/High Score Listing")]
public
class HighScoreListing : Listing
{
  [SerializeField]
  protected bool m_showRank;
  [SerializeField]
  protected bool m_showName;
  [SerializeField]
  protected bool m_showScore;
  [SerializeField]
  protected bool m_showCycle;
  [SerializeField]
  protected bool m_showLocation;
  [SerializeField]
  protected bool m_showVersion;

  /// <summary>
  /// Neither Clear nor Assign resets this, so a pooled listing keeps its highlight until it is set
  /// to false.
  /// </summary>
  protected bool m_highlighted;
  protected HighScore m_highScore;

  public
  bool
  highlighted
  {
    get
    {
      return m_highlighted;
    }
    set
    {
      m_highlighted = value;
    }
  }

  public
  void
  Assign(HighScore highScore)
  {
    // A different score clears the old text first. The same score, or an empty row, keeps it.
    if (m_highScore != null && !ReferenceEquals(m_highScore, highScore))
    {
      Clear();
    }

    m_highScore = highScore;

    ResizeMouseReceiver();
  }

  protected
  int
  AddRank(int startX)
  {
    m_textArea.MoveCursor(new IVector2(startX, 0));
    m_textArea.SetTextColor(GetTextColor());

    // The asterisk shares the 8-column rank field, so rank 3 highlighted writes "*3". Ranks above
    // 99999 show as ">99999".
    if (m_highlighted)
    {
      m_textArea.Write("*");
    }

    if (m_highScore.rank > 99999)
    {
      m_textArea.Write(">99999");
    }
    else
    {
      m_textArea.Write(m_highScore.rank.ToString());
    }

    return startX + 8;
  }

  protected
  int
  AddName(int startX)
  {
    m_textArea.MoveCursor(new IVector2(startX, 0));
    m_textArea.SetTextColor(GetTextColor());

    string text = m_highScore.name;

    if (text.Length > 12)
    {
      text = text.Substring(0, 12);
    }
    else
    {
      text = text.PadRight(12);
    }

    m_textArea.Write(text);

    // 12 characters plus a gap, matching the 13-character "Name" label.
    return startX + 13;
  }

  protected
  int
  AddScore(int startX)
  {
    m_textArea.MoveCursor(new IVector2(startX, 0));
    m_textArea.SetTextColor(GetTextColor());
    // Shown as a tenth of the stored value. For example, a stored 12340 displays as 1234.
    m_textArea.Write((m_highScore.score / 10).ToString());

    return startX + 11;
  }

  protected
  int
  AddCycle(int startX)
  {
    m_textArea.MoveCursor(new IVector2(startX, 0));
    m_textArea.SetTextColor(GetTextColor());
    m_textArea.Write(m_highScore.cycle.ToString());

    return startX + 6;
  }

  protected
  int
  AddLocation(int startX)
  {
    m_textArea.MoveCursor(new IVector2(startX, 0));
    m_textArea.SetTextColor(GetTextColor());

    string text = m_highScore.location;

    if (text.Length > 20)
    {
      text = text.Substring(0, 20);
    }
    else
    {
      text = text.PadRight(20);
    }

    m_textArea.Write(text);

    // 20 characters plus a gap, matching the 21-character "Location" label.
    return startX + 21;
  }

  protected
  int
  AddVersion(int startX)
  {
    m_textArea.MoveCursor(new IVector2(startX, 0));
    // Uses the default colour even on highlighted rows, unlike the other columns.
    m_textArea.SetTextColor(TextArea.k_defaultTextColor);

    string text = m_highScore.version;

    if (text.Length > 12)
    {
      text = text.Substring(0, 12);
    }
    else
    {
      text = text.PadRight(12);
    }

    m_textArea.Write(text);

    return startX + 13;
  }

  public override
  void
  Clear()
  {
    m_highScore = null;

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

    if (m_showRank)
    {
      header +=
      "Rank    ";
    }

    if (m_showName)
    {
      header +=
      "Name         ";
    }

    if (m_showScore)
    {
      header +=
      "Score      ";
    }

    if (m_showCycle)
    {
      header +=
      "Cycle ";
    }

    if (m_showLocation)
    {
      header +=
      "Location             ";
    }

    if (m_showVersion)
    {
      header +=
      "Version      ";
    }

    return header;
  }

  public
  Color32
  GetTextColor()
  {
    // Every column writer except the version column takes its colour from here.
    if (m_highlighted)
    {
      return new Color32(0, 255, 0, 255);
    }

    return TextArea.k_defaultTextColor;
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

    if (m_showRank)
    {
      x = AddRank(x);
    }

    if (m_showName)
    {
      x = AddName(x);
    }

    if (m_showScore)
    {
      x = AddScore(x);
    }

    if (m_showCycle)
    {
      x = AddCycle(x);
    }

    if (m_showLocation)
    {
      x = AddLocation(x);
    }

    if (m_showVersion)
    {
      x = AddVersion(x);
    }
  }
}
