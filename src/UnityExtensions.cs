/** Platform checks of the widgets; they rest on DeviceInput. */
public static class UnityExtensions
{
	/** A platform whose pointer is always a mouse. On touch platforms a mouse is detected while it is used (PointableWidget.isMouse). */
	public static bool IsPlatformWithMouse()
	{
		return !DeviceInput.IsPlatformWithTouchInput();
	}

	public static bool IsPlatformWithTouchPad()
	{
		return DeviceInput.IsPlatformWithTouchInput();
	}
}
