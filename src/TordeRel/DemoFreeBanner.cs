/*
 * Destroys its own object on awake unless the application is the demo version.
 */
using UnityEngine;

namespace TordeRel {
    public class DemoFreeBanner : MonoBehaviour {
	
	    void Awake() {
          if (!global::BridgeConstructorApplication.Instance.isDemoVersion) {
              Destroy(gameObject);
          }
	    }
    }
}
