/*
 * Owns the on-disk layout for save slots and records, plus a write queue of XML documents.
 * UpdateFile records the latest document for a path, and SaveAllFiles writes every queued document
 * through XmlUtility and empties the queue. That happens when the app loses focus, on quit, and
 * whenever other code calls it. Both root folders sit under Application.persistentDataPath with a
 * version suffix. GenerateSaveGameSummaries reads each slot's Dungeon.xml into one summary per
 * slot.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

public class SaveManager : MonoBehaviour
{
  public static readonly string k_backupSuffix = ".bak";
  public static readonly int k_numberOfSaveSlots = 8;

  /// <summary>
  /// Pending writes keyed by full path; a later UpdateFile for the same path replaces the earlier
  /// document before it is written.
  /// </summary>
  protected static Dictionary<string, XmlDocument> m_filesToUpdate = new Dictionary<string, XmlDocument>();

  /// <summary>
  /// 0 means no slot is selected; valid slots are 1 to k_numberOfSaveSlots.
  /// </summary>
  public static int m_currentSaveSlot = 0;

  /// <summary>
  /// After GenerateSaveGameSummaries, index i - 1 holds slot i.
  /// </summary>
  public static List<SaveGameSummary> m_saveGameSummaries = new List<SaveGameSummary>(k_numberOfSaveSlots);

  public static string baseSaveDirectory
  {
    get
    {
      return Application.persistentDataPath + "/Save" + convertedVersionNumber + "/";
    }
  }

  public static string convertedVersionNumber
  {
    get
    {
      // Replaces each slash with an underscore, then removes every occurrence of 20, giving the
      // suffix used in both root folder names.
      string convertedString = "_" + "3/2/2020";

      convertedString = convertedString.Replace("/", "_");
      convertedString = convertedString.Replace("20", string.Empty);

      return convertedString;
    }
  }

  public static int currentSaveSlot
  {
    get
    {
      return m_currentSaveSlot;
    }

    set
    {
      // Values outside 1 to k_numberOfSaveSlots fall back to 0; for example, 9 with 8 slots
      // selects no slot.
      if (value >= 1 && value <= k_numberOfSaveSlots)
      {
        m_currentSaveSlot = value;
      }
      else
      {
        m_currentSaveSlot = 0;
      }
    }
  }

  public static string recordsDirectory
  {
    get
    {
      return Application.persistentDataPath + "/Records" + convertedVersionNumber + "/";
    }
  }

  public static string saveDirectory
  {
    get
    {
      // The folder name is the slot number; VerifyDirectoryStructure creates folders 1 to
      // k_numberOfSaveSlots.
      return baseSaveDirectory + currentSaveSlot + "/";
    }
  }

  public static List<SaveGameSummary> saveGameSummaries
  {
    get
    {
      return m_saveGameSummaries;
    }
  }

  public void OnApplicationFocus(bool focusStatus)
  {
    // Queued writes are flushed whenever the app loses focus.
    if (focusStatus == false)
    {
      SaveAllFiles();
    }
  }

  public void OnApplicationQuit()
  {
    SaveAllFiles();
    // Backups are removed only after the final save has been written.
    DeleteBackupFiles();
  }

  public static bool AnyValidSaveGame()
  {
    foreach (SaveGameSummary saveInfo in m_saveGameSummaries)
    {
      if (saveInfo.isValid == true)
      {
        return true;
      }
    }

    return false;
  }

  public static void DeleteBackupFiles()
  {
    // The slot folder is cleaned only when a slot is selected; the records folder always is. Both
    // folders must exist, since GetFiles throws DirectoryNotFoundException otherwise.
    if (currentSaveSlot > 0 && currentSaveSlot <= k_numberOfSaveSlots)
    {
      DirectoryInfo dirInfo = new DirectoryInfo(saveDirectory);
      foreach (var file in dirInfo.GetFiles("*.bak"))
      {
        file.Delete();
      }
    }

    DirectoryInfo dirInfo2 = new DirectoryInfo(recordsDirectory);
    foreach (var file in dirInfo2.GetFiles("*.bak"))
    {
      file.Delete();
    }
  }

  public static void GenerateSaveGameSummaries()
  {
    // Rebuilt each time with exactly one entry per slot, so index i - 1 is slot i.
    m_saveGameSummaries = new List<SaveGameSummary>(k_numberOfSaveSlots);

    for (int i = 1; i <= k_numberOfSaveSlots; ++i)
    {
      SaveGameSummary newSummary = new SaveGameSummary();

      if (File.Exists(baseSaveDirectory + i + "/Dungeon.xml"))
      {
        XmlDocument dungeonDoc = XmlUtility.LoadXmlDocumentFromBinary(baseSaveDirectory + i + "/Dungeon.xml");
        // An unreadable file yields an empty summary, so later slots keep their positions.
        if (dungeonDoc == null)
        {
          m_saveGameSummaries.Add(new SaveGameSummary());
          continue;
        }

        XmlNode dungeonNode = dungeonDoc.GetElementsByTagName("Dungeon")[0];
        bool playerAlive = false;
        bool playerWinner = false;

        foreach (XmlNode dungeonValueNode in dungeonNode.ChildNodes)
        {
          switch (dungeonValueNode.Name)
          {
            case "activeLevelDisplayName":
              newSummary.activeLevelDisplayName = dungeonValueNode.InnerText;
              break;
            case "playerAlive":
              string szAlive = dungeonValueNode.InnerText;
              // Only the exact lowercase text true counts, here and for playerWinner below.
              if (szAlive == "true")
              {
                playerAlive = true;
              }
              break;
            case "playerLevel":
              // A non-numeric value makes Convert.ToInt32 throw a FormatException.
              newSummary.playerLevel = System.Convert.ToInt32(dungeonValueNode.InnerText);
              break;
            case "relicName":
              newSummary.relicName = dungeonValueNode.InnerText;
              break;
            case "playerName":
              newSummary.playerName = dungeonValueNode.InnerText;
              break;
            case "playerWinner":
              string szWinner = dungeonValueNode.InnerText;
              if (szWinner == "true")
              {
                playerWinner = true;
              }
              break;
            case "winnerCycle":
              newSummary.winnerCycle = System.Convert.ToInt32(dungeonValueNode.InnerText);
              break;
          }
        }

        // Applied after the loop, so it overrides any stored level name whatever the element
        // order; a stored winnerCycle of 1 shows as 2.
        if (playerWinner)
        {
          newSummary.activeLevelDisplayName = "Womb";
          newSummary.winnerCycle++;
        }

        // A slot whose player is not alive is listed as empty, as is a slot without Dungeon.xml.
        if (playerAlive)
        {
          m_saveGameSummaries.Add(newSummary);
        }
        else
        {
          m_saveGameSummaries.Add(new SaveGameSummary());
        }

        continue;
      }

      m_saveGameSummaries.Add(new SaveGameSummary());
    }
  }

  public static void SaveAllFiles()
  {
    foreach (KeyValuePair<string, XmlDocument> entry in m_filesToUpdate)
    {
      XmlUtility.SaveXmlDocumentAsBinary(entry.Key, entry.Value);
    }

    // Cleared after writing, so each document is written once per UpdateFile.
    m_filesToUpdate.Clear();
  }

  /// <summary>
  /// Creates the base folder, slot folders 1 to k_numberOfSaveSlots and the records folder,
  /// skipping any that already exist.
  /// </summary>
  public static void VerifyDirectoryStructure()
  {
    if (Directory.Exists(baseSaveDirectory) == false)
    {
      Directory.CreateDirectory(baseSaveDirectory);
    }

    for (int i = 1; i <= k_numberOfSaveSlots; ++i)
    {
      if (Directory.Exists(baseSaveDirectory + i + "/") == false)
      {
        Directory.CreateDirectory(baseSaveDirectory + i + "/");
      }
    }

    if (Directory.Exists(recordsDirectory) == false)
    {
      Directory.CreateDirectory(recordsDirectory);
    }
  }

  public static void UpdateFile(string fullPathAndFileName, XmlDocument data)
  {
    // Stores the document reference itself, so changes made to it before SaveAllFiles are written
    // too.
    if (m_filesToUpdate.ContainsKey(fullPathAndFileName))
    {
      m_filesToUpdate[fullPathAndFileName] = data;
    }
    else
    {
      m_filesToUpdate.Add(fullPathAndFileName, data);
    }
  }
}
