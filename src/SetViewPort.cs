/*
 * Stores two ratios, a public background color and a camera reference.
 */
using UnityEngine;

public class SetViewPort : MonoBehaviour {

	float targetRatio;

	float currentRatio;

	public Color bgrdColor;

	Camera clearScreenCamera;
}
