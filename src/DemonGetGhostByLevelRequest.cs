/*
 * Requests a ghost by level, sending level, offset and a fixed version value as URL parameters.
 * DemonGetGhostRequest parses the reply.
 */
using UnityEngine;

public class DemonGetGhostByLevelRequest : DemonGetGhostRequest
{
	// Constants
	public const string k_ghostLevelParameterTag = "ghostLevel";
	/// <summary>
	/// This text is sent as the URL key, capital S included, so changing it changes the request.
	/// </summary>
	public const string k_ghostLevelOffsetParameterTag = "offSet";


	// Methods
	public DemonGetGhostByLevelRequest(int level, int offset)
	{
		AddOrReplaceUrlParameter(k_ghostLevelParameterTag, level);
		AddOrReplaceUrlParameter(k_ghostLevelOffsetParameterTag, offset);
		AddOrReplaceUrlParameter(k_ghostVersionTag, "3/1/2020");
	}


	// Properties
	protected override string baseUrl { get { return "http://game-server.example/server/api/spawn_ghost_by_level.xml"; } }
}
