/*
 * Hides its object at start when the easter world cheat is off or the app is a demo version.
 */
using UnityEngine;
using TordeRel;

public class DisableIfEasterworldIsDisabled : MonoBehaviour {
	void Start() {
		Cheat cheats = SingletonMonoBehaviour<Cheat>.Instance;
		bool disable = cheats.easterworld == Cheat.State.Off || BridgeConstructorApplication.Instance.isDemoVersion;
		gameObject.SetActive(!disable);
	}
}
