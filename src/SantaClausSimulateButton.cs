/*
 * In the Winterworld region, reskins the SpriteButton with Santa Claus sprites from the assigned
 * collection and then displays its new up sprite.
 */
using TordeRel;
using UnityEngine;

public class SantaClausSimulateButton : MonoBehaviour {
	[SerializeField] private tk2dSpriteCollectionData spriteCollectionData;


	void Awake() {
		// Outside Winterworld, or with no collection assigned, the button keeps its authored
		// sprites.
		if (!SingletonMonoBehaviour<Winterworld>.Instance.IsCurrentRegionOfWorld() || spriteCollectionData == null) {
			return;
		}

		var spriteButton = GetComponent<SpriteButton>();
		if (IsDeactivatedButton(spriteButton)) {
			spriteButton.down = "buttons_small_santaclaus_deactivated";
			spriteButton.up = "buttons_small_santaclaus_deactivated";
			spriteButton.disabled = "buttons_small_santaclaus_deactivated";
			spriteButton.over = "buttons_small_santaclaus_deactivated";
		} else {
			spriteButton.down = "buttons_small_santaclaus_active";
			spriteButton.up = "buttons_small_santaclaus_normal";
			spriteButton.disabled = "buttons_small_santaclaus_normal";
			spriteButton.over = "buttons_small_santaclaus_normal";
		}

		var spriteRenderer = GetComponent<tk2dSprite>();
		// Sprite ids are resolved by name in the new collection, so every name assigned above must
		// exist there.
		spriteRenderer.SwitchCollectionAndSprite(spriteCollectionData, spriteCollectionData.GetSpriteIdByName(spriteButton.up));
	}

	static bool IsDeactivatedButton(SpriteButton spriteButton) {
		// Deactivation is read from the authored down sprite, which is why this check runs before
		// down is overwritten.
		return spriteButton.down == "buttons_small_juggernaut_deactivated";
	}
}
