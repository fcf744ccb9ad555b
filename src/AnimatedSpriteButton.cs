/*
 * Plays a tk2dAnimatedSprite clip by name for each Button feedback state. Awake caches the
 * required sprite after base.Awake, and SetVisualFeedback, called from Button, picks the name from
 * the four inspector fields and plays it.
 */
using UnityEngine;

[AddComponentMenu("TordeRel/GUI/Widgets/AnimatedSpriteButton")]
[RequireComponent(typeof(tk2dAnimatedSprite))]
public class AnimatedSpriteButton : Button
{
    tk2dAnimatedSprite _animatedSprite;
    public string down = "button_down";
    public string up = "button_up";
    public string disabled = "button_disabled";
    /// <summary>
    /// Defaults to the down clip name, so hovering looks like pressing unless changed in the
    /// inspector.
    /// </summary>
    public string over = "button_down";

    protected override void Awake()
    {
        base.Awake();
        _animatedSprite = GetComponent<tk2dAnimatedSprite>();
    }

    protected override void SetVisualFeedback(Button.Feedback feedback)
    {
        string animationName = string.Empty;
        switch(feedback)
        {
            case Button.Feedback.Down:
                animationName = down;
                break;
            case Button.Feedback.Up:
                animationName = up;
                break;
            case Button.Feedback.Over:
                animationName = over;
                break;
            case Button.Feedback.Disabled:
                animationName = disabled;
                break;
            default:
                Debug.LogWarning("Feedback case not covered!");
                break;
        }

        _animatedSprite.Play(animationName);
    }
}
