/*
 * Fetches leaderboard entries. The no-argument and rank-range constructors add the fixed version
 * value, while the id constructor sends only the id. GetHighScores parses each data element into a
 * HighScore and keeps only entries with a positive score. It returns an empty list if the request
 * failed or the body was empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;

public class HighScore
{
	public int id = 0;
	public int rank = 0;
	public string name = string.Empty;
	public int score = 0;
	/// <summary>
	/// Stays 1 when an entry has no cycle element; other fields keep their zero or empty defaults.
	/// </summary>
	public int cycle = 1;
	public string location = string.Empty;
	public string version = string.Empty;
}

public class DemonGetHighScoresRequest : NetworkGetRequest
{
	// Constants
	public const string k_idParameterTag = "id";
	public const string k_rankStartParameterTag = "rankStart";
	public const string k_rankEndParameterTag = "rankEnd";
	public const string k_versionParameterTag = "version";


	// Methods
	public DemonGetHighScoresRequest()
	{
		AddOrReplaceUrlParameter(k_versionParameterTag, "3/1/2020");
	}
	public DemonGetHighScoresRequest(int id)
	{
		AddOrReplaceUrlParameter(k_idParameterTag, id);
	}
	public DemonGetHighScoresRequest(int rankStart, int rankEnd)
	{
		AddOrReplaceUrlParameter(k_rankStartParameterTag, rankStart);
		AddOrReplaceUrlParameter(k_rankEndParameterTag, rankEnd);
		AddOrReplaceUrlParameter(k_versionParameterTag, "3/1/2020");
	}
	public List<HighScore> GetHighScores()
	{
		List<HighScore> data = new List<HighScore>(500);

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
			HighScore score = new HighScore();
			foreach (XmlNode child in node.ChildNodes)
			{
				switch (child.Name)
				{
					// The id and version constants double as response element names, so changing
					// their text changes both the request and what is parsed.
					case k_idParameterTag:
						{
							score.id = Convert.ToInt32(child.InnerText);
							break;
						}
					case "name":
						{
							score.name = child.InnerText;
							break;
						}
					case "score":
						{
							score.score = Convert.ToInt32(child.InnerText);
							break;
						}
					case "cycle":
						{
							score.cycle = Convert.ToInt32(child.InnerText);
							break;
						}
					case "location":
						{
							score.location = child.InnerText;
							break;
						}
					case k_versionParameterTag:
						{
							score.version = child.InnerText;
							break;
						}
					case "rank":
						{
							score.rank = Convert.ToInt32(child.InnerText);
							break;
						}
					default:
						{
							break;
						}
				}
			}
			// Entries with score 0 or below, including ones whose score element was missing, are
			// dropped, so the list can be shorter than the number of data elements.
			if (score.score > 0)
			{
				data.Add(score);
			}
		}
		return data;
	}


	// Properties
	protected override string baseUrl { get { return "http://game-server.example/server/api/scores.xml"; } }
	public override string description { get { return "...Fetching High Scores..."; } }
}
