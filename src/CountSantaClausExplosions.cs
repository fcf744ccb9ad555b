/*
 * Increments the player profile's Winterworld Santa Claus explosion counter each time the ancestor
 * Explosion fires, listening only while enabled.
 */
using UnityEngine;
using TordeRel;

public class CountSantaClausExplosions : MonoBehaviour {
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
		SingletonMonoBehaviour<PlayerProfile>.Instance.IncrementWinterworldSantaClausExplosionCount();
	}
}
