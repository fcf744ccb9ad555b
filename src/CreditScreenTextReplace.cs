/*
 * On start, overwrites the attached text mesh, if any, with a fixed credits caption.
 */
using UnityEngine;

public class CreditScreenTextReplace : MonoBehaviour {

	// Use this for initialization
	void Start () {
        tk2dTextMesh tm = GetComponent<tk2dTextMesh>();
        if (tm) {
            tm.text = "in cooperation with:";
            tm.Commit();
        }
	}
}
