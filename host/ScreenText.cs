using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// Reads what the screen shows as text. Each shown letter of a text area stands where the screen
/// shows it, at one column a letter's width and one row a line's height; the map's cells, one
/// character a cell from the ASCII atlas tile that the game set, stand from the map grid's corner.
/// What is nearer the camera covers what is behind it, and a window over the map hides the map.
/// Rows where nothing is shown are left out; the map's rows and the log's always show.
/// </summary>
public static class ScreenText
{
  /// <summary>Windows over the map stand nearer the camera than this; the panels beside the map stand at 0 and their letters at -0.1.</summary>
  public const float k_windowLayer = -0.5f;

  /// <summary>The column and row of the middle of the screen, where the camera looks.</summary>
  public static readonly (int column, int row) k_centre = (42, -20);

  private static readonly Dictionary<(int column, int row), (float z, char letter)> m_canvas = new Dictionary<(int, int), (float, char)>();

  /// <summary>The world position of a screen column and row.</summary>
  public static Vector3 At(int column, int row, float z = 0) => new Vector3(column * TextArea.k_characterSpacing.x, row * TextArea.k_characterSpacing.y, z);

  public static string Render()
  {
    m_canvas.Clear();
    // The interface stands on the screen as built; what the game places at the camera (sheets,
    // viewers) stands where it is from the camera.
    Camera camera = Camera.main;
    Vector3 view = camera != null ? camera.transform.position : Vector3.zero;
    bool selecting = false;
    foreach (TextSprite letter in Object.FindObjectsOfType(typeof(TextSprite)).Cast<TextSprite>())
    {
      if (letter.GetComponent<Renderer>().enabled && letter.transform.parent != null && letter.transform.parent.GetComponent<TextArea>() != null)
      {
        Vector3 position = letter.transform.position;
        if (camera != null && Root(letter.transform) == Root(camera.transform))
        {
          position = position - new Vector3(view.x, view.y, 0) + At(k_centre.column, k_centre.row);
        }
        char shown = Character(letter.lastIndexSet);
        Draw((int)System.Math.Round(position.x / TextArea.k_characterSpacing.x), (int)System.Math.Round(position.y / TextArea.k_characterSpacing.y), position.z, shown);
        selecting |= shown != ' ' && InSelectRequest(letter.transform);
      }
    }
    // A window over the map (shown letters nearer the camera than the window layer), or a list to
    // choose from, covers the map.
    LegoRendererGrid grid = Object.FindObjectOfType<LegoRendererGrid>();
    bool covered = selecting || m_canvas.Values.Any(cell => cell.z < k_windowLayer && cell.letter != ' ');
    if (!covered && grid != null && Demon.activeLevel != null && Demon.activeLevel.IsReady() && Demon.player != null)
    {
      Map(grid);
    }
    if (m_canvas.Count == 0)
    {
      return string.Empty;
    }
    StringBuilder screen = new StringBuilder();
    // The screen's left edge is column 0: what stands left of it is off the screen.
    const int left = 0;
    foreach (IGrouping<int, KeyValuePair<(int column, int row), (float z, char letter)>> row in m_canvas.GroupBy(cell => cell.Key.row).OrderByDescending(row => row.Key))
    {
      char[] line = new char[row.Max(cell => cell.Key.column) - left + 1];
      System.Array.Fill(line, ' ');
      foreach (KeyValuePair<(int column, int row), (float z, char letter)> cell in row)
      {
        line[cell.Key.column - left] = cell.Value.letter;
      }
      screen.AppendLine(new string(line).TrimEnd());
    }
    return screen.ToString();
  }

  private static bool InSelectRequest(Transform transform)
  {
    for (; transform != null; transform = transform.parent)
    {
      if (transform.GetComponent<SelectRequest>() != null)
      {
        return true;
      }
    }
    return false;
  }

  private static Transform Root(Transform transform)
  {
    while (transform.parent != null)
    {
      transform = transform.parent;
    }
    return transform;
  }

  private static void Draw(int column, int row, float z, char letter)
  {
    if (column < 0)
    {
      return;
    }
    if (!m_canvas.TryGetValue((column, row), out (float z, char letter) drawn) || z <= drawn.z)
    {
      m_canvas[(column, row)] = (z, letter);
    }
  }

  /// <summary>
  /// The map grid's cells (blank where hidden), with the shown entity on top of each cell (a
  /// character over the rest) and the shown map widgets over them.
  /// </summary>
  private static void Map(LegoRendererGrid grid)
  {
    IVector2 size = grid.size;
    Vector3 corner = grid.transform.position;
    int left = (int)System.Math.Round(corner.x / TextArea.k_characterSpacing.x);
    int bottom = (int)System.Math.Round(corner.y / TextArea.k_characterSpacing.y);
    int index = 0;
    foreach (Transform child in grid.transform)
    {
      LegoRenderer cell = child.GetComponent<LegoRenderer>();
      if (cell != null)
      {
        Draw(left + index % size.x, bottom + index / size.x, child.position.z, cell.GetComponent<Renderer>().enabled ? Tile(cell.GetComponent<SimpleSprite>()) : ' ');
        index++;
      }
    }
    IVector2 centre = Demon.player.position;
    HashSet<(int, int)> occupied = new HashSet<(int, int)>();
    for (int y = 0; y < size.y; y++)
    {
      for (int x = 0; x < size.x; x++)
      {
        Cell cell = Demon.activeLevel.GetCell(new IVector2(centre.x - size.x / 2 + x, centre.y - size.y / 2 + y));
        Entity shown = cell?.entities.Where(entity => entity.GetComponent<Renderer>() != null && entity.GetComponent<Renderer>().enabled).OrderBy(entity => entity is Character).LastOrDefault();
        if (shown != null)
        {
          Draw(left + x, bottom + y, shown.transform.position.z, Tile(shown.GetComponent<SimpleSprite>()));
          occupied.Add((x, y));
        }
      }
    }
    Widgets(left, bottom, size, centre, occupied);
  }

  /// <summary>
  /// The map widgets shown over the map: the area and target indicators, and the target cursor,
  /// which frames a cell and so leaves an entity on it to be read.
  /// </summary>
  private static void Widgets(int left, int bottom, IVector2 size, IVector2 centre, HashSet<(int, int)> occupied)
  {
    foreach (MapWidget widget in Object.FindObjectsOfType(typeof(MapWidget)).Cast<MapWidget>())
    {
      int x = widget.position.x - centre.x + size.x / 2;
      int y = widget.position.y - centre.y + size.y / 2;
      Renderer renderer = widget.GetComponent<Renderer>();
      char letter = Tile(widget.GetComponent<SimpleSprite>());
      if (x >= 0 && y >= 0 && x < size.x && y < size.y && renderer != null && renderer.enabled && letter != ' ' && !(widget is TargetCursor && occupied.Contains((x, y))))
      {
        Draw(left + x, bottom + y, widget.transform.position.z, letter);
      }
    }
  }

  private static char Tile(SimpleSprite sprite) => sprite == null ? '?' : Character(sprite.x + (15 - sprite.y) * 16);

  private static char Character(int index) => index >= 32 && index < 127 ? (char)index : ' ';
}
