/*
 * Abstract receiver of a Button's press, enter and exit calls; Button looks for it on its
 * ancestors.
 */
using UnityEngine;

[AddComponentMenu("TordeRel/GUI/Widgets/ButtonPressHandler")]
public abstract class ButtonHandler : MonoBehaviour
{
	public abstract void OnButtonPressed( Button button );
    public abstract void OnButtonEntered( Button button );
    public abstract void OnButtonExited( Button button );
}
