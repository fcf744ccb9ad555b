/*
 * Destroys its own GameObject as soon as Start runs.
 */
using UnityEngine;

public class XiaomiEventReceiver : MonoBehaviour
{
    public bool testInEditor = false;

    public void Start()
    {
        GameObject.Destroy(gameObject);
    }
}
