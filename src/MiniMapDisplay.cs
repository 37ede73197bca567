/*
 * Draws a small map of the current level. UpdateWithLevel loads the level into a reused LevelMap
 * and regenerates the texture each time, and it also shows the background, its child renderers and
 * its mouse receiver. Hide switches all of them off again.
 */
using UnityEngine;

public class MiniMapDisplay : MonoBehaviour {
  #region Unity Editor Properties 
  [SerializeField] protected GameObject  m_background      = null;
  [SerializeField] protected MeshRenderer m_mapRenderer     = null;
  [SerializeField] protected MouseReceiver m_backgroundMouseReceiver = null;
  #endregion

  protected LevelMap m_levelMap = new LevelMap();

  protected void DisplayMap() {
    m_background.GetComponent<Renderer>().enabled = true;
    m_mapRenderer.enabled = true;
    m_backgroundMouseReceiver.Enable();
    foreach(Transform child in m_background.transform) {
      if (child.GetComponent<Renderer>() != null) {
        child.GetComponent<Renderer>().enabled = true;
      }
    }
    m_mapRenderer.material.mainTexture = m_levelMap.GenerateMapTexture();
  }

  public void UpdateWithLevel(Level targetLevel) {
    // A null level leaves the current minimap as it is, whether it is shown or hidden.
    if (targetLevel == null) {
      return;
    }
    m_levelMap.AssignLevel(targetLevel);
    DisplayMap();
  }

  public void Hide() {
    m_background.GetComponent<Renderer>().enabled = false;
    m_mapRenderer.enabled = false;
    m_backgroundMouseReceiver.Disable();
    foreach(Transform child in m_background.transform) {
      if (child.GetComponent<Renderer>() != null) {
        child.GetComponent<Renderer>().enabled = false;
      }
    }
  }
}
