using UnityEngine;
using TordeRel;

[AddComponentMenu("TordeRel/RestoreInitialScale")]
public class RestoreInitialScale : MonoBehaviour {

	// Use this for initialization
	void Start () {
		initialScale = transform.localScale;
	}
	
	// Update is called once per frame
	void Update () {
		// Reapplies the start scale every frame, undoing scale changes made elsewhere before this
		// Update.
		transform.localScale = initialScale;
	}
    Vector3 initialScale;
}
