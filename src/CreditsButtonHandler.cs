/*
 * Handles credits screen buttons by their object names: Back goes to the start menu through the
 * menu loading screen, URL opens the address from the URL label, and any other name logs an error.
 */
using UnityEngine;
using TordeRel;

[AddComponentMenu("TordeRel/Bridge/GUI/CreditsButtonHandler")]
public class CreditsButtonHandler : ButtonHandler
{

    #region implemented abstract members of ButtonHandler
    public override void OnButtonPressed (Button button)
    {
        // Matching is by GameObject name, so renaming a button breaks its case.
        switch (button.name) {
        case "BackButton": 
            SingletonMonoBehaviour<ScreenController>.Instance.LoadSceneWithLoadingScene("MenuLoadingScreen", "StartMenu");
            break;
        case "URLButton":
            Application.OpenURL(URLLabel.GetURL());
            break;
        default:
            Debug.LogError(name + ":ButtonHandler: Unhandled button press '" + button.name + "'");
            break;
        }
    }

    public override void OnButtonEntered (Button button)
    {
        
    }

    public override void OnButtonExited (Button button)
    {
        
    }
    #endregion
}
