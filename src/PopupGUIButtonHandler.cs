using UnityEngine;
using TordeRel.GamersNetwork;

[AddComponentMenu("Scripts/PopupGUIButtonHandler")]
public class PopupGUIButtonHandler : ButtonHandler {
	
	#region ButtonHandler implementation
    /// <summary>
    /// Called when a button is pressed
    /// </summary>
    /// <param name='button'>
    /// The button that is pressed.
    /// </param>
    public override void OnButtonPressed (Button button)
    {
        // Any press opens achievements; which button was pressed is not checked. Entered and
        // exited events do nothing.
        GamersNetwork.ShowAchievements();
    }

    /// <summary>
    /// Called when a button is entered
    /// </summary>
    /// <param name='button'>
    /// The button that is entered
    /// </param>
    public override void OnButtonEntered (Button button)
    {
    }

    /// <summary>
    /// Called when a button is exited
    /// </summary>
    /// <param name='button'>
    /// The button that is exited.
    /// </param>
    public override void OnButtonExited (Button button)
    {
    }
    #endregion
}
