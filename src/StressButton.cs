using UnityEngine;

public class StressButton : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Removes the whole button object whenever the feature is off.
        if (!BridgeConstructorApplication.Instance.isStressButtonAvailable)
        {
            Destroy(gameObject);
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
