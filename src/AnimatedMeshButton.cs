/*
 * Button that plays AnimationClips on its required Animation component for each feedback state and
 * switches between a child marked ActiveElement and one marked InactiveElement. Awake finds the
 * first marker of each kind among the children, inactive ones included, and registers every
 * assigned clip under the clip's own name. SetVisualFeedback, called from Button, does nothing
 * while an active GameObject named BadgeMenu exists; otherwise Play stops the running animation
 * and starts the chosen clip.
 */
using TordeRel;
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(Animation))]
public class AnimatedMeshButton : Button
{
    public AnimationClip downAnimation;
    public AnimationClip upAnimation;
    public AnimationClip disabledAnimation;
    public AnimationClip overAnimation;

    ActiveElement activeButton;
    InactiveElement inactiveButton;
    
    IEnumerable<T> _FindComponentsRecursive<T> (bool includeInactive = true)
    {
        return gameObject.GetComponentsInChildren<Component>(includeInactive).OfType<T>();
    }

    T _FindFirstComponentRecursive<T> (bool includeInactive = true)
    {
        // Collects every Component on and below this object and returns the first that is a T, or
        // null when there is none.
        return _FindComponentsRecursive<Component>(includeInactive).OfType<T>().FirstOrDefault();
    }

    protected override void Awake()
    {
        base.Awake();
        
        activeButton = _FindFirstComponentRecursive<ActiveElement>(true);
        inactiveButton = _FindFirstComponentRecursive<InactiveElement>(true);

        ReferenceChecker.Check<ActiveElement>(gameObject, activeButton);
        ReferenceChecker.Check<InactiveElement>(gameObject, inactiveButton);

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
        // GameObject.Find only sees active objects, so an inactive BadgeMenu does not block the
        // feedback.
        var menu = GameObject.Find("BadgeMenu");
        if(menu != null)
        {
            return;
        }
        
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
        // Stopping before the swap keeps an earlier state's clip from running on; a null clip
        // leaves the Animation stopped with no default clip.
        GetComponent<Animation>().Stop();
        GetComponent<Animation>().clip = clip;
        if(clip != null)
        {
            GetComponent<Animation>().Play();
        }
    }

    internal void SetActive(bool isActive)
    {
        // A disabled component gets no Update calls, so Button's input handling pauses; the two
        // marker objects always end in opposite states.
        enabled = isActive;
        activeButton.gameObject.SetActive(isActive);
        inactiveButton.gameObject.SetActive(!isActive);
    }
}
