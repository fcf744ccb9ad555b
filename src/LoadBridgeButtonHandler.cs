using UnityEngine;

/// <summary>
/// Handles load bridge button group: the slots that hold a savegame can be chosen and loaded.
/// In the region screen the level is the one chosen on the map and loading starts its scene.
/// </summary>
[AddComponentMenu("TordeRel/Bridge/GUI/LoadBridgeButtonHandler")]
public class LoadBridgeButtonHandler : SavegameButtonHandler
{
	public RegionMapButtonHandler regionMapButtonHandler;
	public bool isUsedInRegionScreen;

	private int _region;
	private int _level;


	#region Event Handys

	public void OnEnter(int region, int level, int savegame) {
		_region = region;
		_level = level;
		base.OnEnter();

		bool[] existingSavegames = SingletonMonoBehaviour<SavegameController>.Instance.ScanSavegames(region, _GetLevel());
		for (int slot = 0; slot < _slotButtons.Length; ++slot) {
			_slotButtons[slot].isEnabled = existingSavegames[slot];
		}

		// Select the given slot if it holds a savegame, else show the placeholder until a slot is chosen
		if (savegame >= 0 && existingSavegames[savegame]) {
			_savegame = savegame;
			_toggleButtonGroupHandler.SetSingleButtonToggledOn(_savegame);
			_SetScreenshot(_savegame);
		} else {
			_savegame = -1;
			_SetDefaultScreenshot();
		}
	}


	protected override int _GetLevel() {
		return isUsedInRegionScreen ? _level : base._GetLevel();
	}


	public override void OnButtonPressed(Button button) {
		switch (button.name) {
		case "BackButton":
			if (isUsedInRegionScreen) {
				// the map and this load bridge panel are children of the region screen's RegionGUI
				regionMapButtonHandler.transform.parent.GetComponent<RegionGUI>().SetMapState();
			} else {
				_ingame.SetEditState();
			}
			break;
		case "LoadButton":
			if (_savegame < 0) {
				break;
			}
			if (isUsedInRegionScreen) {
				SingletonMonoBehaviour<SavegameController>.Instance.LoadSavegameWithScene(_region, _GetLevel(), _savegame);
			} else {
				SingletonMonoBehaviour<SavegameController>.Instance.LoadSavegame(_region, _GetLevel(), _savegame);
				_ingame.SetEditState();
			}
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
