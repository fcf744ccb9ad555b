/*
 * Shows or hides all children of this object by comparing a configured VehicleId with the player's
 * vehicle progress, using the chosen Mode. The initial state uses the profile's maximum vehicle id
 * for the current region and level. Later updates come from both profile change events, which pass
 * the new id directly.
 */
using UnityEngine;

public class VehicleProgressVisibility : MonoBehaviour {
	[SerializeField] private VehicleId vehicleId;
	[SerializeField] [Tooltip("GreaterThanOrEqual ... visible if the current VehicleId is greater than or equal to the given VehicleId\n" +
	                          "Equal ... visible if the current VehicleId is equal to the given VehicleId")]
	private Mode mode;

	Transform cachedTransform;


	public enum Mode {
		GreaterThanOrEqual,
		Equal
	}

	void Awake() {
		cachedTransform = gameObject.GetComponent<Transform>();
		// One handler serves both the normal and the free-build-mode events, so whichever fires
		// last decides visibility.
		SingletonMonoBehaviour<PlayerProfile>.Instance.VehiclePassedIDChanged += OnVehiclePassIdChanged;
		SingletonMonoBehaviour<PlayerProfile>.Instance.VehiclePassedID_freeBuildModeChanged += OnVehiclePassIdChanged;

		SetVisible(IsVisible());
	}

	bool IsVisible() {
		switch (mode) {
			case Mode.GreaterThanOrEqual:
				return IsGreaterThanOrEqual();
			case Mode.Equal:
				return IsEqual();
		}
		// A mode outside the named cases leaves the children visible here.
		return true;
	}

	bool IsGreaterThanOrEqual() {
		return GetMaximumVehicleIdOfCurrentLevel() >= vehicleId;
	}

	bool IsEqual() {
		return GetMaximumVehicleIdOfCurrentLevel() == vehicleId;
	}

	VehicleId GetMaximumVehicleIdOfCurrentLevel() {
		var profile = SingletonMonoBehaviour<PlayerProfile>.Instance;
		int region = SingletonMonoBehaviour<RegionLoader>.Instance.currentRegion;
		int level = SingletonMonoBehaviour<LevelLoader>.Instance.currentLevel;
		return profile.GetMaximumVehicleId(region, level);
	}

	void OnVehiclePassIdChanged(VehicleId vehicleId) {
		// In this handler, a mode outside the named cases hides the children instead.
		bool isVisible = false;
		switch (mode) {
			case Mode.GreaterThanOrEqual:
				isVisible = vehicleId >= this.vehicleId;
				break;
			case Mode.Equal:
				isVisible = vehicleId == this.vehicleId;
				break;
		}
		SetVisible(isVisible);
	}

	void SetVisible(bool isVisible) {
		cachedTransform.SetChildrenActive(isVisible);
	}
}
