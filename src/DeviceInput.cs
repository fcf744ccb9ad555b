using UnityEngine;
using TordeRel;
using OldFingerGestures;

/** This Component is attached to the application. And decides if 
 * the pen input should be used or not.
 * Additionally it tells you if the system utilizes touch input, like iOS, Android or WindowsPhone.
 */
public class DeviceInput : InitializationBehaviour {

	// used on windows phone ( or on other platforms in forced-win-touch mode
	private static int useTouchInputForWinMetro = -1;
	
	#region public

	/// <summary>
	/// Cached tri-state: 0 not checked yet, +1 native input on, -1 off. A -1 is never rechecked, so
	/// if FingerGestures.Instance is missing on the first read the result stays false.
	/// </summary>
	public static bool isUsingNativeInput {
        get
        {
			if (_isUsingNativeInput == 0) {
				_isUsingNativeInput = -1;
				
				if (FingerGestures.Instance) {
					TouchScreenGesturesWithNativeInput touchScreenGesturesWithNativeInput = FingerGestures.Instance as TouchScreenGesturesWithNativeInput;
					if (touchScreenGesturesWithNativeInput != null) {
						_isUsingNativeInput = touchScreenGesturesWithNativeInput.useNativeInput ? +1 : -1;
					}
                }
			}
			return _isUsingNativeInput == +1;
		}
	}

	#endregion

	#region private
	
	private static int _isUsingNativeInput = 0;
	private static Vector3 currentMousePosition = Vector3.zero;
	
	#endregion
	
	void Start() {
		currentMousePosition = Input.mousePosition;
	}
	
	
	private static void _ValidateUseTouchInputForWinMetro() {
		if (useTouchInputForWinMetro == -1) {
			useTouchInputForWinMetro = 0;
		}
	}
	
	public static bool IsPlatformWithTouchInput() {
		// This always reports touch, so IsUsingPen never returns early here.
		return true;
	}

	private static bool hasMouseMovedSinceStart() {
		Vector3 newMousePosition = Input.mousePosition;
		Vector3 diffMouse = newMousePosition - currentMousePosition;
		
		// Movement under about one pixel on both axes counts as jitter, not mouse use.
		if (Mathf.Abs(diffMouse.x) > 0.9f || Mathf.Abs(diffMouse.y) > 0.9f) {
			return true;
		}
		return false;
	}

	public static bool IsMouse() {
		if (Input.touchCount > 0) {
			// A touch resets the reference position, so the next mouse check measures movement
			// from here.
			currentMousePosition = Input.mousePosition;
			return false;
		}

		if (hasMouseMovedSinceStart()) {
			return true;
		}

		if (Input.GetMouseButton(0) ||
		    Input.GetMouseButton(1) ||
		    Input.GetMouseButtonUp(0) ||
		    Input.GetMouseButtonUp(1)
		) {
			return true;
		}

		return false;
	}


	public static bool isUsingPenButton() {
		return UnityEngine.Input.GetKey(KeyCode.RightControl);
	}

	/** true if system is using touch and we are allowed to use it
	 */
	public static bool IsUsingPen() {
		if (!IsPlatformWithTouchInput()) {
			return false;
		}

		if (isUsingNativeInput) {
			if (NativeInput.IsPenDown()) {
				return true;
			}
		}

		// Holding Delete also counts as pen input.
		return Input.GetKey(KeyCode.Delete) || IsMouse();
	}
}
