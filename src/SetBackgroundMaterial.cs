/*
 * At Start, assigns the inspector material to the renderer of a child named Background, logging a
 * warning and doing nothing if that child is missing.
 */
using UnityEngine;

[AddComponentMenu("TordeRel/SetBackgroundMaterial")]
public class SetBackgroundMaterial : MonoBehaviour {

    public Material background;	

	void Start () {
        Transform backgroundObject = transform.Find("Background");

        if(backgroundObject == null) {
            Debug.LogWarning("No Background child found");
            return;
        }

        backgroundObject.gameObject.GetComponent<Renderer>().material = background;
    }	
}
