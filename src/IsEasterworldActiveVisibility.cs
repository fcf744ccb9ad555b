/*
 * Shows this object's children at Awake when Easter world availability differs from invert.
 */
using UnityEngine;
using TordeRel;

public class IsEasterworldActiveVisibility : MonoBehaviour
{
	[SerializeField]
	private bool invert;

	private void Awake()
	{
		transform.SetChildrenActive(SingletonMonoBehaviour <Easterworld>.Instance.IsWorldAvailable() ^ invert);
	}
}
