using UnityEngine;

/** Reports inspector references that were left empty. */
public static class ReferenceChecker
{
	public static void Check<T>(GameObject owner, T reference) where T : Object
	{
		if (reference == null)
		{
			Debug.LogError(owner.name + ": missing reference to a " + typeof(T).Name);
		}
	}
}
