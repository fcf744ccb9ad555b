/*
 * Hides the banner at start when the app says not to show it or disables SlopeMania; nothing
 * happens without an application instance.
 */
using UnityEngine;

public class DisableSlopeManiaBanner : MonoBehaviour {
	void Start() {
		if (SingletonMonoBehaviour<TordeRelApplication>.DoesInstanceExist()) {
			BridgeConstructorApplication app = BridgeConstructorApplication.Instance;
			if (!app.showSlopeManiaBannerInStartMenu || app.disableSlopeMania) {
				gameObject.SetActive(false);
			}
		}
	}
}
