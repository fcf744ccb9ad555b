/*
 * A component whose editor gizmo callback draws nothing.
 */
using UnityEngine;

public class BridgeStart : MonoBehaviour {
	void OnDrawGizmos() {
	}
}
