using System;
using System.IO;
using System.Text;
using System.Xml;
using UnityEngine;

/// <summary>
/// Various XML manipulations that might be helpful.
/// </summary>
public class XmlUtility
{
	/// <summary>
	/// Adds an attribute to an XML node.
	/// </summary>
	/// <param name="node">The node receiving the attribute.</param>
	/// <param name="attributeName">The attribute name.</param>
	/// <param name="attributeValue">The attribute value.</param>
	/// <returns>The attribute that was added.</returns>
	public static XmlAttribute AddAttribute(XmlNode node, string attributeName, string attributeValue)
	{
		XmlAttribute attribute = node.OwnerDocument.CreateAttribute(attributeName);
		attribute.Value = attributeValue;
		node.Attributes.Append(attribute);
		return attribute;
	}

	/// <summary>
	/// Creates a new node containing the given text, and adds it to the given node.
	/// </summary>
	/// <param name="node">The node receiving a new node.</param>
	/// <param name="nodeName">The new node's name.</param>
	/// <param name="nodeValue">The text the new node will contain.</param>
	/// <returns>The new node with the text inside of it.</returns>
	public static XmlNode AddInnerTextNode(XmlNode node, string nodeName, string nodeValue)
	{
		XmlNode newNode = node.OwnerDocument.CreateElement(nodeName);
		newNode.InnerText = nodeValue;
		node.AppendChild(newNode);
		return newNode;
	}

	/// <summary>
	/// Creates a new XMLDocument with the appropriate XML declaration.
	/// </summary>
	/// <returns>The new XML document.</returns>
	public static XmlDocument CreateXmlDocument()
	{
		XmlDocument xmldoc = new XmlDocument();

		XmlNode docNode = xmldoc.CreateXmlDeclaration("1.0", "UTF-8", null);
		xmldoc.AppendChild(docNode);

		return xmldoc;
	}

	/// <summary>
	/// Encodes the XmlDocument and writes it as a base64 string to a backup file, then copies it to the given path.
	/// </summary>
	/// <param name="fullPathAndFileName">The path on which to save the document.</param>
	/// <param name="document">The XML document to save.</param>
	public static void SaveXmlDocumentAsBinary(string fullPathAndFileName, XmlDocument document)
	{
		// The backup file is written first and then copied over the main path, so a failed write
		// leaves the previous main file untouched.
		using (BinaryWriter writer = new BinaryWriter(File.Open(fullPathAndFileName + SaveManager.k_backupSuffix, FileMode.Create)))
		{
			// BinaryWriter.Write(string) adds a length prefix. LoadXmlDocumentFromBinary reads it
			// back with ReadString.
			writer.Write(Convert.ToBase64String(Encoding.UTF8.GetBytes(document.OuterXml)));
			writer.Close();
		}	

		File.Copy(fullPathAndFileName + SaveManager.k_backupSuffix, fullPathAndFileName, true);
	}

	/// <summary>
	/// Loads an XmlDocument that has been saved to a binary (base64) file on the disk.
	/// </summary>
	/// <param name="fullPathAndFileName">The path to the file.</param>
	/// <returns>The XML document, or null if this file is unusable.</returns>
	public static XmlDocument LoadXmlDocumentFromBinary(string fullPathAndFileName)
	{
		XmlDocument collapsedXml = null;

		byte[] data;
		try
		{
			// Any exception here, whether from I/O, bad base64 or malformed XML, falls through to
			// the backup file.
			using (BinaryReader reader = new BinaryReader(File.Open(fullPathAndFileName, FileMode.Open)))
			{
				data = Convert.FromBase64String(reader.ReadString());
				collapsedXml = new XmlDocument();
				// A null resolver stops the XML from fetching external entities or DTDs while
				// loading.
				collapsedXml.XmlResolver = null;
				collapsedXml.LoadXml(Encoding.UTF8.GetString(data));
				reader.Close();
			}
		}
		// Catch if there was an exception that prevented a valid load attempt.
		catch
		{
			Debug.Log("Error in " + fullPathAndFileName + ", attempting backup file.");

			try
			{
				using (BinaryReader reader = new BinaryReader(File.Open(fullPathAndFileName + SaveManager.k_backupSuffix, FileMode.Open)))
				{

					data = Convert.FromBase64String(reader.ReadString());
					collapsedXml = new XmlDocument();
					collapsedXml.XmlResolver = null;
					collapsedXml.LoadXml(Encoding.UTF8.GetString(data));
					reader.Close();
				}
			}
			// Catch if the backup file was unusable.
			catch
			{
				Debug.Log("Error in " + fullPathAndFileName + SaveManager.k_backupSuffix + ", file is unusable.");
				// Returns null only when both the main file and the backup fail to load.
				return null;
			}
		}

		return collapsedXml;
	}
}
