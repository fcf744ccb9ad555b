/*
 * Sets the children active at Awake when Halloween world availability differs from invert.
 */
using UnityEngine;
using TordeRel;

public class IsHalloweenWorldActiveVisibility : MonoBehaviour
{
	[SerializeField]
	private bool invert;

	private void Awake()
	{
		transform.SetChildrenActive(SingletonMonoBehaviour <Halloweenworld>.Instance.IsWorldAvailable() ^ invert);
	}
}
