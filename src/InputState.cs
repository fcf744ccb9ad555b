/** What the pointer does with a widget in one frame. */
public struct InputState
{
	/// <summary>
	/// A default InputState is not over, not pressed, and has fingerId 0.
	/// </summary>
	public bool isOver;

	public bool isPressed;

	public int fingerId;
}
