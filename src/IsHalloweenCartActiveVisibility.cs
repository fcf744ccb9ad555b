/*
 * Activates the children at Awake only while a Halloween region is current.
 */
using UnityEngine;
using TordeRel;

public class IsHalloweenCartActiveVisibility : MonoBehaviour
{
	private void Awake()
	{
		transform.SetChildrenActive(SingletonMonoBehaviour <Halloweenworld>.Instance.IsCurrentRegionOfWorld());
	}
}
