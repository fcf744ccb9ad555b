/*
 * On Awake, switches to quality level 0 only if graphics quality is Fast, level 0 is named
 * Fastest, and the screen is at most 512 pixels wide.
 */
using UnityEngine;

[AddComponentMenu("Scripts/SetQualityLevel")]
public class SetQualityLevel : MonoBehaviour {
	void Awake () {
		SetQualityDependingOnDevice();
	}

	public static void SetQualityDependingOnDevice(){
		if(BridgeController.GetGraphicsQuality() == BridgeController.GraphicsQuality.Fast && QualitySettings.names[0] == "Fastest" && Screen.width <= 512){
			Debug.Log ("using QualitySetting \'Fastest\' ");
			QualitySettings.SetQualityLevel(0);
		}
	}
}
