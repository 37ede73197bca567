/*
 * Keeps two static lists of demon names in the Codex Daemonium: a personal one saved in the save
 * directory and a shared one saved in the records directory. Whenever a name is added, the
 * matching XML file is rewritten. IsInActiveCodex answers from whichever list the option selects.
 * FindAllDemons and FindAllCallableDemons build level-ordered lists from the Character prefabs and
 * cache them until Release.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Linq;
using System.Xml;

public class DemonReference
{
  /// <summary>
  /// Names in the order they were added; FindAllCallableDemons also uses this list as its filter.
  /// </summary>
  protected static LinkedList<string> m_characterCodex = new LinkedList<string>();

  protected static LinkedList<string> m_sharedCodex = new LinkedList<string>();

  /// <summary>
  /// Cached results of FindAllDemons and FindAllCallableDemons. Null means the list is not built
  /// yet, and only Release sets them back to null.
  /// </summary>
  protected static List<Character> m_allDemons = null;

  protected static List<Character> m_allCallableDemons = null;


  public static void AddToCodex(Character demon, bool announce)
  {
    bool addedToCharacterCodex = false;
    bool addedToSharedCodex = false;

    // A name already in a list is skipped, so this path adds no duplicates and rewrites only the
    // files whose lists changed.
    if (m_characterCodex.Contains(demon.defaultName) == false)
    {
      AddToCharacterCodex(demon);

      addedToCharacterCodex = true;
    }

    if (m_sharedCodex.Contains(demon.defaultName) == false)
    {
      AddToSharedCodex(demon);

      addedToSharedCodex = true;
    }

    if (announce == true)
    {
      // Only an addition to the list the current option uses is announced, so Spoiler announces
      // nothing. A name new to both lists under Solo gets only the personal message.
      if (addedToCharacterCodex == true && OptionManager.codexDaemonium.currentSetting == (int) CodexDaemoniumOption.Setting.Solo)
      {
        MessageLog.AddMessage(GrammarUtility.Capitalize(demon.defaultName) + " was added to your personal Codex Daemonium.",
                              MessageColor.VeryGood);
      }
      else if (addedToSharedCodex == true && OptionManager.codexDaemonium.currentSetting == (int) CodexDaemoniumOption.Setting.Shared)
      {
        MessageLog.AddMessage(GrammarUtility.Capitalize(demon.defaultName) + " was added to your shared Codex Daemonium.",
                              MessageColor.VeryGood);
      }
    }
  }

  protected static void AddToCharacterCodex(Character demon)
  {
    m_characterCodex.AddLast(demon.defaultName);

    // Rewrites the whole file from the full list each time, as a Names element with one name child
    // per entry.
    XmlDocument xmlDocument = XmlUtility.CreateXmlDocument();

    XmlNode namesNode = xmlDocument.CreateElement("Names");
    foreach (string name in m_characterCodex)
    {
      XmlUtility.AddInnerTextNode(namesNode, "name", name);
    }

    xmlDocument.AppendChild(namesNode);

    SaveManager.UpdateFile(SaveManager.saveDirectory + "YourCodexDaemonium.xml", xmlDocument);
  }

  protected static void AddToSharedCodex(Character demon)
  {
    m_sharedCodex.AddLast(demon.defaultName);

    XmlDocument xmlDocument = XmlUtility.CreateXmlDocument();

    XmlNode namesNode = xmlDocument.CreateElement("Names");
    foreach (string name in m_sharedCodex)
    {
      XmlUtility.AddInnerTextNode(namesNode, "name", name);
    }

    xmlDocument.AppendChild(namesNode);

    SaveManager.UpdateFile(SaveManager.recordsDirectory + "SharedCodexDaemonium.xml", xmlDocument);
  }

  public static void DumpCharacterCodex()
  {
    // Clears only the personal codex and writes an empty Names file; the shared codex and the
    // cached lists stay as they were.
    m_characterCodex = new LinkedList<string>();

    XmlDocument xmlDocument = XmlUtility.CreateXmlDocument();

    XmlNode namesNode = xmlDocument.CreateElement("Names");

    xmlDocument.AppendChild(namesNode);

    SaveManager.UpdateFile(SaveManager.saveDirectory + "YourCodexDaemonium.xml", xmlDocument);
  }

  public static void FindAllDemons(out List<Character> allDemons)
  {
    if (m_allDemons != null)
    {
      // Returns a copy, so callers can change their list without touching the cache.
      allDemons = new List<Character>(m_allDemons);

      return;
    }

    Character[] tempAllCharacters = Resources.LoadAll<Character>("Prefabs/Character");

    allDemons = new List<Character>(tempAllCharacters.Length);

    foreach (Character character in tempAllCharacters)
    {
      if (character.GetComponent<Captureable>() == null)
      {
        continue;
      }

      allDemons.Add(character);
    }

    // OrderBy is stable, so demons with the same currentLevel keep their load order.
    allDemons = allDemons.OrderBy(character => character.GetComponent<Attributes>().currentLevel).ToList();

    m_allDemons = new List<Character>(allDemons);
  }

  public static void FindAllCallableDemons(out List<Character> allCallableDemons)
  {
    if (m_allCallableDemons != null)
    {
      allCallableDemons = new List<Character>(m_allCallableDemons);

      return;
    }

    Character[] tempAllCharacters = Resources.LoadAll<Character>("Prefabs/Character");

    allCallableDemons = new List<Character>(tempAllCharacters.Length);

    foreach (Character potentialCallableDemon in tempAllCharacters)
    {
      if (potentialCallableDemon.GetComponent<Captureable>() == null)
      {
        continue;
      }

      if (potentialCallableDemon.unique == true)
      {
        continue;
      }

      // Uses the personal codex as it stands when the cache is built, so names added later appear
      // only after Release clears the cache.
      if (m_characterCodex.Contains(potentialCallableDemon.defaultName) == false)
      {
        continue;
      }

      allCallableDemons.Add(potentialCallableDemon);
    }

    allCallableDemons = allCallableDemons.OrderBy(character => character.GetComponent<Attributes>().currentLevel).ToList();

    m_allCallableDemons = new List<Character>(allCallableDemons);
  }

  public static bool IsInActiveCodex(Character demon)
  {
    if (demon == null)
    {
      return false;
    }

    switch (OptionManager.codexDaemonium.currentSetting)
    {
      case (int) CodexDaemoniumOption.Setting.Solo:
        return m_characterCodex.Contains(demon.defaultName);

      case (int) CodexDaemoniumOption.Setting.Shared:
        return m_sharedCodex.Contains(demon.defaultName);

      case (int) CodexDaemoniumOption.Setting.Spoiler:
        return true;

      default:
        Debug.LogError("DemonReference.IsInActiveCodex(): Unexpected value for Codex Daemonium option setting.");
        return false;
    }
  }

  public static void LoadCodexes()
  {
    // Both loads run after SaveManager.SaveAllFiles and replace the in-memory lists with the file
    // contents, or with empty lists when a file is absent.
    SaveManager.SaveAllFiles();

    LoadCharacterCodex();
    LoadSharedCodex();
  }

  protected static void LoadCharacterCodex()
  {
    // Always clear the list (even if theres no codex on disk)
    // So new games dont have any entries.
    m_characterCodex = new LinkedList<string>();

    if (System.IO.File.Exists(SaveManager.saveDirectory + "YourCodexDaemonium.xml") == false)
    {
      return;
    }

    XmlDocument xmlDocument = XmlUtility.LoadXmlDocumentFromBinary(SaveManager.saveDirectory + "YourCodexDaemonium.xml");

    // Only the first Names element is read, and among its children only those named name are kept.
    XmlNode namesNode = xmlDocument.GetElementsByTagName("Names")[0];

    foreach (XmlNode node in namesNode.ChildNodes)
    {
      switch (node.Name)
      {
        case "name":            m_characterCodex.AddLast(node.InnerText); break;
      }
    }  
  }

  protected static void LoadSharedCodex()
  {
    m_sharedCodex = new LinkedList<string>();

    if (System.IO.File.Exists(SaveManager.recordsDirectory + "SharedCodexDaemonium.xml") == false)
    {
      return;
    }

    XmlDocument xmlDocument = XmlUtility.LoadXmlDocumentFromBinary(SaveManager.recordsDirectory + "SharedCodexDaemonium.xml");

    XmlNode namesNode = xmlDocument.GetElementsByTagName("Names")[0];

    foreach (XmlNode node in namesNode.ChildNodes)
    {
      switch (node.Name)
      {
        case "name":            m_sharedCodex.AddLast(node.InnerText); break;
      }
    }  
  }

  public static void Release()
  {
    // The next Find call rebuilds these lists from Resources.
    m_allDemons = null;
    m_allCallableDemons = null;

    Resources.UnloadUnusedAssets();
  }
}
