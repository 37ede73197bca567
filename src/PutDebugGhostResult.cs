/*
 * Uploads ghost XML data, tagged with the active level's name and the player's level, across
 * several frames. The first Process call finds the scene's NetworkRequestDisplay and starts the
 * request. Every call then advances the display and returns false until it reports completion. At
 * that point it logs the new ghost id or a failure and returns true.
 */
using UnityEngine;
using System.Xml;

public class PutDebugGhostResult : Result
{
	protected XmlNode m_ghostData;
	protected NetworkRequestDisplay m_networkRequestDisplay;

	public PutDebugGhostResult(XmlNode ghostData)
	{
		m_ghostData = ghostData;
	}

	public override bool forceNextFrame
	{
		get
		{
			return false;
		}
	}

	public override bool heavy
	{
		get
		{
			return false;
		}
	}

	public override bool requiresPlayerInput
	{
		get
		{
			return true;
		}
	}

	public override bool Process()
	{
		if (m_networkRequestDisplay == null)
		{
			m_networkRequestDisplay = GameObject.FindObjectOfType<NetworkRequestDisplay>();
			// With no display in the scene, the result logs an error and returns true without
			// sending anything.
			if (m_networkRequestDisplay == null)
			{
				Debug.LogError("PutDebugGhostResult.Process(): Could not find network request display!");
				return true;
			}

			DemonPutGhostRequest demonGhostRequest = new DemonPutGhostRequest();
			demonGhostRequest.InputData(Demon.activeLevel.displayName, Demon.player.attributes.currentLevel, m_ghostData);
			m_networkRequestDisplay.InitiateRequest(demonGhostRequest);
		}

		// Runs on every call, including the first, right after the request is started.
		if (m_networkRequestDisplay.ProcessFrame() == true)
		{
			if (m_networkRequestDisplay.request.status == NetworkRequestStatus.Success)
			{
				DemonPutGhostRequest demonGhostRequest = m_networkRequestDisplay.request as DemonPutGhostRequest;
				Debug.Log("PutDebugGhostResult.Process(): New ghost is id number " + demonGhostRequest.GetNewGhostId());
			}
			else
				Debug.LogError("PutDebugGhostResult.Process(): Request failed.");

			return true;
		}

		return false;
	}
}
