/*
 * Requests a ghost by haunted floor, sending the floor string as given plus a fixed version value.
 * DemonGetGhostRequest parses the reply.
 */
using UnityEngine;

public class DemonGetGhostByFloorRequest : DemonGetGhostRequest
{
	// Constants
	public const string k_hauntedFloorParameterTag = "hauntedFloor";


	// Methods
	public DemonGetGhostByFloorRequest(string hauntedFloor)
	{
		AddOrReplaceUrlParameter(k_hauntedFloorParameterTag, hauntedFloor);
		AddOrReplaceUrlParameter(k_ghostVersionTag, "3/1/2020");
	}


	// Properties
	protected override string baseUrl { get { return "http://game-server.example/server/api/spawn_ghost.xml"; } }
}
