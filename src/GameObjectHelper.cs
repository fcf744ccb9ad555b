using UnityEngine;

public static class GameObjectHelper
{
	/** Instantiates the prefab under the parent, keeping the prefab's local position, rotation and scale. */
	public static GameObject Instantiate(GameObject prefab, Transform parent)
	{
		GameObject instance = Object.Instantiate(prefab);
		Transform prefabTransform = prefab.transform;
		instance.transform.parent = parent;
		instance.transform.localPosition = prefabTransform.localPosition;
		instance.transform.localRotation = prefabTransform.localRotation;
		instance.transform.localScale = prefabTransform.localScale;
		return instance;
	}
}
