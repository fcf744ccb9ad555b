using UnityEngine;

public class PlayAnimation : MonoBehaviour
{
	public float AnimationSpeed = 1f;
	// Use this for initialization
	void Start () {
		// Sets every clip's speed before playing the default clip.
		foreach(AnimationState anim in GetComponent<Animation>())
		{
			anim.speed = AnimationSpeed;
			
		}
		
		GetComponent<Animation>().Play();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
