/*
 * A component with an empty Start, so it does nothing at runtime.
 */
using UnityEngine;

public class CheckFontCharacters : MonoBehaviour {

	void Start() {
	}
}
