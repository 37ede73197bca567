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
    Camera camera = Camera.main;
    bool selecting = false;
    // A window that the game places at the camera (a sheet, a viewer) covers the rows it stands on
    // from the screen's left edge.
    Dictionary<(Transform window, int row), (int column, float z)> windowRows = new Dictionary<(Transform, int), (int, float)>();
    foreach (TextSprite letter in Object.FindObjectsOfType(typeof(TextSprite)).Cast<TextSprite>())
    {
      if (letter.GetComponent<Renderer>().enabled && letter.transform.parent != null && letter.transform.parent.GetComponent<TextArea>() != null)
      {
        Vector3 position = Position(letter.transform, camera, out bool atCamera);
        // A map key's glyph shows as the map picture's character for its colour.
        char shown = letter.lastIndexSet == 'þ' ? MapLetter(letter.tint) : Character(letter.lastIndexSet);
        (int column, int row) at = Cell(position);
        Draw(at.column, at.row, position.z, shown);
        if (atCamera && position.z < k_windowLayer)
        {
          Transform window = Window(letter.transform);
          if (!windowRows.TryGetValue((window, at.row), out (int column, float z) edge) || at.column < edge.column)
          {
            windowRows[(window, at.row)] = (at.column, position.z);
          }
        }
        selecting |= shown != ' ' && InSelectRequest(letter.transform);
      }
    }
    foreach (KeyValuePair<(Transform window, int row), (int column, float z)> edge in windowRows)
    {
      for (int column = 0; column < edge.Value.column; column++)
      {
        Draw(column, edge.Key.row, edge.Value.z, ' ');
      }
    }
    // A character's statuses, shown as icons.
    foreach (StatusDisplay display in Object.FindObjectsOfType(typeof(StatusDisplay)).Cast<StatusDisplay>())
    {
      foreach (Icon icon in display.GetComponentsInChildren<Icon>())
      {
        char tile = Tile(icon.GetComponent<SimpleSprite>());
        if (icon.GetComponent<Renderer>().enabled && tile != ' ')
        {
          Vector3 position = Position(icon.transform, camera, out _);
          (int column, int row) at = Cell(position);
          Draw(at.column, at.row, position.z, tile);
        }
      }
    }
    MapPicture();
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

  /// <summary>Where an object stands on the screen: the interface as built; what the game places at the camera, where it is from the camera.</summary>
  private static Vector3 Position(Transform transform, Camera camera, out bool atCamera)
  {
    Vector3 position = transform.position;
    atCamera = camera != null && Root(transform) == Root(camera.transform);
    if (atCamera)
    {
      position = position - new Vector3(camera.transform.position.x, camera.transform.position.y, 0) + At(k_centre.column, k_centre.row);
    }
    return position;
  }

  /// <summary>The screen column and row of a position.</summary>
  private static (int column, int row) Cell(Vector3 position) => ((int)System.Math.Round(position.x / TextArea.k_characterSpacing.x), (int)System.Math.Round(position.y / TextArea.k_characterSpacing.y));

  /// <summary>The window that a letter belongs to: its outermost object below a root of the scene.</summary>
  private static Transform Window(Transform transform)
  {
    while (transform.parent != null && transform.parent.parent != null)
    {
      transform = transform.parent;
    }
    return transform;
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
    (int left, int bottom) = Cell(corner);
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

  /// <summary>The atlas's printable characters: ASCII and the printable half of Latin-1.</summary>
  private static char Character(int index) => (index >= 32 && index < 127) || (index > 160 && index < 256) ? (char)index : ' ';

  /// <summary>The map picture's characters for the colours that the map key names, then for the level's walls and floors; out of sight is blank.</summary>
  private static readonly (Color colour, char letter)[] k_mapLetters =
  {
    (LevelMap.k_playerColor, '@'), (LevelMap.k_enemyColor, 'E'), (LevelMap.k_upLevelMapColor, '>'), (LevelMap.k_downLevelMapColor, '<'),
    (LevelMap.k_intoBranchMapColor, 'O'), (LevelMap.k_interactableColor, '%'), (LevelMap.k_dangerousInteractableColor, '^'), (LevelMap.k_itemColor, '!'),
    (LevelMap.k_solidColor, '#'), (LevelMap.k_openColor, '.'), (LevelMap.k_outOfSightColor, ' '),
  };

  /// <summary>Each of those colours, and a remembered cell's at a quarter of its brightness, with its character.</summary>
  private static readonly (Color32 colour, char letter)[] k_mapPalette = k_mapLetters
    .SelectMany(entry => new[] { ((Color32)entry.colour, entry.letter), ((Color32)new Color(entry.colour.r / 4, entry.colour.g / 4, entry.colour.b / 4, 1), entry.letter) }).ToArray();

  /// <summary>The map picture's character nearest a colour.</summary>
  private static char MapLetter(Color32 colour)
  {
    int Distance(Color32 other) => System.Math.Abs(colour.r - other.r) + System.Math.Abs(colour.g - other.g) + System.Math.Abs(colour.b - other.b);
    return k_mapPalette.MinBy(entry => Distance(entry.colour)).letter;
  }

  /// <summary>The map view's picture of the level (its texture, 3 pixels a cell), a character a cell, where the view places it.</summary>
  private static void MapPicture()
  {
    foreach (MapViewer viewer in Object.FindObjectsOfType(typeof(MapViewer)).Cast<MapViewer>())
    {
      Transform map = viewer.transform.Find("Map");
      if (map != null && map.GetComponent<Renderer>().enabled && map.GetComponent<Renderer>().sharedMaterial.mainTexture is Texture2D picture)
      {
        Vector3 corner = map.position;
        (int left, int top) = Cell(corner);
        int rows = picture.height / 3;
        for (int y = 0; y < rows; y++)
        {
          for (int x = 0; x < picture.width / 3; x++)
          {
            Draw(left + x, top - (rows - 1 - y), corner.z, MapLetter(picture.GetPixel(x * 3 + 1, y * 3 + 1)));
          }
        }
      }
    }
  }
}
