/*
 * Fetches spawn and kill counts for a list of score ids. The constructor joins the ids into one
 * comma-separated parameter. After the request completes, GetGhostStats builds one GhostStats per
 * data element of the response. It returns an empty list if the request failed or returned no
 * text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;

public class GhostStats
{
	public string name = string.Empty;
	public int spawnCount = 0;
	public int killCount = 0;
}

public class DemonGetGhostStatsRequest : NetworkGetRequest
{
	// Constants
	public const string k_scoreIdsParameterTag = "scoreIds";
	public const string k_versionParameterTag = "version";


	// Methods
	public DemonGetGhostStatsRequest(List<int> scoreIds)
	{
		// For ids [4, 9, 12] the loop yields "4,9,12". The first flag keeps a comma off the front,
		// and an empty list sends an empty string.
		string ids = string.Empty;
		bool first = true;
		foreach (var id in scoreIds)
		{
			if (!first)
			{
				ids += ",";
			}
			else
			{
				first = false;
			}
			ids += id.ToString();
		}
		AddOrReplaceUrlParameter(k_scoreIdsParameterTag, ids);
		AddOrReplaceUrlParameter(k_versionParameterTag, "3/1/2020");
	}
	public List<GhostStats> GetGhostStats()
	{
		List<GhostStats> data = new List<GhostStats>(50);

		if (!ConfirmSuccessfulCompletion())
		{
			return data;
		}

		string text = m_www.text;
		if (text == string.Empty)
		{
			return data;
		}

		XmlDocument doc = new XmlDocument();
		doc.XmlResolver = null;
		doc.LoadXml(text);

		XmlNode response = doc.GetElementsByTagName("response")[0];

		foreach (XmlNode node in response.ChildNodes)
		{
			if (node.Name != "data")
			{
				continue;
			}
			// A GhostStats is added for every data element, even one with no recognised children,
			// which keeps its empty name and zero counts.
			GhostStats stats = new GhostStats();
			foreach (XmlNode child in node.ChildNodes)
			{
				switch (child.Name)
				{
					case "Name":
						{
							stats.name = child.InnerText;
							break;
						}
					case "RandomSpawnCount":
						{
							stats.spawnCount = Convert.ToInt32(child.InnerText);
							break;
						}
					case "KillCount":
						{
							stats.killCount = Convert.ToInt32(child.InnerText);
							break;
						}
					default:
						{
							break;
						}
				}
			}
			data.Add(stats);
		}
		return data;
	}


	// Properties
	protected override string baseUrl { get { return "http://game-server.example/server/api/get_ghost_stats.xml"; } }
	public override string description { get { return "...Fetching Ghost Stats..."; } }
}
