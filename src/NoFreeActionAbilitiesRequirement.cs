/*
 * Unity component with empty Start and Update, so attaching it performs no work.
 */
using UnityEngine;

public class NoFreeActionAbilitiesRequirement : MonoBehaviour {
	void Start() {
	}
	
	void Update() {
	}
}
