/*
 * Handles the exit confirmation buttons by object name: Yes quits the application, No returns to
 * the start menu through the menu loading screen, and any other name logs an error.
 */
using UnityEngine;
using TordeRel;

[AddComponentMenu("TordeRel/Bridge/GUI/ExitConfirmationButtonHandler")]
public class ExitConfirmationButtonHandler : ButtonHandler {
	
	#region ButtonHandler implementation
    public override void OnButtonPressed (Button button)
    {
        switch(button.name) {
        case "YesButton":
            TordeRelApplication.Quit();
            break;
        case "NoButton":
            SingletonMonoBehaviour<ScreenController>.Instance.LoadSceneWithLoadingScene("MenuLoadingScreen", "StartMenu");
            break;
        default:
            Debug.LogError(name + ":ButtonHandler: Unhandled button press '" + button.name + "'");
            break;
        }
    }

    /// <summary>
    /// Hover enter and exit need no response here.
    /// </summary>
    public override void OnButtonEntered (Button button)
    {
        
    }

    public override void OnButtonExited (Button button)
    {
        
    }
    #endregion
}
