/*
 * In a trains region with a collection assigned, overrides the simulate button's four state sprite
 * names with the serialized ones, shows the up sprite at once, and then refreshes the button's
 * sprite ids.
 */
using UnityEngine;

public class TrainSimulateButton : MonoBehaviour
{
  [SerializeField]
  private tk2dSpriteCollectionData spriteCollectionData = null;

  [SerializeField]
  private string down = null;

  [SerializeField]
  private string up = null;

  [SerializeField]
  private string disabled = null;
    
  [SerializeField]
  private string over = null;

	private void Awake()
	{
	    // Without a collection, or outside a trains region, the button keeps its existing sprites.
	    if (!TordeRel.Dlc2Trains.Instance.IsCurrentRegionOfDlc2Trains() || spriteCollectionData == null)
	    {
	        return;
	    }

	    // Configure sprite button with Dlc2Trains sprites
        SpriteButton button = GetComponent<SpriteButton>();
        button.down = down;
        button.up = up;
        button.disabled = disabled;
        button.over = over;

	    // Immediately change the sprite that's showing yellow
        tk2dSprite sprite = GetComponent<tk2dSprite>();
        sprite.SwitchCollectionAndSprite(spriteCollectionData, spriteCollectionData.GetSpriteIdByName(button.up));

		// This runs after the names are assigned, so it works from the new values.
		button.UpdateSpriteIds();
	}
}
