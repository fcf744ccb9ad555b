/*
 * Estimates screen dots per centimeter from Screen.dpi when reported. Otherwise it assumes a
 * screen about 9.3 cm wide for touch platforms and 45 cm elsewhere.
 */
using UnityEngine;

public static class ScreenDimension {
	const float centimetersPerInch = 2.54f;
	
	public static float GetDotsPerCentimeter() {
		float result;

		if (DeviceInput.IsPlatformWithTouchInput()) {
			result = Screen.width / 9.3f;
			if (Screen.dpi != 0) {
				// For example, 254 dpi gives 100 dots per centimeter.
				result = Screen.dpi / centimetersPerInch;
			}
		} else {
			result = Screen.width / 45f;
			if (Screen.dpi != 0) {
				result = Screen.dpi / centimetersPerInch;
			}
		}

		return result;
	}
}
