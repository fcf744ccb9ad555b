/*
 * At start, climbs `levels` parents up from this object and connects this object's Joint to the
 * Rigidbody found there.
 */
using UnityEngine;

public class ConnectJointToParentRb : MonoBehaviour
{
    public int levels = 1;

	void Start ()
	{
	    Joint joint = GetComponent<Joint>();
	    Transform target = transform;
	    for (int i = 0; i < levels; i++)
	    {
	        target = target.parent;
	    }

	    var rb = target.GetComponent<Rigidbody>();
	    if (rb == null)
	    {
	        // If no Rigidbody is found, the error is logged and connectedBody is still set to
	        // null.
	        Debug.LogError("rigidbody not found. parent: " + target.name, target);
	    }

	    joint.connectedBody = rb;
	}
    
	void Update () 
	{}
}
