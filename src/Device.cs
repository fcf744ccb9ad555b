using UnityEngine;

/** Physical size of the screen, known when the screen reports its dots per inch. */
public static class Device
{
	private const float centimetersPerInch = 2.54f;

	public static bool supportsSizesInCentimeters
	{
		get { return Screen.dpi > 0f; }
	}

	public static float widthInCentimeters
	{
		get { return Screen.width / Screen.dpi * centimetersPerInch; }
	}
}
