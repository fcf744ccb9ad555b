using UnityEngine;

/** Base of the components that show or hide the children of their game object. */
public class Visibility : MonoBehaviour
{
	/// <summary>
	/// Protected: only subclasses decide when the children are shown or hidden.
	/// </summary>
	protected void SetVisible(bool isVisible)
	{
		transform.SetChildrenActive(isVisible);
	}
}
