/*
 * Hides its object at start when the winter world cheat is off or the app is a demo version.
 */
using UnityEngine;
using TordeRel;

public class DisableIfWinterworldIsDisabled : MonoBehaviour {
	void Start() {
		Cheat cheats = SingletonMonoBehaviour<Cheat>.Instance;
		bool disable = cheats.winterworld == Cheat.State.Off || BridgeConstructorApplication.Instance.isDemoVersion;
		gameObject.SetActive(!disable);
	}
}
