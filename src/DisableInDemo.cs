/*
 * Hides its object at start in demo builds; when no application instance exists, the object stays
 * as it is.
 */
using UnityEngine;

public class DisableInDemo : MonoBehaviour {
	void Start() {
		if (SingletonMonoBehaviour<TordeRelApplication>.DoesInstanceExist()) {
			BridgeConstructorApplication app = BridgeConstructorApplication.Instance;
			if (app.isDemoVersion) {
				gameObject.SetActive(false);
			}
		}
	}
}
