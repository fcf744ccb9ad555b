/*
 * Runs once in Awake to map the project's graphics quality onto the sibling WaterBase: Fastest and
 * Fast give Low, Good gives Medium, Fantastic gives High, and any other value keeps High. Edge
 * blending is set from the result. Any GerstnerDisplace on the object is destroyed, and the
 * vertex-displacement shader keyword is switched to its OFF variant globally.
 */
using UnityEngine;

[AddComponentMenu("Scripts/AdjustWaterQuality")]
[RequireComponent(typeof(WaterBase))]
public class AdjustWaterQuality : MonoBehaviour {
	
	void Awake () {
		WaterBase waterBaseScript = GetComponent<WaterBase>();

		WaterQuality quality = WaterQuality.High;

		BridgeController.GraphicsQuality graphicsQuality = BridgeController.GetGraphicsQuality();

		// In the editor the quality is forced to Fastest, so water there always ends up Low
		// without edge blending.
		if(Application.isEditor)
            graphicsQuality = BridgeController.GraphicsQuality.Fastest;

        switch(graphicsQuality) {
            case(BridgeController.GraphicsQuality.Fastest):
                quality = WaterQuality.Low;
                break;

            case(BridgeController.GraphicsQuality.Fast):
                quality = WaterQuality.Low;
                break;

            case(BridgeController.GraphicsQuality.Good):
                quality = WaterQuality.Medium;
                break;

            case(BridgeController.GraphicsQuality.Fantastic):
                quality = WaterQuality.High;
                break;	
		}
		if(quality <= WaterQuality.Low){
			waterBaseScript.edgeBlend = false;
		}else{
			waterBaseScript.edgeBlend = true;
		}
		waterBaseScript.waterQuality = quality;

		var gerstnerDisplaceScript = GetComponent<GerstnerDisplace>();
		if(gerstnerDisplaceScript) {
			Destroy(gerstnerDisplaceScript);
		}

        Shader.EnableKeyword ("WATER_VERTEX_DISPLACEMENT_OFF");
        Shader.DisableKeyword ("WATER_VERTEX_DISPLACEMENT_ON");
    }
    
    public bool IsLowPixelPerformanceDevice() {
        return false;
    }
}
