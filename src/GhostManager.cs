/*
 * Keeps a local record of ghost snapshots in YourGhosts.xml under the records directory and picks
 * one of them for offline play. CreateGhostXml appends the player's snapshot under the Ghosts root
 * and saves at once. The two lookups scan the same root's ghostData children, one by floor
 * attribute and one by a level window, and wrap a random match. All three start from
 * OpenOrCreateGhostDocument, which reads the file when it exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using UnityEngine;
using System.Xml;

public class GhostManager : MonoBehaviour
{
  public static XmlNode CreateGhostXml(Player player)
  {
    XmlDocument ghostDoc = OpenOrCreateGhostDocument();
    XmlNode newNode = player.GenerateGhostData(ghostDoc, DungeonManager.lastNewLevel);

    // A missing file yields a document with no root, so the Ghosts element is created here on the
    // first save.
    XmlNode ghostsNode = ghostDoc["Ghosts"];
    if (ghostsNode != null)
    {
      ghostsNode.AppendChild(newNode);
    }
    else
    {
      ghostsNode = ghostDoc.CreateElement("Ghosts");
      ghostDoc.AppendChild(ghostsNode);
      ghostsNode.AppendChild(newNode);
    }

    // UpdateFile only queues the document; SaveAllFiles then writes it, along with every other
    // pending file, right away.
    SaveManager.UpdateFile(SaveManager.recordsDirectory + "YourGhosts.xml", ghostDoc);
    SaveManager.SaveAllFiles();

    return newNode;
  }

  public static CompleteGhostData GetOfflineGhostByFloor(string floorName)
  {
    XmlDocument ghostDoc = OpenOrCreateGhostDocument();

    XmlNode ghostsNode = ghostDoc["Ghosts"];
    if (ghostsNode == null)
    {
      return null;
    }

    List<XmlNode> validGhosts = new List<XmlNode>();

    foreach (XmlNode ghostNode in ghostsNode)
    {
      // Only ghostData children whose floor attribute matches are counted; any other child is
      // skipped.
      if (ghostNode.Name == "ghostData" && ghostNode.Attributes["floor"] != null && ghostNode.Attributes["floor"].Value == floorName)
      {
        validGhosts.Add(ghostNode);
      }
    }

    if (validGhosts.Count > 0)
    {
      // Random.Range with integer bounds excludes the maximum, so with 3 matches the index is 0, 1
      // or 2, each equally likely.
      XmlNode chosenGhost = validGhosts[UnityEngine.Random.Range(0, validGhosts.Count)];
      // The result carries only the chosen node's XML; the other fields get fixed defaults: an
      // empty name, zero counts and ghostId -1.
      CompleteGhostData newGhost = new CompleteGhostData()
      {
        name = string.Empty,
        randomSpawnCount = 0,
        killCount = 0,
        ghostId = -1,
        ghostXml = chosenGhost.OuterXml
      };

      return newGhost;
    }

    return null;
  }

  public static CompleteGhostData GetOfflineGhostByLevel(int ghostLevel, int offSet)
  {
    XmlDocument ghostDoc = OpenOrCreateGhostDocument();

    XmlNode ghostsNode = ghostDoc["Ghosts"];
    if (ghostsNode == null)
    {
      return null;
    }

    List<XmlNode> validGhosts = new List<XmlNode>();

    foreach (XmlNode ghostNode in ghostsNode)
    {
      if (ghostNode.Name == "ghostData" && ghostNode.Attributes["level"] != null)
      {
        // A non-numeric level attribute makes Convert.ToInt32 throw a FormatException.
        int level = Convert.ToInt32(ghostNode.Attributes["level"].Value);
        // The window is inclusive: ghostLevel 10 with offSet 2 accepts levels 8 to 12, and a
        // negative offSet accepts none.
        if (level >= ghostLevel - offSet && level <= ghostLevel + offSet)
        {
          validGhosts.Add(ghostNode);
        }
      }
    }

    if (validGhosts.Count > 0)
    {
      XmlNode chosenGhost = validGhosts[UnityEngine.Random.Range(0, validGhosts.Count)];
      CompleteGhostData newGhost = new CompleteGhostData()
      {
        name = string.Empty,
        randomSpawnCount = 0,
        killCount = 0,
        ghostId = -1,
        ghostXml = chosenGhost.OuterXml
      };

      return newGhost;
    }

    return null;
  }
  
  #region Helper Functions
  /// <summary>
  /// Returns an empty document with no root when the file is absent, which is why the callers check
  /// for a missing Ghosts element.
  /// </summary>
  protected static XmlDocument OpenOrCreateGhostDocument()
  {
    if (File.Exists(SaveManager.recordsDirectory + "YourGhosts.xml") == false)
    {
      return XmlUtility.CreateXmlDocument();
    }

    return XmlUtility.LoadXmlDocumentFromBinary(SaveManager.recordsDirectory + "YourGhosts.xml");
  }
  #endregion
}
