using System;
using UnityEngine;

public static class HierarchyTraverser
{
	/** Visits the root and then every transform below it, depth first. */
	public static void Traverse(GameObject root, Action<Transform> visitor)
	{
		_Traverse(root.transform, visitor);
	}

	private static void _Traverse(Transform transform, Action<Transform> visitor)
	{
		visitor(transform);
		for (int i = 0; i < transform.childCount; i++)
		{
			_Traverse(transform.GetChild(i), visitor);
		}
	}
}
