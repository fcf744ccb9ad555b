/*
 * Extends SpriteButton by also playing an AnimationClip on the required Animation component for
 * each feedback state. Awake lets the base set up first, then registers every assigned clip under
 * its own name. SetVisualFeedback returns early, skipping even the base call, while an active
 * GameObject named BadgeMenu exists; otherwise it calls the base first and then Play, which stops
 * the current animation and starts the state's clip, or leaves it stopped when that clip is
 * unassigned.
 */
using UnityEngine;

[AddComponentMenu("TordeRel/GUI/Widgets/AnimationSpriteButton")]
[RequireComponent(typeof(Animation))]
public class AnimationSpriteButton : SpriteButton
{
	public AnimationClip downAnimation;
    public AnimationClip upAnimation;
    public AnimationClip disabledAnimation;
    public AnimationClip overAnimation;

	protected override void Awake()
	{
		base.Awake();
        
        if(downAnimation != null)
        {
            GetComponent<Animation>().AddClip(downAnimation, downAnimation.name);
        }
        if(upAnimation != null)
        {
            GetComponent<Animation>().AddClip(upAnimation, upAnimation.name);
        }
        if(disabledAnimation != null)
        {
            GetComponent<Animation>().AddClip(disabledAnimation, disabledAnimation.name);
        }
        if(overAnimation != null)
        {
            GetComponent<Animation>().AddClip(overAnimation, overAnimation.name);
        }
	}

	protected override void SetVisualFeedback(Button.Feedback feedback)
	{
        var menu = GameObject.Find("BadgeMenu");
        if(menu != null)
        {
            return;
        }
        
        base.SetVisualFeedback(feedback);
        
        switch(feedback)
        {
            case Button.Feedback.Down:
                Play(downAnimation);
                break;
            case Button.Feedback.Up:
                Play(upAnimation);
                break;
            case Button.Feedback.Over:
                Play(overAnimation);
                break;
            case Button.Feedback.Disabled:
                Play(disabledAnimation);
                break;
            default:
                Debug.LogWarning("Feedback case not covered!");
                break;
        }
	}

    void Play(AnimationClip clip)
    {
        GetComponent<Animation>().Stop();
        // Assigning clip first makes the parameterless Play start that clip.
        GetComponent<Animation>().clip = clip;
        if(clip != null)
        {
            GetComponent<Animation>().Play();
        }
    }
}
