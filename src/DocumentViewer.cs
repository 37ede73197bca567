/*
 * Displays a text document from Resources/Documentation, or the message log, in a scrolling text
 * area attached to the main camera, and reads input while open. Loading splits the text into
 * display lines. Lines starting with # are commands that mark the next display line as
 * highlighted, as a link, or as a label target. Number keys follow links in file order, other keys
 * scroll, and Escape goes back to the first document or closes the viewer.
 */
using UnityEngine;

using System.Collections.Generic;
using System.IO;

/// <summary>
/// Target of one #link command: a documentation file name and an optional label inside it, where
/// empty means the top.
/// </summary>
public class LinkData
{
  protected string m_destinationFile = string.Empty;

  protected string m_destinationLabel = string.Empty;

  public string destinationFile
  {
    get
    {
      return m_destinationFile;
    }
    set
    {
      m_destinationFile = value;
    }
  }

  public string destinationLabel
  {
    get
    {
      return m_destinationLabel;
    }
    set
    {
      m_destinationLabel = value;
    }
  }
}

[AddComponentMenu("UI/Document Viewer")]
public class DocumentViewer : MonoBehaviour, IMainInputReceiver
{
  protected string m_currentFile = string.Empty;

  [SerializeField]
  protected TextArea m_textArea;

  protected LinkedList<int> m_highlightedLines = new LinkedList<int>();

  protected int m_currentTextLine;

  /// <summary>
  /// Set by a #highlight command and used up by the next text line, in the same way as
  /// m_linkModifier and m_nextLabel.
  /// </summary>
  protected bool m_highlightModifier;

  /// <summary>
  /// Maps a label name to the index in m_textLines of the first text line after its #label command.
  /// </summary>
  protected Dictionary<string, int> m_labels = new Dictionary<string, int>();

  protected int m_linkCount;

  protected LinkedList<int> m_linkedLines = new LinkedList<int>();

  /// <summary>
  /// Link targets in file order; entry i is followed with key i+1, and key 0 follows the tenth.
  /// </summary>
  protected List<LinkData> m_linkData = new List<LinkData>(10);

  protected bool m_linkModifier;

  /// <summary>
  /// The document opened by Initialize. Escape returns here, and closes the viewer when it is
  /// already here.
  /// </summary>
  protected string m_originalFile = string.Empty;

  protected string m_nextLabel = string.Empty;

  [SerializeField]
  protected MouseReceiver m_backgroundMouseReceiver;

  protected List<string> m_textLines = new List<string>();


  public void Initialize(string fileName)
  {
    InputManager.RegisterInputReceiver(this);

    m_textArea.Show();

    // Parents the viewer to the main camera at a fixed local offset, so it moves with the camera.
    transform.position = UnityEngine.Camera.main.transform.position;
    transform.parent = UnityEngine.Camera.main.transform;
    transform.localPosition = new Vector3(-12.5f, -8.0f, -2.0f);

    m_backgroundMouseReceiver.Enable();

    m_originalFile = fileName;

    GoTo(fileName);
  }

  public void InitializeFromMessageLog()
  {
    InputManager.RegisterInputReceiver(this);

    m_textArea.Show();

    transform.position = UnityEngine.Camera.main.transform.position;
    transform.parent = UnityEngine.Camera.main.transform;
    transform.localPosition = new Vector3(-12.5f, -8.0f, -2.0f);

    m_backgroundMouseReceiver.Enable();

    LoadMessageLog();

    // Starts at the lowest allowed scroll position so the newest messages show, and
    // UpdateTextDisplay clamps this to 0 for short logs. m_currentFile and m_originalFile both
    // stay empty, so Escape closes the viewer.
    m_currentTextLine = m_textLines.Count - (m_textArea.size.y / 2);

    UpdateTextDisplay();
  }

  protected void GoTo(string fileName, string labelName = "")
  {
    // The file is reloaded only when it changes, so following a link to a label in the same
    // document keeps the parsed data. An empty label goes to the top, and a missing label keeps the
    // current line.
    if (m_currentFile != fileName)
    {
      LoadTextFile(fileName);
    }

    if (labelName != string.Empty && m_labels.ContainsKey(labelName))
    {
      m_currentTextLine = m_labels[labelName];
    }
    else if (labelName == string.Empty)
    {
      m_currentTextLine = 0;
    }

    UpdateTextDisplay();
  }

  protected void LoadTextFile(string fileName)
  {
    // Every piece of per-document state is reset before parsing, so nothing carries over from the
    // previous file.
    m_highlightModifier = false;
    m_highlightedLines.Clear();

    m_labels.Clear();

    m_linkCount = 0;
    m_linkData.Clear();
    m_linkModifier = false;
    m_linkedLines.Clear();

    m_nextLabel = string.Empty;

    m_textLines.Clear();

    StringReader stream = null;
    
    {
      // Weird things happen using TextReader/StreamReader with file paths
      TextAsset asset = (TextAsset) Resources.Load("Documentation/" + fileName, typeof(TextAsset));
      stream = new System.IO.StringReader(asset.text);
    }
    
    if (stream == null)
    {
      Debug.LogError("DocumentViewer.LoadTextFile: Could not open " + fileName + ".");

      return;
    }

    m_textLines.Capacity = 100;

    m_currentFile = fileName;

    string newLine = stream.ReadLine();


    while (newLine != null)
    {

      // A # line is never displayed. Its effect attaches to the next plain line, whose index is
      // Count - 1 right after that line is added.
      if (newLine.Length > 0 && newLine[0] == '#')
      {
        ProcessCommand(newLine);
      }
      else
      {
        m_textLines.Add(newLine);

        if (m_textLines.Count >= m_textLines.Capacity)
        {
          m_textLines.Capacity += 100;
        }

        if (m_highlightModifier == true)
        {
          m_highlightedLines.AddLast(m_textLines.Count - 1);

          m_highlightModifier = false;
        }

        if (m_linkModifier == true)
        {
          m_linkedLines.AddLast(m_textLines.Count - 1);

          m_linkModifier = false;
        }

        if (m_nextLabel != string.Empty)
        {
          // Dictionary.Add throws if the same label name appears twice in one file.
          m_labels.Add(m_nextLabel, m_textLines.Count - 1);

          m_nextLabel = string.Empty;
        }
      }

      newLine = stream.ReadLine();
    }
  }

  protected void LoadMessageLog()
  {
    m_highlightModifier = false;
    m_highlightedLines.Clear();

    m_labels.Clear();

    m_linkCount = 0;
    m_linkData.Clear();
    m_linkModifier = false;
    m_linkedLines.Clear();

    m_nextLabel = string.Empty;

    m_textLines.Clear();

    m_textLines.Capacity = 100;


    string currentLine = string.Empty;

    foreach (Message currentMessage in MessageLog.currentMessages)
    {
      currentLine = currentMessage.m_text;

      m_textLines.Add(currentLine);

      // Message-log lines contain no commands; VeryGood and Warning messages are highlighted
      // instead.
      if (currentMessage.m_color == MessageColor.VeryGood ||
          currentMessage.m_color == MessageColor.Warning)
      {
        m_highlightedLines.AddLast(m_textLines.Count - 1);
      }

      if (m_textLines.Count >= m_textLines.Capacity)
      {
        m_textLines.Capacity += 100;
      }
    }
  }

  protected void ProcessCommand(string commandLine)
  {
    // Splits on single spaces, so "#link combat.txt melee" gives three tokens and two spaces in a
    // row give an empty token.
    List<string> tokens = new List<string>(4);

    int tokenStart = 0;

    int tokenEnd = commandLine.IndexOf(' ', tokenStart);

    while (tokenStart < commandLine.Length)
    {
      if (tokenEnd == -1)
      {
        tokenEnd = commandLine.Length;
      }

      tokens.Add(commandLine.Substring(tokenStart, tokenEnd - tokenStart));

      tokenStart = tokenEnd + 1;

      if (tokenStart >= commandLine.Length)
      {
        break;
      }

      tokenEnd = commandLine.IndexOf(' ', tokenStart);
    }


    // Only the first token is checked for #highlight, so any further words are ignored. #label and
    // #link without an argument fall through to the warning.
    if (tokens[0] == "#highlight")
    {
      m_highlightModifier = true;

      return;
    }
    else if (tokens[0] == "#label" && tokens.Count >= 2)
    {
      m_nextLabel = tokens[1];

      return;
    }
    else if (tokens[0] == "#link" && tokens.Count >= 2)
    {
      m_linkCount++;

      m_linkModifier = true;

      LinkData newLinkData = new LinkData();

      newLinkData.destinationFile = tokens[1];
      
      if (tokens.Count >= 3)
      {
        newLinkData.destinationLabel = tokens[2];
      }
      else
      {
        newLinkData.destinationLabel = string.Empty;
      }

      m_linkData.Add(newLinkData);

      return;
    }
    else
    {
      Debug.LogWarning("DocumentViewer.ProcessCommand: Command ''" + commandLine + "'' is invalid.");
    }
  }

  public void Update()
  {
    // Skips unhandled events until one is handled. Each handled event returns at once, so at most
    // one action happens per frame.
    UnityEngine.Event currentEvent = InputManager.GetNextInputEvent(this);

    while (currentEvent != null)
    {
      if (currentEvent.keyCode >= KeyCode.Alpha0 && currentEvent.keyCode <= KeyCode.Alpha9)
      {
        // Maps Alpha1 to Alpha9 onto links 1 to 9: Alpha3 gives 9 - 6 = 3, and Alpha0 gives 0,
        // which becomes 10. A key with no matching link does nothing.
        int linkIndex = (9 - (KeyCode.Alpha9 - currentEvent.keyCode)); 

        if (linkIndex == 0)
        {
          linkIndex = 10;
        }

        if (linkIndex <= m_linkCount)
        {
          GoTo(m_linkData[linkIndex - 1].destinationFile, m_linkData[linkIndex - 1].destinationLabel);
        }

        return;
      }
      else if (currentEvent.keyCode == KeyCode.UpArrow ||
               currentEvent.keyCode == KeyCode.Keypad8)
      {
        m_currentTextLine--;

        UpdateTextDisplay();

        return;
      }
      else if (currentEvent.keyCode == KeyCode.DownArrow ||
               currentEvent.keyCode == KeyCode.Keypad2)
      {
        m_currentTextLine++;

        UpdateTextDisplay();

        return;
      }
      else if (currentEvent.type == EventType.ScrollWheel && currentEvent.delta.y < 0.0f)
      {
        // In this branch delta.y is negative, so adding it scrolls up; the next branch adds
        // positive deltas to scroll down.
        m_currentTextLine += (int) currentEvent.delta.y;

        UpdateTextDisplay();

        return;
      }
      else if (currentEvent.type == EventType.ScrollWheel && currentEvent.delta.y > 0.0f)
      {
        m_currentTextLine += (int) currentEvent.delta.y;

        UpdateTextDisplay();

        return;
      }
      else if (currentEvent.keyCode == KeyCode.PageUp)
      {
        // A page is the text area height minus 5 rows, so a 30-row area moves 25 lines.
        m_currentTextLine -= (m_textArea.size.y - 5);

        UpdateTextDisplay();

        return;
      }
      else if (currentEvent.keyCode == KeyCode.PageDown)
      {
        m_currentTextLine += (m_textArea.size.y - 5);

        UpdateTextDisplay();

        return;
      }
      else if (currentEvent.keyCode == KeyCode.Escape)
      {
        if (m_currentFile == m_originalFile)
        {
          DestroyImmediate(gameObject);

          Resources.UnloadUnusedAssets();
        }
        else
        {
          GoTo(m_originalFile);
        }

        return;
      }

      currentEvent = InputManager.GetNextInputEvent(this);
    }
  }

  protected void UpdateTextDisplay()
  {
    m_textArea.Clear();

    // Caps the top line so at least half a screen of text remains, then raises it to at least 0.
    // For example, 40 lines in a 30-row area allow a start of at most 25; the second check wins
    // when the document is shorter than half the area.
    if (m_currentTextLine > m_textLines.Count - (m_textArea.size.y / 2))
    {
      m_currentTextLine = m_textLines.Count - (m_textArea.size.y / 2);
    }
    if (m_currentTextLine < 0)
    {
      m_currentTextLine = 0;
    }


    m_textArea.SetTextColor(TextArea.k_defaultTextColor);
    // Rows 0 to 3 hold the key help and a separator, and the document text fills the rows above
    // them.
    m_textArea.MoveCursor(new IVector2(0, 3));
    m_textArea.Write("--------------------------------------------------------------------------------");


    if (m_linkCount > 0)
    {
      m_textArea.SetTextColor(new Color32(0, 255, 255, 255));
      m_textArea.MoveCursor(new IVector2(0, 2));

      if (m_linkCount == 1)
      {
        m_textArea.Write("1: Follow link");
      }
      else if (m_linkCount == 10)
      {
        m_textArea.Write("1-9, 0: Follow link");
      }
      else
      {
        m_textArea.Write("1-" + m_linkCount + ": Follow link");
      }
    }


    m_textArea.SetTextColor(TextArea.k_highlightTextColor);
    m_textArea.MoveCursor(new IVector2(0, 1));
    m_textArea.Write("" + ((char) 24) + ", " + ((char) 25) + ", Mouse Wheel: Move by line   Page Up, Page Down: Move by page");

    m_textArea.MoveCursor(new IVector2(0, 0));
    if (m_currentFile == m_originalFile)
    {
      m_textArea.Write("Escape: Return to game.");
    }
    else
    {
      m_textArea.Write("Escape: Return to first document.");
    }


    m_textArea.MoveCursor(new IVector2(0, m_textArea.size.y - 1));

    // Draws size.y - 4 lines from the top row down, so a 30-row area shows 26 lines in rows 29 to
    // 4. The link color takes precedence over the highlight color.
    for (int i = 0; i < (m_textArea.size.y - 4); i++)
    {
      if (i + m_currentTextLine < m_textLines.Count)
      {
        if (m_linkedLines.Contains(i + m_currentTextLine))
        {
          m_textArea.SetTextColor(new Color32(0, 255, 255, 255));
        }
        else if (m_highlightedLines.Contains(i + m_currentTextLine))
        {
          m_textArea.SetTextColor(TextArea.k_highlightTextColor);
        }
        else
        {
          m_textArea.SetTextColor(TextArea.k_defaultTextColor);
        }

        // Saves the cursor row so the next line starts one row below it, however far the write
        // moved the cursor.
        int currentCursorX = m_textArea.cursorPosition.y;

        m_textArea.WriteIfRoomOnThisLine(m_textLines[i + m_currentTextLine]);

        m_textArea.MoveCursor(new IVector2(0, currentCursorX - 1));
      }
      else
      {
        m_textArea.SetTextColor(TextArea.k_disabledTextColor);
        // Marks the end on the first row that has no line, then stops drawing.
        m_textArea.Write("-end of file-");

        return;
      }
    }
  }

  public void OnDestroy()
  {
    InputManager.UnregisterInputReceiver(this);
  }
}
