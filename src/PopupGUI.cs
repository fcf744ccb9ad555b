/*
 * Self-destroying popup that lives popupTime seconds from Start; if a child animation with a
 * default clip exists, its achievement_bar state is played backward from its end so the reversal
 * finishes as the lifetime runs out.
 */
using UnityEngine;

[AddComponentMenu("Scripts/PopupGUI")]
public class PopupGUI : MonoBehaviour
{
	public float timeAlive {
		get { return Time.time - _timeStart; }
	}
	
	public float popupTime = 3f;

	private Animation _ani;
	private float _aniLength;
	private bool _fadeOut;
	private float _timeStart = -1f;
	
	// Use this for initialization
	void Start () {
		_timeStart = Time.time;
		_ani = GetComponentInChildren<Animation>();
		_fadeOut = false;
		
		if(_ani && _ani.clip) {
			_aniLength = _ani.clip.length;
		} else {
			_aniLength = 0f;
		}
		
		
	}
	
	// Update is called once per frame
	void Update () {
		
		// With popupTime 3 and a 0.5 s clip, the reverse starts after 2.5 s.
		if(_aniLength > 0f && !_fadeOut && timeAlive > popupTime - _aniLength) {
			AnimationState animationState = _ani["achievement_bar"];
			animationState.speed = -1f;
			animationState.normalizedTime = 1f;
			_ani.Play();
			_fadeOut = true;
		}
		
		if(timeAlive > popupTime) {
			Destroy(gameObject);
		}
	}
}
