using UnityEngine;

/// <summary>
/// Handles save bridge button group.
/// </summary>
[AddComponentMenu("TordeRel/Bridge/GUI/SaveBridgeButtonHandler")]
public class SaveBridgeButtonHandler : SavegameButtonHandler
{
	
	
	#region Event Handys	

	public override void OnEnter() {
		// The base loads the screenshots first, so _SetScreenshot below shows the current slot
		// images.
		base.OnEnter();

		// Synchronize button handler buttons with toggle button group handler
		_SynchronizeButtonsWithGroupHandler();
		
		// Select the slot the current bridge was saved most recently or the first one by default
		_toggleButtonGroupHandler.SetSingleButtonToggledOn(_savegame);
		_SetScreenshot(_savegame);
	}


	public override void OnButtonPressed(Button button) {
		switch (button.name) {
		case "BackButton":
			_ingame.SetEditState();
			break;
		case "SaveButton":
			int region   = SingletonMonoBehaviour<RegionLoader>.Instance.currentRegion;
			int level    = SingletonMonoBehaviour<LevelLoader>.Instance.currentLevel;
			SingletonMonoBehaviour<SavegameController>.Instance.CreateSavegame(region, level, _savegame);
			_ingame.SetEditState();
			_ingame.SaveScreenshot(_savegame);
			// Remembers the slot used, for preselection on later visits.
			_ingame.previousSavegame = _savegame;
			break;
		default:
			if (!_SelectSavegame(button)) {
				Debug.LogError(name + ":ButtonHandler: Unhandled button press '" + button.name + "'");
			}
			break;
		}
	}
	#endregion
}
