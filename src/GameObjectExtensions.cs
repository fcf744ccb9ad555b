using UnityEngine;

public static class GameObjectExtensions
{
	/** The first component of type T on the game object or, going up, on one of its parents. */
	public static T FindFirstInAncestors<T>(this GameObject gameObject) where T : Component
	{
		for (Transform current = gameObject.transform; current != null; current = current.parent)
		{
			T component = current.GetComponent<T>();
			if (component != null)
			{
				return component;
			}
		}
		return null;
	}
}
