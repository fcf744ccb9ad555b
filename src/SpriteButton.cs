/*
 * Button whose visual feedback swaps the frame of a tk2dSprite by name and whose enabled state
 * tints the sprite. Sprite names are resolved to ids lazily, on first use of the sprite property,
 * and then cached. If the name fields change at runtime, UpdateSpriteIds must be called again.
 */
using UnityEngine;

[AddComponentMenu("TordeRel/GUI/Widgets/SpriteButton")]
[RequireComponent(typeof(tk2dSprite))]
public class SpriteButton : Button
{
    private tk2dSprite _sprite;

    public string down = "button_down";

    public string up = "button_up";

    public string disabled = "button_disabled";

    /// <summary>
    /// Defaults to the same frame as down.
    /// </summary>
    public string over = "button_down";

    private int _downSpriteId = -1;

    private int _upSpriteId = -1;

    private int _disabledSpriteId = -1;

    private int _overSpriteId = -1;

    private tk2dSprite sprite
    {
        get
        {
            // The first access fetches the component and resolves all four ids. UpdateSpriteIds
            // re-enters this getter, but _sprite is already set by then, so it does not recurse
            // further.
            if (_sprite == null)
            {
                _sprite = GetComponent<tk2dSprite>();
				UpdateSpriteIds();
            }

            return _sprite;
        }
    }
	
	public void UpdateSpriteIds() {
		_downSpriteId = sprite.GetSpriteIdByName(down);
		_upSpriteId = sprite.GetSpriteIdByName(up);
		_disabledSpriteId = sprite.GetSpriteIdByName(disabled);
		_overSpriteId = sprite.GetSpriteIdByName(over);
	}

    protected override void SetVisualFeedback(Feedback feedback)
    {
		// Forces the lazy lookup before the cached ids are read.
		if(_sprite == null) {
			UpdateSpriteIds();
		}
		
        var spriteId = -1;
        switch (feedback)
        {

            case Feedback.Down:
                spriteId = _downSpriteId;
                break;
            case Feedback.Up:
                spriteId = _upSpriteId;
                break;
            case Feedback.Over:
                spriteId = _overSpriteId;
                break;
            case Feedback.Disabled:
                spriteId = _disabledSpriteId;
                break;
            default:
                // An unhandled feedback value logs a warning and still assigns -1 as the sprite
                // id.
                Debug.LogWarning("Feedback case not covered!");
                break;
        }

        sprite.spriteId = spriteId;
    }
	
	/// <summary>
	/// Both colors default to white, so enabling or disabling shows no change until one of them is
	/// set.
	/// </summary>
	public Color enabledColor = Color.white;
	
	public Color disabledColor = Color.white;
	
	protected override void OnEnabledChanged(bool isEnabled) {
		if(isEnabled) {
			sprite.color = enabledColor;
			
		} else {
			sprite.color = disabledColor;
		}
	}
}
