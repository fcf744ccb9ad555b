using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The rules of the current level: the materials of the level info table, free-build mode, the budget, and the vehicles
/// that drive over the bridge in the simulation. A vehicle that passes the goal without having fallen off the bridge
/// accomplishes the level.
/// </summary>
[AddComponentMenu("TordeRel/Bridge/Level/LevelController")]
public class LevelController : SingletonMonoBehaviour<LevelController>
{
    [Serializable]
    public class LevelVehicle
    {
        public VehicleId vehicleId;
        public GameObject prefab;
        [Tooltip("Weight the vehicle puts on the bridge (Vehicle.VehicleGameMass)")]
        public float gameMass = 1.0f;
    }

    public int budget = 10000;

    public LevelVehicle[] vehicles = new LevelVehicle[0];
    public VehicleId currentVehicleId = VehicleId.Car;

    [Tooltip("Start position of the vehicles in plane coordinates")]
    public Vector2 vehicleStartPosition;

    [Tooltip("Plane x coordinate a vehicle has to pass to accomplish the level")]
    public float goalPositionX;

    [Tooltip("Plane units a vehicle may be below its start position when it passes the goal; lower, it has fallen off the bridge")]
    public float maximumDropAtGoal = 2.0f;

    public event Action<VehicleId> Accomplished;

    private GameObject _vehicleInstance;
    private VehicleId _vehicleInstanceId;
    private bool _isVehicleAccomplished;

    #region Materials

    public bool isWoodAvailable
    {
        get { return LevelLoader.Instance.IsWoodAvailable(_currentRegion, _currentLevel); }
    }

    public bool isSteelAvailable
    {
        get { return LevelLoader.Instance.IsSteelAvailable(_currentRegion, _currentLevel); }
    }

    public bool isConcreteAvailable
    {
        get { return LevelLoader.Instance.IsConcreteAvailable(_currentRegion, _currentLevel); }
    }

    public bool isCableAvailable
    {
        get { return LevelLoader.Instance.IsCableAvailable(_currentRegion, _currentLevel); }
    }

    public bool IsMaterialAvailable(BridgeLinkType linkType)
    {
        if (isFreeBuildModeEnabledInCurrentLevel)
        {
            // Free-build mode allows every material but None, whatever the level table says.
            return linkType != BridgeLinkType.None;
        }
        switch (linkType)
        {
            case BridgeLinkType.Wood: return isWoodAvailable;
            case BridgeLinkType.Steel: return isSteelAvailable;
            case BridgeLinkType.Concrete: return isConcreteAvailable;
            case BridgeLinkType.Cable: return isCableAvailable;
        }
        return false;
    }

    #endregion
    #region Budget

    /// <summary>
    /// Free-build mode: unlocked for all levels by the purchase or for this level with credits.
    /// </summary>
    public bool isFreeBuildModeEnabledInCurrentLevel
    {
        get
        {
            if (InAppStoreManager.freeBuildModeUnlocked)
            {
                return true;
            }
            LevelProfile levelProfile = LevelLoader.Instance.GetCurrentLevelProfile();
            int unlocked = 0;
            // Unlocked for this level only when the profile gives a value and that value is above
            // zero.
            return levelProfile != null && levelProfile.freeBuildModeUnlocked.Get(ref unlocked) && unlocked > 0;
        }
    }

    /// <summary>
    /// The level's budget; roundedToCosts rounds it down to the 50 steps the link costs are counted in.
    /// </summary>
    public int GetTotalBudget(bool roundedToCosts)
    {
        // Integer division rounds toward zero: 10120 gives 10100, and 10049 gives 10000.
        return roundedToCosts ? budget / 50 * 50 : budget;
    }

    /// <summary>
    /// Whether the link the player is dragging may be built: its material is available, it fits the bridge, and it
    /// keeps within the budget (in free-build mode: within the maximum link count).
    /// </summary>
    public bool CanBuildCurrentBuildingUI()
    {
        BridgeController bridgeController = BridgeController.Instance;
        BridgeLink link = bridgeController.buildingUILink;
        if (link == null || !IsMaterialAvailable(link.LinkType))
        {
            return false;
        }
        if (!bridgeController.CanAddLink(link.GetJoint(0).GetOriginalPos(), link.GetJoint(1).GetOriginalPos()))
        {
            return false;
        }
        if (isFreeBuildModeEnabledInCurrentLevel)
        {
            // The budget is ignored here. The check is strictly less, so after this link the count
            // is at most the maximum.
            return bridgeController.GetTotalLinkCount() < bridgeController.MaximumAllowedLinks;
        }
        // Spending exactly the rounded budget is allowed: 9900 spent plus a 200 link against 10120
        // gives 10100, which fits.
        return bridgeController.GetSpentMoney() + link.GetCosts() <= GetTotalBudget(true);
    }

    #endregion
    #region Vehicles

    public void StartVehicles()
    {
        // Keeps at most one vehicle instance alive.
        StopVehicles();
        foreach (LevelVehicle vehicle in vehicles)
        {
            // The first entry with the current id and a prefab is spawned; later entries are
            // ignored.
            if (vehicle.vehicleId == currentVehicleId && vehicle.prefab != null)
            {
                _vehicleInstance = Instantiate(vehicle.prefab, BridgeController.CoordWorld(vehicleStartPosition), vehicle.prefab.transform.rotation);
                _vehicleInstance.SetActive(true);
                foreach (Vehicle spawned in _vehicleInstance.GetComponentsInChildren<Vehicle>())
                {
                    // Every Vehicle under the instance gets the level's mass in place of the
                    // prefab's.
                    spawned.VehicleGameMass = vehicle.gameMass;
                }
                _vehicleInstanceId = vehicle.vehicleId;
                // Cleared so the new run can raise Accomplished again.
                _isVehicleAccomplished = false;
                return;
            }
        }
        Debug.LogWarning(name + ":LevelController: No vehicle " + currentVehicleId + " in this level");
    }

    public void StopVehicles()
    {
        if (_vehicleInstance != null)
        {
            Destroy(_vehicleInstance);
        }
        // Cleared at once, because Destroy takes effect only at the end of the frame.
        _vehicleInstance = null;
    }

    void FixedUpdate()
    {
        // Accomplished is raised at most once per started vehicle.
        if (_vehicleInstance == null || _isVehicleAccomplished)
        {
            return;
        }

        List<Vehicle> counted = new List<Vehicle>();
        foreach (Vehicle vehicle in _vehicleInstance.GetComponentsInChildren<Vehicle>())
        {
            if (vehicle.triggerCheckpoints && (vehicle.triggerCheckpointIfExploded || !vehicle.isExploded))
            {
                counted.Add(vehicle);
            }
        }
        // With no vehicle counted, for example when all have exploded, the level is not
        // accomplished.
        if (counted.Count == 0)
        {
            return;
        }
        foreach (Vehicle vehicle in counted)
        {
            Vector2 position = BridgeController.CoordPlane(vehicle.transform.position);
            // Every counted vehicle must be past the goal and not too low: a start y of 3 and a
            // drop of 2 need y of at least 1.
            if (position.x < goalPositionX || position.y < vehicleStartPosition.y - maximumDropAtGoal)
            {
                return;
            }
        }

        _isVehicleAccomplished = true;
        if (Accomplished != null)
        {
            Accomplished(_vehicleInstanceId);
        }
    }

    #endregion

    int _currentRegion
    {
        get { return RegionLoader.Instance.currentRegion; }
    }

    int _currentLevel
    {
        get { return LevelLoader.Instance.currentLevel; }
    }
}
