using UnityEngine;

/** Base class of the managers: one live component of type T, reached as T.Instance.
 * The first instance to wake up is the singleton; when it is destroyed, the next live one found in the scene takes over.
 */
public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _instance;

	public static T Instance
	{
		get
		{
			// a destroyed instance compares equal to null: look for the live one
			if (_instance == null)
			{
				_instance = (T)FindObjectOfType(typeof(T));
			}
			return _instance;
		}
	}

	public static bool DoesInstanceExist()
	{
		return Instance != null;
	}

	protected virtual void Awake()
	{
		if (_instance == null)
		{
			_instance = this as T;
		}
		else if (_instance != this)
		{
			Debug.LogWarning(name + ": another " + typeof(T).Name + " is already the singleton instance (" + _instance.name + ")");
		}
	}

	protected virtual void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}
}
