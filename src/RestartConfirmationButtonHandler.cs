/*
 * Handles the restart confirmation dialog. "YesButton" resets the player profile, deletes all
 * savegames and resets achievements before loading the start menu, while "NoButton" loads the same
 * menu with nothing reset.
 */
using UnityEngine;

using TordeRel.GamersNetwork;

[AddComponentMenu("TordeRel/Bridge/GUI/RestartConfirmationButtonHandler")]
public class RestartConfirmationButtonHandler : ButtonHandler
{
	public override void OnButtonPressed(Button button)
	{
		switch (button.name)
		{
		case "YesButton":
			// Clear save game file:
			PlayerProfile.Instance.Reset(true);
			SavegameController.Instance.DeleteAllSavegames();
			GamersNetwork.ResetAchievements();
	
			ScreenController.Instance.LoadSceneWithLoadingScene("MenuLoadingScreen", "StartMenu");
			break;
			
		case "NoButton":
			ScreenController.Instance.LoadSceneWithLoadingScene("MenuLoadingScreen", "StartMenu");
			break;
			
		default:
			// Any other button name is only logged and loads no scene.
			Debug.LogError(name + ":ButtonHandler: Unhandled button press '" + button.name + "'");
			break;
		}
	}

	public override void OnButtonEntered(Button button)
	{
	}

	public override void OnButtonExited(Button button)
	{
	}
}
