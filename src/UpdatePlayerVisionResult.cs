/*
 * Refreshes the player party's sight once and finishes immediately, forcing the next frame.
 */
using UnityEngine;

public class UpdatePlayerVisionResult : Result {
	public override bool forceNextFrame {
		get { return true; }
	}
	public override bool heavy {
		get { return false; }
	}
	public override bool requiresPlayerInput {
		get { return false; }
	}
	
	public override bool Process() {
		Demon.player.UpdatePlayerPartySight();
		return true;
	}
}
