/*
 * Writes a one-element XML document in the binary save format and reads it back, then damages the
 * main file and later its backup to check which copy the loader reads, and that it returns null
 * once neither decodes.
 */
using System.IO;
using System.Xml;
using Xunit;

public class SaveFileTests
{
  private static string NewPath() => Path.Combine(UnityEngine.Application.persistentDataPath, Path.GetRandomFileName());

  private static XmlDocument Document(string value)
  {
    XmlDocument document = XmlUtility.CreateXmlDocument();
    XmlNode root = document.CreateElement("Dungeon");
    XmlUtility.AddInnerTextNode(root, "gameId", value);
    document.AppendChild(root);
    return document;
  }

  [Fact]
  public void BinarySaveLoadsBackAndFallsBackToTheBackupFile()
  {
    string path = NewPath();
    XmlUtility.SaveXmlDocumentAsBinary(path, Document("42"));
    Assert.Equal("42", XmlUtility.LoadXmlDocumentFromBinary(path).GetElementsByTagName("gameId")[0].InnerText);

    // A damaged main file is read from the backup that the save wrote first.
    File.WriteAllText(path, "not base64");
    Assert.Equal("42", XmlUtility.LoadXmlDocumentFromBinary(path).GetElementsByTagName("gameId")[0].InnerText);

    // With both copies undecodable, the loader has no copy left to read.
    File.WriteAllText(path + SaveManager.k_backupSuffix, "not base64");
    Assert.Null(XmlUtility.LoadXmlDocumentFromBinary(path));
  }
}
