/*
 * Handles using a portal. A victory portal calls Demon.Victory; any other portal is activated
 * through its own Use call. Either way, processing finishes in one call.
 */
using UnityEngine;

public class PortalResult : Result
{
	protected Portal m_portal;
	protected Entity m_source;

	public PortalResult(Entity source, Portal portal)
	{
		m_portal = portal;
		m_source = source;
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
			return false;
		}
	}

	public override bool Process()
	{
		if (m_portal.victoryPortal == true)
		{
			Demon.Victory();
		}
		else
		{
			m_portal.Use();
		}

		return true;
	}
}
