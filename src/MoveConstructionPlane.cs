using UnityEngine;

public class MoveConstructionPlane : MonoBehaviour {

	private float ZAmount = -0.35f; // Need to do this since, if we take input offset into account, we can't use a negative scale

	void Start ()
	{
		// Applied once, along the local Y axis, whatever the field name says.
		transform.Translate(new Vector3(0.0f, ZAmount, 0.0f));
	}
	
	void Update ()
	{
	}
}
