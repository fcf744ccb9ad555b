/*
 * Picks the bridge joint under a screen position. The point is projected onto the build plane and
 * the nearest joint position is looked up. The joint is accepted only inside the long-press
 * selection radius and when it is neither a building UI element nor grounded.
 */
using UnityEngine;

public class JointSelector : MonoBehaviour {
	GameInputController gameInputController;
	
	
	void Awake() {
		// Found once here; both plane projection and the radius test use this first
		// GameInputController in the scene.
		gameInputController = (GameInputController) FindObjectOfType(typeof(GameInputController));
	}

	internal bool TryToSelectJoint(Vector2 screenPosition, out BridgeJoint joint) {
		joint = null;
		if (!GetJointInsideScreenSelectionRadius(screenPosition, out joint)) {
			return false;
		}
		// The rejected joint stays assigned to the out parameter even though false is returned.
		if (joint.IsBuildingUIElement || joint.Grounded) {
			return false;
		}
		return true;
	}

	bool GetJointInsideScreenSelectionRadius(Vector2 screenPosition, out BridgeJoint joint) {
		joint = null;
		Vector2 nearestJointPosition = Vector2.zero;
		Vector2 positionInPlane = Vector2.zero;
		bool succeeded = gameInputController.GetPlanePosition(screenPosition, out positionInPlane);
		if (!succeeded) {
			return false;
		}
		succeeded = SingletonMonoBehaviour<BridgeController>.Instance.GetNearestJointPosition(positionInPlane, ref nearestJointPosition);
		if (!succeeded) {
			return false;
		}
		if (!gameInputController.IsJointInsideLongPressScreenSelectionRadius(nearestJointPosition, positionInPlane)) {
			return false;
		}
		joint = SingletonMonoBehaviour<BridgeController>.Instance.GetJointAt(nearestJointPosition);
		return true;
	}
}
