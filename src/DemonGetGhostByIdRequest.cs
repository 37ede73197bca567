/*
 * Requests one ghost by its integer id. Unlike the floor and level requests, it adds no version
 * parameter; DemonGetGhostRequest parses the reply.
 */
using UnityEngine;

public class DemonGetGhostByIdRequest : DemonGetGhostRequest
{
	// Constants
	public const string k_ghostIdParameterTag = "ghostId";


	// Methods
	public DemonGetGhostByIdRequest(int ghostId)
	{
		AddOrReplaceUrlParameter(k_ghostIdParameterTag, ghostId);
	}


	// Properties
	protected override string baseUrl { get { return "http://game-server.example/server/api/spawn_ghost_by_id.xml"; } }
}
