using System.Collections;
using UnityEngine;

/** A behaviour whose initialization may wait for services: AwakeEx is started from Awake as a coroutine.
 * AwakeEx and the steps it yields are IEnumerables; nested ones are run in place, anything else (null, WaitForSeconds...)
 * is handed to the coroutine. When AwakeEx has finished, OnServiceChanged is called once, so the behaviour sets itself up
 * with its services; subclasses call it again whenever something they depend on changes.
 */
public abstract class InitializationBehaviour : MonoBehaviour
{
	protected virtual void Awake()
	{
		// AwakeEx runs as a coroutine, so Awake returns before any service is found; setup belongs
		// in OnServiceChanged, not here.
		StartCoroutine(_Initialize());
	}

	protected virtual IEnumerable AwakeEx()
	{
		yield break;
	}

	protected virtual void OnServiceChanged()
	{
	}

	/** Runs the given initializations one after the other; it is done when all of them are done. */
	protected IEnumerable WaitAll(params IEnumerable[] initializations)
	{
		foreach (IEnumerable initialization in initializations)
		{
			foreach (object step in _Flatten(initialization))
			{
				yield return step;
			}
		}
	}

	/** Finds the service (a component of type T, in the scene or below searchRoot) and stores it in the reference.
	 * A missing service is an error unless isOptional. The returned initialization waits until the service
	 * is initialized when waitForInitialization is set and the service is an IInitializable.
	 */
	protected IEnumerable GetService<T>(ref T service, GameObject searchRoot = null, bool isOptional = false, bool waitForInitialization = false) where T : class
	{
		// This runs at the call, not when the result is iterated, because an iterator cannot take
		// ref parameters. Only active components are searched, and the first T found wins.
		MonoBehaviour[] candidates = searchRoot == null
			? (MonoBehaviour[])FindObjectsOfType(typeof(MonoBehaviour))
			: searchRoot.GetComponentsInChildren<MonoBehaviour>();

		service = null;
		foreach (MonoBehaviour candidate in candidates)
		{
			service = candidate as T;
			if (service != null)
			{
				break;
			}
		}

		if (service == null)
		{
			if (!isOptional)
			{
				Debug.LogError(name + ": service " + typeof(T).Name + " not found");
			}
			// Empty, so WaitAll can run it without a null check.
			return new object[0];
		}

		IInitializable initializable = service as IInitializable;
		if (waitForInitialization && initializable != null)
		{
			// Polls once a frame with no time limit.
			return _WaitUntilInitialized(initializable);
		}
		return new object[0];
	}

	#region private

	private IEnumerator _Initialize()
	{
		foreach (object step in _Flatten(AwakeEx()))
		{
			yield return step;
		}

		// Reached only after every step has run. A coroutine stopped along with its game object
		// never gets here.
		OnServiceChanged();
	}

	private static IEnumerable _Flatten(IEnumerable steps)
	{
		foreach (object step in steps)
		{
			IEnumerable nested = step as IEnumerable;
			if (nested != null)
			{
				foreach (object nestedStep in _Flatten(nested))
				{
					yield return nestedStep;
				}
			}
			else
			{
				yield return step;
			}
		}
	}

	private static IEnumerable _WaitUntilInitialized(IInitializable initializable)
	{
		while (!initializable.IsInitialized())
		{
			yield return null;
		}
	}

	#endregion
}
