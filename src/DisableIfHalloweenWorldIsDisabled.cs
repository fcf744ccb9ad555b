/*
 * Hides its object at start when the Halloween world cheat is off or the app is a demo version.
 */
using UnityEngine;
using TordeRel;

public class DisableIfHalloweenWorldIsDisabled : MonoBehaviour {
	void Start() {
		Cheat cheats = SingletonMonoBehaviour<Cheat>.Instance;
		bool disable = cheats.halloweenworld == Cheat.State.Off || BridgeConstructorApplication.Instance.isDemoVersion;		
		gameObject.SetActive(!disable);
	}
}
