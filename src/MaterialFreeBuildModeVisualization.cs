using UnityEngine;

/// <summary>
/// Adds some visualization to show that a material as been unlocked in freebuild mode
/// </summary>
public class MaterialFreeBuildModeVisualization : MonoBehaviour {
	
	public Transform unlockedIcon;

	//Used to check if the current level ist unlockt in freebuild mode
	LevelProfile _levelProfile;

	/// <summary>
	/// Set only when an icon is placed. For a material that is available in the level, no icon is
	/// placed, so the check in Update repeats every frame.
	/// </summary>
	bool thisItemIsUnlocked;

	// Use this for initialization
	void Start () {
		// The profile is read once. If it is null, the level never counts as unlocked.
		_levelProfile = SingletonMonoBehaviour<PlayerProfile>.Instance.GetCurrentLevelProfile();
	}
	
	// Update is called once per frame
	void Update () {
		if(_IsCurrentLevelUnlocked() && !thisItemIsUnlocked){
			UpdateMaterialIcon();
		}
	}

	void UpdateMaterialIcon(){
		BridgeLinkType currentBuildType = SingletonMonoBehaviour<BridgeController>.Instance.GetCurrentBuildType();

		if(this.name.Equals(MaterialButtonsEnabler.woodButtonName)){
			// Wood also counts as selected when no build type is set, which makes it the default.
			if(currentBuildType == BridgeLinkType.None || currentBuildType == BridgeLinkType.Wood){
				ToggleButtonOn();
			}

			//The material is locked in the current level, so instantiate the unlocked icons
			if(!SingletonMonoBehaviour<LevelController>.Instance.isWoodAvailable){
				InstantiateUnlockedIcon();
			}			
		}else if(this.name.Equals(MaterialButtonsEnabler.steelButtonName)){
			if(currentBuildType == BridgeLinkType.Steel){
				ToggleButtonOn();
			}

			//The material is locked in the current level, so instantiate the unlocked icons
			if(!SingletonMonoBehaviour<LevelController>.Instance.isSteelAvailable){
				InstantiateUnlockedIcon();
			}
		}else if(this.name.Equals(MaterialButtonsEnabler.concreteButtonName)){
			if(currentBuildType == BridgeLinkType.Concrete){
				ToggleButtonOn();
			}

			//The material is locked in the current level, so instantiate the unlocked icons
			if(!SingletonMonoBehaviour<LevelController>.Instance.isConcreteAvailable){
				InstantiateUnlockedIcon();
			}
		}else if(this.name.Equals(MaterialButtonsEnabler.cableButtonName)){
			if(currentBuildType == BridgeLinkType.Cable){
				ToggleButtonOn();
			}

			//The material is locked in the current level, so instantiate the unlocked icons
			if(!SingletonMonoBehaviour<LevelController>.Instance.isCableAvailable){
				InstantiateUnlockedIcon();
			}		
		}
	}

	void ToggleButtonOn(){
		//ToggleGroup doesn't allow to set a state to initialize the group.
		//So the only way to select a specific material button, is to toggle it on, none otherwise.
		SpriteButton spriteButton = transform.GetComponent<SpriteButton>();
		spriteButton.SetToggledOn(true);
	}

	void InstantiateUnlockedIcon(){
		//Move the unlocked icon on the material button
		Transform visualization = Instantiate (unlockedIcon);
		// The position is set after parenting, because assigning parent keeps the world position.
		// The icon goes to (-0.09, -0.09, 0.1) relative to the button.
		visualization.parent = transform;
		visualization.localPosition = new Vector3(-0.09f,-0.09f, 1 * 0.1f);
		thisItemIsUnlocked = true;
	}

	bool _IsCurrentLevelUnlocked() {
		if (_levelProfile != null) {
			int profileValue = 0;
			// Unlocked by either a positive profile value for this level or the global store flag.
			// Both need a non-null profile.
			if ( (_levelProfile.freeBuildModeUnlocked.Get(ref profileValue) && (profileValue > 0)) || InAppStoreManager.freeBuildModeUnlocked) {
				return true;
			}
		}
		return false;
	}
}
