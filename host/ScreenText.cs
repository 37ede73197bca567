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

  private static readonly Dictionary<(int column, int row), (float z, char letter)> m_canvas = new Dictionary<(int, int), (float, char)>();

  /// <summary>The world position of a screen column and row.</summary>
  public static Vector3 At(int column, int row, float z = 0) => new Vector3(column * TextArea.k_characterSpacing.x, row * TextArea.k_characterSpacing.y, z);

  public static string Render()
  {
    m_canvas.Clear();
    foreach (TextSprite letter in Object.FindObjectsOfType(typeof(TextSprite)).Cast<TextSprite>())
    {
      if (letter.GetComponent<Renderer>().enabled && letter.transform.parent != null && letter.transform.parent.GetComponent<TextArea>() != null)
      {
        Vector3 position = letter.transform.position;
        Draw((int)System.Math.Round(position.x / TextArea.k_characterSpacing.x), (int)System.Math.Round(position.y / TextArea.k_characterSpacing.y), position.z, Character(letter.lastIndexSet));
      }
    }
    // A window over the map (shown letters nearer the camera than the window layer) covers the map.
    LegoRendererGrid grid = Object.FindObjectOfType<LegoRendererGrid>();
    bool covered = m_canvas.Values.Any(cell => cell.z < k_windowLayer && cell.letter != ' ');
    if (!covered && grid != null && Demon.activeLevel != null && Demon.activeLevel.IsReady() && Demon.player != null)
    {
      Map(grid);
    }
    if (m_canvas.Count == 0)
    {
      return string.Empty;
    }
    StringBuilder screen = new StringBuilder();
    int left = m_canvas.Keys.Min(cell => cell.column);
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

  private static void Draw(int column, int row, float z, char letter)
  {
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
    for (int y = 0; y < size.y; y++)
    {
      for (int x = 0; x < size.x; x++)
      {
        Cell cell = Demon.activeLevel.GetCell(new IVector2(centre.x - size.x / 2 + x, centre.y - size.y / 2 + y));
        Entity shown = cell?.entities.Where(entity => entity.GetComponent<Renderer>() != null && entity.GetComponent<Renderer>().enabled).OrderBy(entity => entity is Character).LastOrDefault();
        if (shown != null)
        {
          Draw(left + x, bottom + y, shown.transform.position.z, Tile(shown.GetComponent<SimpleSprite>()));
        }
      }
    }
    Widgets(left, bottom, size, centre);
  }

  /// <summary>The map widgets shown over the map: the target cursor, the area and target indicators.</summary>
  private static void Widgets(int left, int bottom, IVector2 size, IVector2 centre)
  {
    foreach (MapWidget widget in Object.FindObjectsOfType(typeof(MapWidget)).Cast<MapWidget>())
    {
      int x = widget.position.x - centre.x + size.x / 2;
      int y = widget.position.y - centre.y + size.y / 2;
      Renderer renderer = widget.GetComponent<Renderer>();
      char letter = Tile(widget.GetComponent<SimpleSprite>());
      if (x >= 0 && y >= 0 && x < size.x && y < size.y && renderer != null && renderer.enabled && letter != ' ')
      {
        Draw(left + x, bottom + y, widget.transform.position.z, letter);
      }
    }
  }

  private static char Tile(SimpleSprite sprite) => sprite == null ? '?' : Character(sprite.x + (15 - sprite.y) * 16);

  private static char Character(int index) => index >= 32 && index < 127 ? (char)index : ' ';
}
