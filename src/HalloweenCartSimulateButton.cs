/*
 * In a Halloween region, reskins this button at Awake. It points the four sprite states at
 * Halloween sprite names, then switches the sprite to the new collection using the up-state name.
 * A button whose down sprite is the deactivated juggernaut sprite keeps a deactivated look in
 * every state.
 */
using UnityEngine;
using TordeRel;

public class HalloweenCartSimulateButton : MonoBehaviour
{
	[SerializeField]
	private tk2dSpriteCollectionData spriteCollectionData;

	private void Awake()
	{
		// Without a collection nothing changes, and the button keeps its existing sprites.
		if (!SingletonMonoBehaviour<Halloweenworld>.Instance.IsCurrentRegionOfWorld() || spriteCollectionData == null) {
			return;
		}

		var spriteButton = GetComponent<SpriteButton>();

		if (IsDeactivatedButton(spriteButton)) {
			spriteButton.down = "HalloweenSimulateButton_deactivated";
			spriteButton.up = "HalloweenSimulateButton_deactivated";
			spriteButton.disabled = "HalloweenSimulateButton_deactivated";
			spriteButton.over = "HalloweenSimulateButton_deactivated";
		} else {
			spriteButton.down = "HalloweenSimulateButton_pressed";
			spriteButton.up = "HalloweenSimulateButton_normal";
			spriteButton.disabled = "HalloweenSimulateButton_normal";
			spriteButton.over = "HalloweenSimulateButton_normal";
		}

		var sprite = GetComponent<tk2dSprite> ();
		sprite.SwitchCollectionAndSprite(spriteCollectionData, spriteCollectionData.GetSpriteIdByName(spriteButton.up));
	}

	private static bool IsDeactivatedButton(SpriteButton spriteButton) {
		return spriteButton.down == "buttons_small_juggernaut_deactivated";
	}
}
