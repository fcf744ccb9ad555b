/*
 * In the Easter region, with a collection assigned, swaps the simulate button's sprite names for
 * bunny sprites and shows the new up sprite at once. A button whose down sprite is the deactivated
 * juggernaut sprite gets the deactivated bunny sprite in all four states. Any other button gets
 * the pressed sprite for down and the normal sprite for the rest.
 */
using UnityEngine;

public class EasterBunnySimulateButton : MonoBehaviour
{
  [SerializeField]
  private tk2dSpriteCollectionData spriteCollectionData = null;

	void Awake()
	{
	    // Outside the Easter region, or without a collection, the button keeps its existing
	    // sprites.
	    if (!TordeRel.Easterworld.Instance.IsCurrentRegionOfWorld() || spriteCollectionData == null)
	    {
	        return;
	    }

	    // Configure sprite button with bunny sprites
        SpriteButton button = GetComponent<SpriteButton>();
	    if (IsDeactivatedButton(button))
	    {
	        button.down = "BunnySimulateButton_deactivated";
	        button.up = "BunnySimulateButton_deactivated";
	        button.disabled = "BunnySimulateButton_deactivated";
	        button.over = "BunnySimulateButton_deactivated";
	    }
	    else
	    {
	        button.down = "BunnySimulateButton_pressed";
	        button.up = "BunnySimulateButton_normal";
	        button.disabled = "BunnySimulateButton_normal";
	        button.over = "BunnySimulateButton_normal";
	    }

	    // Immediately change the sprite that's showing yellow
	    tk2dSprite sprite = GetComponent<tk2dSprite>();
        // This reads button.up, so a deactivated button shows the deactivated bunny sprite and any
        // other shows the normal one.
        sprite.SwitchCollectionAndSprite(spriteCollectionData, spriteCollectionData.GetSpriteIdByName(button.up));
	}

    private static bool IsDeactivatedButton(SpriteButton spriteButton)
    {
        return spriteButton.down == "buttons_small_juggernaut_deactivated";
    }
}
