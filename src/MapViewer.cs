/*
 * Shows a full-screen map of one level and takes over keyboard input until the player closes it.
 * ShowForLevel gives the level to a LevelMap, and DisplayMap turns on the background and map
 * renderers, renders the map texture, and writes the level name, instructions and a map key.
 * DisplayMap then registers this object with InputManager. From then on, ProcessFrame reads this
 * object's queued events until Escape, Tab or M arrives. It then hides and clears everything and
 * unregisters.
 */
using UnityEngine;

public class MapViewer : MonoBehaviour, IMainInputReceiver {
  #region Unity Editor Properties 
  [SerializeField] protected GameObject  m_background      = null;
  [SerializeField] protected MeshRenderer m_mapRenderer     = null;
  [SerializeField] protected TextArea    m_levelNameTextArea = null;
  [SerializeField] protected TextArea    m_instructionsTextArea = null;
  [SerializeField] protected TextArea    m_mapKeyTextArea = null;
  #endregion

  /// <summary>
  /// One LevelMap is reused for every level shown. AssignLevel replaces its contents before each
  /// display.
  /// </summary>
  protected LevelMap m_levelMap = new LevelMap();

  protected void DisplayMap() {
    m_background.GetComponent<Renderer>().enabled = true;
    m_mapRenderer.enabled = true;
    m_levelNameTextArea.Show();
    m_instructionsTextArea.Show();
    m_mapKeyTextArea.Show();
    // Child renderers of the background are switched on together with it, and ProcessFrame
    // switches them off together as well.
    foreach(Transform child in m_background.transform) {
      if (child.GetComponent<Renderer>() != null) {
        child.GetComponent<Renderer>().enabled = true;
      }
    }
    // The map texture is generated again on every display, so it reflects the level's state at the
    // moment the map opens.
    m_mapRenderer.material.mainTexture = m_levelMap.GenerateMapTexture();

    m_levelNameTextArea.SetTextColor(TextArea.k_defaultTextColor);
    m_levelNameTextArea.WriteAndCenter("--== " + m_levelMap.level.displayName + " ==--");

    m_instructionsTextArea.SetTextColor(TextArea.k_highlightTextColor);
    m_instructionsTextArea.Write("Escape, Tab, M: Exit map view");

    m_mapKeyTextArea.SetTextColor(TextArea.k_defaultTextColor);
    m_mapKeyTextArea.MoveCursor(new IVector2(0, m_mapKeyTextArea.size.y - 1));
    m_mapKeyTextArea.WriteAndCenter("--== Map Key ==--");

    // The key is built upward from the bottom of the text area: the title sits on the last row and
    // "You" two rows above it. Each later entry goes two more rows up, starting at size.y - 5.
    m_mapKeyTextArea.MoveCursor(new IVector2(2, m_mapKeyTextArea.size.y - 3));
    m_mapKeyTextArea.SetTextColor(LevelMap.k_playerColor);
    m_mapKeyTextArea.Write(string.Empty + 'þ' + " - You");

    // Only categories that the map reports as present get an entry, and yOffset grows only then,
    // so the key has no empty gaps. For example, with only enemies and items present, they land at
    // size.y - 5 and size.y - 7.
    int yOffset = 5;
    if (m_levelMap.anyPreviousPortal == true) {
      m_mapKeyTextArea.MoveCursor(new IVector2(2, m_mapKeyTextArea.size.y - yOffset));
      m_mapKeyTextArea.SetTextColor(LevelMap.k_downLevelMapColor);
      m_mapKeyTextArea.Write(string.Empty + 'þ' + " - Previous Level / Branch");
      yOffset += 2;
    }
    if (m_levelMap.anyNextPortal == true) {
      m_mapKeyTextArea.MoveCursor(new IVector2(2, m_mapKeyTextArea.size.y - yOffset));
      m_mapKeyTextArea.SetTextColor(LevelMap.k_upLevelMapColor);
      m_mapKeyTextArea.Write(string.Empty + 'þ' + " - Next Level");
      yOffset += 2;
    }
    if (m_levelMap.anyBranchPortal == true) {
      m_mapKeyTextArea.MoveCursor(new IVector2(2, m_mapKeyTextArea.size.y - yOffset));
      m_mapKeyTextArea.SetTextColor(LevelMap.k_intoBranchMapColor);
      m_mapKeyTextArea.Write(string.Empty + 'þ' + " - Branch Entrance");
      yOffset += 2;
    }
    if (m_levelMap.anyEnemy == true) {
      m_mapKeyTextArea.MoveCursor(new IVector2(2, m_mapKeyTextArea.size.y - yOffset));
      m_mapKeyTextArea.SetTextColor(LevelMap.k_enemyColor);
      m_mapKeyTextArea.Write(string.Empty + 'þ' + " - Enemy");
      yOffset += 2;
    }
    if (m_levelMap.anyInteractable == true) {
      m_mapKeyTextArea.MoveCursor(new IVector2(2, m_mapKeyTextArea.size.y - yOffset));
      m_mapKeyTextArea.SetTextColor(LevelMap.k_interactableColor);
      m_mapKeyTextArea.Write(string.Empty + 'þ' + " - P.O.I.");
      yOffset += 2;
    }
    if (m_levelMap.anyDangerousInteractable == true) {
      m_mapKeyTextArea.MoveCursor(new IVector2(2, m_mapKeyTextArea.size.y - yOffset));
      m_mapKeyTextArea.SetTextColor(LevelMap.k_dangerousInteractableColor);
      m_mapKeyTextArea.Write(string.Empty + 'þ' + " - P.O.I. (Dangerous)");
      yOffset += 2;
    }
    if (m_levelMap.anyItem == true) {
      m_mapKeyTextArea.MoveCursor(new IVector2(2, m_mapKeyTextArea.size.y - yOffset));
      m_mapKeyTextArea.SetTextColor(LevelMap.k_itemColor);
      m_mapKeyTextArea.Write(string.Empty + 'þ' + " - Item");
      yOffset += 2;
    }

    // From here on, ProcessFrame receives this object's input until the map is closed.
    InputManager.RegisterInputReceiver(this);
  }

  public void ShowForLevel(Level targetLevel) {
    m_levelMap.AssignLevel(targetLevel);
    DisplayMap();
  }

  public bool ProcessFrame() {
    // Reads events until the queue for this receiver is empty. Events other than the three exit
    // keys are read and dropped.
    for (Event inputEvent = InputManager.GetNextInputEvent(this); inputEvent != null;) {
      if (inputEvent.isKey) {
        if (inputEvent.keyCode == KeyCode.Escape ||
            inputEvent.keyCode == KeyCode.Tab ||
            inputEvent.keyCode == KeyCode.M) {
          m_background.GetComponent<Renderer>().enabled = false;
          m_mapRenderer.enabled = false;
          // The text areas are cleared as well as hidden, so the next DisplayMap starts from empty
          // text.
          m_levelNameTextArea.Clear();
          m_instructionsTextArea.Clear();
          m_mapKeyTextArea.Clear();
          m_levelNameTextArea.Hide();
          m_instructionsTextArea.Hide();
          m_mapKeyTextArea.Hide();
          foreach(Transform child in m_background.transform) {
            if (child.GetComponent<Renderer>() != null) {
              child.GetComponent<Renderer>().enabled = false;
            }
          }
          InputManager.UnregisterInputReceiver(this);
          // True means the map closed this frame; false means it is still open.
          return true;
        }
      }
      inputEvent = InputManager.GetNextInputEvent(this);
    }
    return false;
  }
}
