/*
 * Drives the four material toggle buttons of the map screen's material group from the level's
 * material availability and keeps their selection in step with the build type held by
 * BridgeController. On Start it sorts the group's buttons into one field per material by exact
 * name, sets each button's enabled flag, and then chooses a default material that overwrites the
 * bridge controller's build type. The enabled state and the toggled button can be refreshed later
 * through the two public methods. Both methods use the button fields, so Start must have run
 * before either of them.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Switches material button visualisations to disable state for the playable materials in the current level.
/// </summary>
[AddComponentMenu("TordeRel/Bridge/GUI/Screens/Map/MaterialButtonsEnabler")]
[RequireComponent(typeof(ToggleButtonGroupHandler))]
public class MaterialButtonsEnabler : SingletonMonoBehaviour<MaterialButtonsEnabler> {
	
	/// <summary>
	/// Filled only by _AssignButton during Start; a button whose name matches no constant leaves
	/// its field null.
	/// </summary>
	private Button _woodButton;
	private Button _steelButton;
	private Button _concreteButton;
	private Button _cableButton;
	
	/// <summary>
	/// Exact GameObject names the material buttons must carry; MaterialFreeBuildModeVisualization
	/// matches its own name against these as well.
	/// </summary>
	public const string woodButtonName = "WoodButton";
	public const string steelButtonName = "SteelButton";
	public const string concreteButtonName = "ConcreteButton";
	public const string cableButtonName = "CableButton";
	
	
	private void Start() {

		ToggleButtonGroupHandler toggleButtonGroupHandler = GetComponent<ToggleButtonGroupHandler>();
		
		Button[] buttons = toggleButtonGroupHandler.buttons;
		// A count other than four is only logged; assignment still goes ahead with whatever
		// buttons are present.
		if (buttons.Length != 4) {
			Debug.LogError(name + "MaterialButtonsEnabler: There are not exactly 4 material buttons!");
		}
		
		foreach (Button button in buttons) {
			_AssignButton(button);
		}
		
		// Runs before _ActivateStartMaterialButton, so the buttons are enabled or disabled before
		// the default one is toggled on.
		UpdateMaterialButtonsEnableState();
		
		// Get selected material from level controller
		_ActivateStartMaterialButton(toggleButtonGroupHandler);
	}
	
	
	public void UpdateMaterialButtonsEnableState() {
		// A null wood field means Start has not assigned the buttons yet, so the call does nothing
		// in that case.
		if (_woodButton == null) {
			return;
		}
		
		bool isFreeBuildModeEnabledInCurrentLevel = SingletonMonoBehaviour<LevelController>.Instance.isFreeBuildModeEnabledInCurrentLevel;
		BridgeLinkType currentBuildType = SingletonMonoBehaviour<BridgeController>.Instance.GetCurrentBuildType();
		
		LevelController levelController = SingletonMonoBehaviour<LevelController>.Instance;
		// Free build mode enables every button, whatever the level allows; otherwise each button
		// follows its own availability flag.
		_woodButton.isEnabled     = isFreeBuildModeEnabledInCurrentLevel || levelController.isWoodAvailable;
		_steelButton.isEnabled    = isFreeBuildModeEnabledInCurrentLevel || levelController.isSteelAvailable;
		_concreteButton.isEnabled = isFreeBuildModeEnabledInCurrentLevel || levelController.isConcreteAvailable;
		_cableButton.isEnabled    = isFreeBuildModeEnabledInCurrentLevel || levelController.isCableAvailable;

		// The stored build type is handed back to the bridge controller unchanged; None is
		// skipped.
		if (currentBuildType != BridgeLinkType.None) {
			SingletonMonoBehaviour<BridgeController>.Instance.SetCurrentBuildType(currentBuildType);
		}
	}
	
	
	// Get stored build type from the bridge controller and toggle the corresponding button on.
	// This is mostly relevant on returns to the map screen after a level has been restarted.
	// Note that this does not change the build type in the bridge controller.
	public void UpdateSelectionForCurrentBuildType() {
		// With None no button changes state; every other listed type turns exactly one button on
		// and the other three off.
		BridgeLinkType buildType = SingletonMonoBehaviour<BridgeController>.Instance.GetCurrentBuildType();
		if (buildType != BridgeLinkType.None) {
			SingletonMonoBehaviour<BridgeController>.Instance.SetCurrentBuildType(buildType);
			
			//ToggleGroup doesn't allow to set a state to initialize the group.
			//So the only way to select a specific material button, is to toggle it on, none otherwise.
			if (buildType == BridgeLinkType.Cable) {
				_cableButton.SetToggledOn(true);
				_concreteButton.SetToggledOn(false);
				_steelButton.SetToggledOn(false);
				_woodButton.SetToggledOn(false);
			}
			else if (buildType == BridgeLinkType.Concrete) {
				_cableButton.SetToggledOn(false);
				_concreteButton.SetToggledOn(true);
				_steelButton.SetToggledOn(false);
				_woodButton.SetToggledOn(false);
			}
			else if (buildType == BridgeLinkType.Steel) {
				_cableButton.SetToggledOn(false);
				_concreteButton.SetToggledOn(false);
				_steelButton.SetToggledOn(true);
				_woodButton.SetToggledOn(false);
			}
			else if (buildType == BridgeLinkType.Wood) {
				_cableButton.SetToggledOn(false);
				_concreteButton.SetToggledOn(false);
				_steelButton.SetToggledOn(false);
				_woodButton.SetToggledOn(true);
			}
		}
	}
	
	
	/// <summary>
	/// Chooses in the fixed order wood, steel, concrete, cable and looks only at availability, not
	/// free build mode. For example, a level with steel and cable available gets steel toggled on
	/// and the build type set to Steel.
	/// </summary>
	private void _ActivateStartMaterialButton(ToggleButtonGroupHandler toggleButtonGroupHandler) {
		LevelController levelController = SingletonMonoBehaviour<LevelController>.Instance;
		
		BridgeLinkType buildType = BridgeLinkType.None;
		
		//the first available material is used as default for current level
		if (levelController.isWoodAvailable) {
			toggleButtonGroupHandler.SetSingleButtonToggledOn(woodButtonName);
			buildType = BridgeLinkType.Wood;
		}
		else if (levelController.isSteelAvailable) {
			toggleButtonGroupHandler.SetSingleButtonToggledOn(steelButtonName);
			buildType = BridgeLinkType.Steel;
		}
		else if (levelController.isConcreteAvailable) {
			toggleButtonGroupHandler.SetSingleButtonToggledOn(concreteButtonName);
			buildType = BridgeLinkType.Concrete;
		}
		else if (levelController.isCableAvailable) {
			toggleButtonGroupHandler.SetSingleButtonToggledOn(cableButtonName);
			buildType = BridgeLinkType.Cable;
		}
		else {
			// When nothing is available no button is toggled and the build type below is still
			// set, to None.
			Debug.LogError(name + ":MaterialButtonsEnabler: No material is available!");
		}
		
		SingletonMonoBehaviour<BridgeController>.Instance.SetCurrentBuildType(buildType);
	}
	
	
	/// <summary>
	/// Names are compared exactly. A second button with the same name is logged and ignored, so the
	/// first one stays assigned.
	/// </summary>
	private void _AssignButton(Button button) {
		if (button.name == woodButtonName) {
			if (_woodButton == null) {
				_woodButton = button;
			} else {
				Debug.LogError(name + "MaterialButtonsEnabler: Button '" + button.name + "' assigned twice!");
			}
		} else if (button.name == steelButtonName) {
			if (_steelButton == null) {
				_steelButton = button;
			} else {
				Debug.LogError(name + "MaterialButtonsEnabler: Button '" + button.name + "' assigned twice!");
			}
		} else if (button.name == concreteButtonName) {
			if (_concreteButton == null) {
				_concreteButton = button;
			} else {
				Debug.LogError(name + "MaterialButtonsEnabler: Button '" + button.name + "' assigned twice!");
			}
		} else if (button.name == cableButtonName) {
			if (_cableButton == null) {
				_cableButton = button;
			} else {
				Debug.LogError(name + "MaterialButtonsEnabler: Button '" + button.name + "' assigned twice!");
			}
		}
	}
}
