using UnityEngine;

/** Keeps its game object alive across scene loads. */
[AddComponentMenu("TordeRel/Persistent")]
public class Persistent : MonoBehaviour
{
	private void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
}
