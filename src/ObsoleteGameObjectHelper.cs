using UnityEngine;

/** The older static spelling of GameObjectExtensions. */
public static class ObsoleteGameObjectHelper
{
	public static T FindFirstInAncestors<T>(GameObject gameObject) where T : Component
	{
		return gameObject.FindFirstInAncestors<T>();
	}
}
