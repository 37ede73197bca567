/*
 * Base for the ghost lookups. Subclasses set the URL and parameters, and GetServerGhostData reads
 * the fields under each data element of the first response element into one CompleteGhostData. It
 * returns that object unfilled if the request failed or the body is empty.
 */
using System;
using UnityEngine;
using System.Xml;

public abstract class DemonGetGhostRequest : NetworkGetRequest
{
	// Constants
	public const string k_ghostVersionTag = "version";


	// Methods
	protected DemonGetGhostRequest() { }
	public CompleteGhostData GetServerGhostData()
	{
		CompleteGhostData ghostData = new CompleteGhostData();
		if (!ConfirmSuccessfulCompletion())
		{
			return ghostData;
		}

		string text = m_www.text;
		if (text == string.Empty)
		{
			return ghostData;
		}

		XmlDocument doc = new XmlDocument();
		doc.XmlResolver = null;
		doc.LoadXml(text);

		XmlNode response = doc.GetElementsByTagName("response")[0];

		// All data elements fill the same object, so when several arrive each field keeps the last
		// value seen; unknown tags are ignored.
		foreach (XmlNode node in response.ChildNodes)
		{
			if (node.Name != "data")
			{
				continue;
			}
			foreach (XmlNode child in node.ChildNodes)
			{
				switch (child.Name)
				{
				case "Name":
					{
						ghostData.name = child.InnerText;
						break;
					}
				case "RandomSpawnCount":
					{
						// Non-numeric text makes Convert.ToInt32 throw, which ends the parse.
						ghostData.randomSpawnCount = Convert.ToInt32(child.InnerText);
						break;
					}
				case "KillCount":
					{
						ghostData.killCount = Convert.ToInt32(child.InnerText);
						break;
					}
				case "GhostId":
					{
						ghostData.ghostId = Convert.ToInt32(child.InnerText);
						break;
					}
				case "GhostData":
					{
						ghostData.ghostXml = child.InnerText;
						break;
					}
				default:
					{
						break;
					}
				}
			}
		}
		return ghostData;
	}


	// Properties
	public override string description { get { return "...Fetching Relic Wraith..."; } }
}
