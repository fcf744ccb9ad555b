/*
 * When the ancestor Explosion fires, vehicle sounds are stopped and the code waits one physics
 * step. It then spawns the prefab here, propels vehicles from the grandparent object and plays the
 * exploded sound.
 */
using UnityEngine;
using System.Collections;
using TordeRel;

public class ExplodeSantaClaus : MonoBehaviour {
	public GameObject prefab;

	Explosion explosion;


	void Awake() {
		explosion = gameObject.FindFirstInAncestors<Explosion>();
	}

	void OnEnable() {
		explosion.Exploded += OnExploded;
	}

	void OnDisable() {
		explosion.Exploded -= OnExploded;
	}

	void OnExploded() {
		StartCoroutine(AsyncExplode());
	}

	IEnumerator AsyncExplode() {
		SingletonMonoBehaviour<BridgeController>.Instance.StopVehicleSounds();
		yield return new WaitForFixedUpdate();
		ExplodeVehicle();
	}

	void ExplodeVehicle() {
		Instantiate(prefab, transform.position, Quaternion.identity);
		// This object is expected to sit two levels below the vehicle root, which is what gets
		// propelled.
		GameObject vehicle = transform.parent.parent.gameObject;
		ExplodeTankWaggon.PropelVehicles(vehicle);
		SingletonMonoBehaviour<BridgeController>.Instance.PlayVehicleExplodedSound(transform);
	}
}
