/*
 * Declares a Unity component type whose only member is an empty public constructor.
 */
using UnityEngine;

public class BookOfErimhulTest : MonoBehaviour {
	public BookOfErimhulTest() {
	}
}
