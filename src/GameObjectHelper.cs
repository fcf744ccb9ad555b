using UnityEngine;

public static class GameObjectHelper
{
	/** Instantiates the prefab as a child of the parent, keeping the prefab's local position, rotation and scale. */
	public static GameObject Instantiate(GameObject prefab, Transform parent)
	{
		return Object.Instantiate(prefab, parent);
	}
}
