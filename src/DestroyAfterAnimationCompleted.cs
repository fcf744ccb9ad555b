/*
 * In Start, hooks the sibling tk2dAnimatedSprite's completion callback so the GameObject goes to
 * ObjectPoolController.Destroy once an animation finishes; without a sprite it only logs a
 * warning.
 */
using UnityEngine;

[AddComponentMenu ("TordeRel/Gfx/DestroyAfterAnimationCompleted")]
public class DestroyAfterAnimationCompleted : MonoBehaviour
{
	//---Member---
	tk2dAnimatedSprite _sprite;
	
	//---Func---
	void Start ()
	{
		_sprite = GetComponent<tk2dAnimatedSprite>();
		
		if ( _sprite == null )
		{
			Debug.LogWarning ( "Component DestroyAfterAnimationCompleted on object " + gameObject.name + " used without tk2dAnimatedSprite" );
			return;
		}

		// Plain assignment replaces any delegate set before.
		_sprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(this._CompleteDelegate);
	}
	
	void _CompleteDelegate ( tk2dAnimatedSprite sprite, int clipId )
	{
		ObjectPoolController.Destroy(gameObject);
	}
}
