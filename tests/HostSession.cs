using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Xunit;

/// <summary>
/// Runs the start command (the host) as a player would: types lines of keys on its standard input
/// and reads the screen it prints after each. Each session has its own data folder and a fixed seed.
/// </summary>
internal sealed class HostSession : IDisposable
{
  public const int k_seed = 7;

  private readonly Process m_process;
  private readonly StringBuilder m_errors = new StringBuilder();

  public string dataFolder { get; }

  /// <summary>The monsters that seeking and travelling fight on the way.</summary>
  public string hostile { get; set; } = "hw";

  /// <summary>The screen printed after the last line typed.</summary>
  public string screen { get; private set; }

  public HostSession(string dataFolder = null, string serverUrl = null, int seed = k_seed)
  {
    this.dataFolder = dataFolder ?? Path.Combine(Path.GetTempPath(), "game-host-" + Guid.NewGuid().ToString("N"));
    ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll"))
    {
      RedirectStandardInput = true,
      RedirectStandardOutput = true,
      RedirectStandardError = true,
    };
    start.Environment[UnityEngine.Application.k_dataPathVariable] = this.dataFolder;
    start.Environment[Program.k_seedVariable] = seed.ToString();
    start.Environment[UnityEngine.WWW.k_serverVariable] = serverUrl ?? "http://127.0.0.1:9";
    m_process = Process.Start(start);
    m_process.ErrorDataReceived += (sender, line) => { lock (m_errors) { m_errors.AppendLine(line.Data); } };
    m_process.BeginErrorReadLine();
    title = ReadScreen();
    screen = ReadScreen();
  }

  /// <summary>The screen printed first, while the title shows.</summary>
  public string title { get; }

  /// <summary>Types a line of keys and returns the screen that follows.</summary>
  public string Type(string keys)
  {
    m_process.StandardInput.WriteLine(keys);
    m_process.StandardInput.Flush();
    screen = ReadScreen();
    return screen;
  }

  /// <summary>Types a line that ends the program and waits for it to exit.</summary>
  public void TypeAndExit(string keys)
  {
    m_process.StandardInput.WriteLine(keys);
    m_process.StandardInput.Close();
    Assert.True(m_process.WaitForExit(60000), "the host did not exit");
    Assert.Equal(0, m_process.ExitCode);
  }

  /// <summary>Creates a character through the creation screens (relic, element, ally, sheet, name) and enters the first level.</summary>
  public string NewGame(string name = "shift+B O B")
  {
    Type("A");
    Type("A");
    Type("A");
    Type("Return");
    Type(name);
    return Type("Return");
  }

  private string ReadScreen()
  {
    StringBuilder printed = new StringBuilder();
    Stopwatch waited = Stopwatch.StartNew();
    string line;
    while ((line = m_process.StandardOutput.ReadLine()) != Program.k_screenEnd)
    {
      Assert.True(line != null, "the host ended: " + printed + Errors());
      Assert.True(waited.Elapsed < TimeSpan.FromMinutes(2), "no screen came");
      printed.AppendLine(line);
    }
    string errors = Errors();
    Assert.False(errors.Contains("Exception"), errors);
    return printed.ToString();
  }

  private string Errors()
  {
    lock (m_errors)
    {
      return m_errors.ToString();
    }
  }

  /// <summary>The map's lines on the screen: below the five lines of the message log, 26 rows of 26 cells.</summary>
  public string[] Map()
  {
    string[] lines = screen.Split('\n');
    string[] map = new string[26];
    for (int row = 0; row < map.Length; row++)
    {
      string line = 5 + row < lines.Length ? lines[5 + row] : string.Empty;
      map[row] = line.Substring(0, Math.Min(26, line.Length)).PadRight(26);
    }
    return map;
  }

  /// <summary>Where a character first stands on the map (column, row from the top), if it does.</summary>
  public (int column, int row)? Find(char shown)
  {
    string[] map = Map();
    for (int row = 0; row < map.Length; row++)
    {
      if (map[row].IndexOf(shown) >= 0)
      {
        return (map[row].IndexOf(shown), row);
      }
    }
    return null;
  }

  /// <summary>The cell of the map at an offset (dy up) from where a character stands.</summary>
  public char MapAt(char centre, int dx, int dy)
  {
    (int column, int row) = Find(centre) ?? throw new InvalidOperationException(centre + " is not on the map");
    string[] map = Map();
    return row - dy >= 0 && row - dy < map.Length && column + dx >= 0 && column + dx < 26 ? map[row - dy][column + dx] : ' ';
  }

  private static readonly Dictionary<(int, int), string> k_directions = new Dictionary<(int, int), string>
  {
    [(-1, 1)] = "Keypad7", [(0, 1)] = "UpArrow", [(1, 1)] = "Keypad9", [(-1, 0)] = "LeftArrow",
    [(1, 0)] = "RightArrow", [(-1, -1)] = "Keypad1", [(0, -1)] = "DownArrow", [(1, -1)] = "Keypad3",
  };

  /// <summary>The direction key toward an open floor cell beside the player.</summary>
  public string OpenSide()
  {
    foreach (KeyValuePair<(int, int), string> direction in k_directions)
    {
      if (MapAt('@', direction.Key.Item1, direction.Key.Item2) == '.')
      {
        return direction.Value;
      }
    }
    throw new InvalidOperationException("no open cell beside the player");
  }

  /// <summary>The direction key from one shown character toward another, going round a wall in the way; null when either is not shown.</summary>
  public string Toward(char from, char to)
  {
    if (Find(from) is not (int column, int row) || Find(to) is not (int toColumn, int toRow))
    {
      return null;
    }
    int dx = Math.Sign(toColumn - column);
    int dy = Math.Sign(row - toRow);
    foreach ((int x, int y) step in new[] { (dx, dy), (dx, 0), (0, dy) })
    {
      if (step != (0, 0) && MapAt(from, step.x, step.y) != '#')
      {
        return k_directions[step];
      }
    }
    return k_directions[(dx, dy)];
  }

  /// <summary>The direction keys that step a cursor from one cell of the map to another (columns, rows from the top).</summary>
  public static string Steps((int column, int row) from, (int column, int row) to)
  {
    List<string> steps = new List<string>();
    while (from != to)
    {
      (int dx, int dy) = (Math.Sign(to.column - from.column), Math.Sign(from.row - to.row));
      steps.Add(k_directions[(dx, dy)]);
      from = (from.column + dx, from.row - dy);
    }
    return string.Join(" ", steps);
  }

  /// <summary>Passes turns, answering -next- prompts, until the screen matches the pattern (or 30 turns went by).</summary>
  public string PassUntil(string pattern)
  {
    for (int turn = 0; turn < 30 && !System.Text.RegularExpressions.Regex.IsMatch(screen, pattern); turn++)
    {
      if (!Acknowledge())
      {
        Type("Period");
      }
    }
    return screen;
  }

  /// <summary>Answers a waiting -next- prompt, or a brand's pickup question with yes; true when there was one.</summary>
  public bool Acknowledge()
  {
    if (screen.Contains("-next-") || screen.Contains("-more-"))
    {
      Type("Return");
      return true;
    }
    if (LastMessage().StartsWith(" Pick up"))
    {
      Type("Y");
      return true;
    }
    return false;
  }

  /// <summary>Answers every waiting prompt that Acknowledge answers.</summary>
  public void AcknowledgeAll()
  {
    while (Acknowledge())
    {
    }
  }

  /// <summary>The message log's last line on the screen (of its five).</summary>
  public string LastMessage() => screen.Split('\n').Take(5).Last(line => line.Trim().Length > 0);

  /// <summary>Auto-explores, or waits while an enemy is near, until one of the characters is shown on the map.</summary>
  public void ExploreUntilSeen(string shown)
  {
    for (int step = 0; step < 300; step++)
    {
      if (Acknowledge())
      {
        continue;
      }
      foreach (char target in shown)
      {
        if (Find(target) != null)
        {
          return;
        }
      }
      Explore();
    }
    throw new InvalidOperationException("none of " + shown + " came in sight: " + screen);
  }

  /// <summary>One step of auto-exploring, or a turn passed when it is refused or done.</summary>
  private void Explore()
  {
    string explored = Type("O");
    if (explored.Contains("cannot auto-explore") || explored.Contains("fully explored"))
    {
      Type("Period");
    }
  }

  /// <summary>Steps toward (bump-attacking) the first of the monsters that is shown; false when none is.</summary>
  private bool Fight(string monsters)
  {
    foreach (char monster in monsters)
    {
      if (Toward('@', monster) is string key)
      {
        Type(key);
        return true;
      }
    }
    return false;
  }

  /// <summary>Walks into a shown monster (bump-attacking it), exploring while none is shown, until the screen says the text.</summary>
  public void Hunt(string monsters, string until)
  {
    for (int step = 0; step < 300 && !screen.Contains(until); step++)
    {
      if (!Acknowledge() && !Fight(monsters))
      {
        Explore();
      }
    }
    Assert.True(screen.Contains(until), until + " did not come: " + screen);
  }

  /// <summary>Fights the monsters in sight until none is shown.</summary>
  public void FightAllInSight(string monsters)
  {
    for (int step = 0; step < 300 && (Acknowledge() || Fight(monsters)); step++)
    {
    }
  }

  /// <summary>Fights the monsters that come in sight and explores until the character is shown on the map.</summary>
  public void SeekOut(char shown)
  {
    for (int step = 0; step < 300 && Find(shown) == null; step++)
    {
      if (!Acknowledge() && !Fight(hostile))
      {
        Explore();
      }
    }
    Assert.True(Find(shown) != null, shown + " is not in sight: " + screen);
  }

  /// <summary>How many steps a shown character stands from the player; null when either is not shown.</summary>
  private int? Distance(char shown)
  {
    return Find(shown) is (int column, int row) && Find('@') is (int x, int y) ? Math.Max(Math.Abs(column - x), Math.Abs(row - y)) : null;
  }

  /// <summary>Walks up to a shown character until it stands within the distance (next to the player by default).</summary>
  public void Approach(char shown, int within = 1)
  {
    for (int step = 0; step < 30 && Distance(shown) > within; step++)
    {
      if (!Acknowledge())
      {
        Type(Toward('@', shown));
      }
    }
  }

  /// <summary>Starts a link (a) with a monster once it stands next to the player, following it while it moves; returns the screen with the aim on it.</summary>
  public string Link(char monster)
  {
    for (int tries = 0; tries < 10 && !(Distance(monster) <= 1); tries++)
    {
      ExploreUntilSeen(monster.ToString());
      Approach(monster);
    }
    Type("A");
    return Aim(monster);
  }

  /// <summary>Moves the aiming cursor (+, hidden over a character) onto a shown character: off the one it starts on, then step by step.</summary>
  public string Aim(char target)
  {
    foreach (string key in k_directions.Values)
    {
      if (Find('+') != null)
      {
        break;
      }
      Type(key);
    }
    return Type(Steps(Find('+').Value, Find(target).Value));
  }

  /// <summary>Opens a menu by its key, chooses the entry (on the next page when the first lacks it) and then each row by name, or key, in turn; returns the screen after the last.</summary>
  public string Menu(string key, string entry, params string[] keys)
  {
    AcknowledgeAll();
    if (!Type(key).Contains(entry))
    {
      Type("PageDown");
    }
    Choose(entry);
    foreach (string next in keys)
    {
      if (next.Length > 1 && next != "Return")
      {
        Choose(next);
      }
      else
      {
        Type(next);
      }
    }
    return screen;
  }

  /// <summary>Goes down the first floor's stairs to the second, the Tower, and explores it.</summary>
  public void GoDownToTheTower()
  {
    SeekOut('>');
    Travel("Tower");
    Assert.Contains("Tower", Type("shift+Period"));
    Assert.Contains("fully explored", Type("O"));
  }

  /// <summary>Chooses the first row of the shown list (below its header) that names the text, by its letter (shown as "a)" or not).</summary>
  public string Choose(string name)
  {
    System.Text.RegularExpressions.Match keyed = System.Text.RegularExpressions.Regex.Match(screen, @"^([a-z])\) .*" + System.Text.RegularExpressions.Regex.Escape(name), System.Text.RegularExpressions.RegexOptions.Multiline);
    if (keyed.Success)
    {
      return Type(keyed.Groups[1].Value.ToUpperInvariant());
    }
    List<string> rows = new List<string>();
    foreach (string line in screen.Split('\n'))
    {
      if (line.StartsWith("    ") && line.Length > 4 && line[4] != ' ')
      {
        rows.Add(line);
      }
    }
    int index = rows.Count > 1 ? rows.FindIndex(1, row => row.Contains(name)) - 1 : -1;
    Assert.True(index >= 0, name + " is not listed: " + screen);
    return Type(((char)('A' + index)).ToString());
  }

  /// <summary>Quick-travels (Shift+P) to the known portal that leads to the destination, fighting the monsters that stop the way, until the portal is reached.</summary>
  public string Travel(string destination)
  {
    string arrived = " to " + destination + " here.";
    bool travelled = false;
    for (int step = 0; step < 100 && !(travelled && screen.Contains(arrived)); step++)
    {
      if (!Acknowledge() && !Fight(hostile) && Type("shift+P").Contains("Travel where?"))
      {
        Choose(destination);
        travelled = true;
      }
    }
    Assert.Contains(arrived, screen);
    return screen;
  }

  /// <summary>The entities placed in the slot's saved level: each one's asset path (Player/Summoner, Character/Imp) and position.</summary>
  public List<(string path, int x, int y)> SavedEntities(int slot = 1)
  {
    string saves = Path.Combine(dataFolder, "Save" + SaveManager.convertedVersionNumber, slot.ToString());
    XmlDocument dungeon = XmlUtility.LoadXmlDocumentFromBinary(Path.Combine(saves, "Dungeon.xml"));
    string level = dungeon.GetElementsByTagName("activeLevel")[0].InnerText;
    XmlDocument data = XmlUtility.LoadXmlDocumentFromBinary(Path.Combine(saves, level + "_Data.xml"));
    Dictionary<string, string> paths = new Dictionary<string, string>();
    foreach (XmlNode asset in data.GetElementsByTagName("AssetPath"))
    {
      paths[asset["pathId"].InnerText] = asset["path"].InnerText;
    }
    List<(string, int, int)> entities = new List<(string, int, int)>();
    foreach (XmlNode entity in data.GetElementsByTagName("Entity"))
    {
      XmlNode position = entity["position"];
      if (entity.Attributes["activeInLevel"].Value == "true" && position != null)
      {
        entities.Add((paths[entity.Attributes["pathId"].Value], int.Parse(position["x"].InnerText), int.Parse(position["y"].InnerText)));
      }
    }
    return entities;
  }

  /// <summary>The positions of the saved level's entities by asset path (the last of each).</summary>
  public Dictionary<string, (int x, int y)> SavedPositions(int slot = 1)
  {
    Dictionary<string, (int, int)> positions = new Dictionary<string, (int, int)>();
    foreach ((string path, int x, int y) in SavedEntities(slot))
    {
      positions[path] = (x, y);
    }
    return positions;
  }

  public void Dispose()
  {
    if (!m_process.HasExited)
    {
      m_process.Kill();
    }
    m_process.Dispose();
  }
}
