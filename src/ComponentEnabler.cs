/*
 * Static helpers that switch a GameObject's Behaviour, Collider or Renderer on or off. Each one
 * looks up the first component of that type and does nothing when the object has none. The Enable
 * and Disable wrappers just pass true or false to the matching setter.
 */
using UnityEngine;

public class ComponentEnabler {

	/// <summary>
	/// Returns false both when the component is disabled and when the object has no such component.
	/// </summary>
	public static bool IsEnabled<T>(GameObject o) where T: Behaviour {
		T t = o.GetComponent<T>();
		if (t != null) return t.enabled;
		return false;
	}

	public static void Enable<T>(GameObject o) where T: Behaviour {
		SetEnabled<T>(o, true);
	}

	public static void Disable<T>(GameObject o) where T: Behaviour {
		SetEnabled<T>(o, false);
	}

	public static void SetEnabled<T>(GameObject o, bool isEnabled) where T: Behaviour {
		T t = o.GetComponent<T>();
		if (t != null) t.enabled = isEnabled;
	}

	public static void EnableCollider(GameObject o) {
		SetEnabledCollider(o, true);
	}

	public static void DisableCollider(GameObject o) {
		SetEnabledCollider(o, false);
	}

	public static void SetEnabledCollider(GameObject o, bool isEnabled) {
		// Collider and Renderer do not derive from Behaviour, so they need their own setters.
		Collider collider = o.GetComponent<Collider>();
		if (collider != null) collider.enabled = isEnabled;
	}

	public static void EnableRenderer(GameObject o) {
		SetEnabledRenderer(o, true);
	}

	public static void DisableRenderer(GameObject o) {
		SetEnabledRenderer(o, false);
	}

	public static void SetEnabledRenderer(GameObject o, bool isEnabled) {
		Renderer renderer = o.GetComponent<Renderer>();
		if (renderer != null) renderer.enabled = isEnabled;
	}
}
