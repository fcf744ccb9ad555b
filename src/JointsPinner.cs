/*
 * Draws a "Pin Joints" toggle bound to the static BridgeJoint.pinAllJoints flag, only while the
 * Cheat GUI flag is set and the bridge simulation is not running.
 */
using UnityEngine;
using TordeRel;

public class JointsPinner : MonoBehaviour
{
    bool isVisible
    {
        get { return !BridgeController.Instance.isSimulationRunning; }
    }

    void OnGUI()
    {
        if (!Cheat.Instance.isGuiVisible) { return; }

        if (!isVisible) {
            return;
        }

        float xMultiplier = StuntsScreen.GetXFactor ();

        Rect rect = new Rect(Screen.width * 0.75f, 0.0f, 200.0f * xMultiplier, 40.0f);

        BridgeJoint.pinAllJoints = GUI.Toggle(rect, BridgeJoint.pinAllJoints, "Pin Joints");
    }
}
