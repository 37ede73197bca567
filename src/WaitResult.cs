/*
 * Finishes after a given number of seconds by subtracting each frame's delta time on every Process
 * call.
 */
using UnityEngine;

public class WaitResult : Result {
	public WaitResult(float timeRequired) {
		m_timeRequired = timeRequired;
	}
	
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
		m_timeRequired -= Time.deltaTime;
		
		// Done once the remaining time is zero or less; a zero or negative start finishes on the
		// first call.
		if(m_timeRequired > 0) {
			return false;
		}
		
		return true;
	}
	
	private float m_timeRequired;
}
