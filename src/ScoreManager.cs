/*
 * Stores the list of recorded score ids in YourScores.xml under the records directory. AddScoreId
 * reads the existing ids, appends one, rewrites the whole document and saves at once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Xml;

public class ScoreManager
{
  public static List<int> GetScoreIds()
  {
    List<int> ids = new List<int>();
    if (File.Exists(SaveManager.recordsDirectory + "YourScores.xml") == false)
    {
      // No file means no ids yet, so an empty list is returned.
      return ids;
    }

    XmlDocument scoreDoc = XmlUtility.LoadXmlDocumentFromBinary(SaveManager.recordsDirectory + "YourScores.xml");
    XmlNode idsNode = scoreDoc.GetElementsByTagName("Ids")[0];

    // Only the first Ids element is read, and its children other than id are ignored.
    foreach (XmlNode idNode in idsNode.ChildNodes)
    {
      switch (idNode.Name)
      {
        case "id":
          ids.Add(Convert.ToInt32(idNode.InnerText));
          break;
      }
    }

    return ids;
  }

  public static void AddScoreId(int newId)
  {
    List<int> ids = GetScoreIds();
    // Appended without a duplicate check, so adding an id twice stores it twice.
    ids.Add(newId);

    XmlDocument scoreDoc = XmlUtility.CreateXmlDocument();
    XmlNode idsNode = scoreDoc.CreateElement("Ids");

    foreach (int id in ids)
    {
      XmlUtility.AddInnerTextNode(idsNode, "id", id.ToString());
    }

    scoreDoc.AppendChild(idsNode);

    SaveManager.UpdateFile(SaveManager.recordsDirectory + "YourScores.xml", scoreDoc);
    // Writes this file and any other queued documents immediately.
    SaveManager.SaveAllFiles();
  }
}
