using UnityEngine;

public static class TransformHelper
{
	/** The child with the given name; with recursive, the first one found depth first below the parent. */
	public static Transform FindChild(Transform parent, string name, bool recursive)
	{
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			if (child.name == name)
			{
				return child;
			}
			if (recursive)
			{
				Transform found = FindChild(child, name, true);
				if (found != null)
				{
					return found;
				}
			}
		}
		return null;
	}
}
