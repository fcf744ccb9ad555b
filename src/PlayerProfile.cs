/*
 * Keeps the player's PersistentProfile in memory. It writes the profile to Profile.dat through
 * CloudStorage after each change, on pause and on quit. Awake loads the file; when the file is
 * missing, or Deserialize rejects it, the fresh profile stays in place. Start subscribes to the
 * screen controller's second-scene event, so each newly loaded LevelController's Accomplished
 * event reaches SetVehiclePassed. SetVehiclePassed records only heavier vehicles and raises the
 * matching changed event.
 */
using System;
using TordeRel.CloudStorage;
using TordeRel.WrappedSystemIO;
using UnityEngine;
using World = PersistentProfile.World;

/// <summary>
/// The player's credits, progress and current world. Saved as Profile.dat in the persistent data path whenever
/// it changes, on pause and on quit, and read back when the profile awakes.
/// </summary>
[AddComponentMenu("TordeRel/Bridge/Profile/PlayerProfile")]
public class PlayerProfile : SingletonMonoBehaviour<PlayerProfile>
{
    public const string profileFileName = "Profile.dat";

    public bool isDebugLoggingStatus;

    /// <summary>
    /// Each event is raised only when the stored id rises, and only after the new value has been
    /// saved.
    /// </summary>
    public event Action<VehicleId> VehiclePassedIDChanged;
    public event Action<VehicleId> VehiclePassedID_freeBuildModeChanged;

    /// <summary>
    /// Replaced wholesale by Load and Reset. Level entries are added lazily by GetLevelProfile.
    /// </summary>
    private PersistentProfile _profile = new PersistentProfile();
    private bool _isLoaded;
    /// <summary>
    /// The LevelController last subscribed to, so a controller already handled is not subscribed a
    /// second time.
    /// </summary>
    private LevelController _levelController;

    /// <summary>
    /// Every assignment writes the whole profile to disk.
    /// </summary>
    public int ingameCredits
    {
        get
        {
            return _profile.ingameCredits;
        }
        set
        {
            _profile.ingameCredits.Set(value);
            Save();
        }
    }

    #region MonoBehaviour API

    protected override void Awake()
    {
        base.Awake();

        // Loads during Awake, so the data is present before Start subscribes to scene events.
        Load();
    }

    private void Start()
    {
        if (ScreenController.DoesInstanceExist())
        {
            // Without a ScreenController no level controller is ever hooked up, and
            // accomplishments are not recorded here.
            ScreenController.Instance.SecondSceneLoadedEvent += OnSecondSceneLoaded;
        }
    }

    private void OnApplicationPause(bool isPaused)
    {
        if (isPaused)
        {
            Save();
        }
    }

    private void OnApplicationQuit()
    {
        Save();
    }

    #endregion
    #region Public API

    public static bool IsPersistentProfileLoaded()
    {
        // Also true when no file existed or the file was rejected, because Load sets the flag in
        // every case.
        return DoesInstanceExist() && Instance._isLoaded;
    }

    /// <summary>
    /// Adds (or with a negative amount takes) credits. Refuses, and returns false, if the credits would go below zero.
    /// </summary>
    public static bool AddIngameCredits(int credits)
    {
        if (!DoesInstanceExist())
        {
            return false;
        }

        PlayerProfile profile = Instance;
        // With 50 credits, -80 gives -30, so the call returns false and nothing changes. With -30
        // the result is 20, which is saved through the property setter.
        int newCredits = profile.ingameCredits + credits;
        if (newCredits < 0)
        {
            return false;
        }

        profile.ingameCredits = newCredits;
        return true;
    }

    public void Reset(bool deleteFiles)
    {
        // With deleteFiles the new profile lives only in memory until the next Save. Otherwise it
        // overwrites the file at once.
        _profile = new PersistentProfile();
        if (deleteFiles)
        {
            string path = GetProfilePath();
            if (CloudStorage.FileExists(path))
            {
                CloudStorage.FileDelete(path);
            }
        }
        else
        {
            Save();
        }
    }

    public LevelProfile GetCurrentLevelProfile()
    {
        return LevelLoader.Instance.GetCurrentLevelProfile();
    }

    public LevelProfile GetLevelProfile(int region, int level)
    {
        // Region 2, level 5 gives key 2005.
        int key = PersistentProfile.GetKey(region, level);
        LevelProfile levelProfile;
        // An unplayed level gets a new entry here, which is written out on the next Save.
        if (!_profile.levelProfiles.TryGetValue(key, out levelProfile))
        {
            levelProfile = new LevelProfile();
            _profile.levelProfiles[key] = levelProfile;
        }
        return levelProfile;
    }

    public bool IsAccomplished(int region, int level, bool includeFreeBuildMode)
    {
        return GetLevelProfile(region, level).IsAccomplished(includeFreeBuildMode);
    }

    public VehicleId GetMaximumVehicleId(int region, int level)
    {
        return GetLevelProfile(region, level).GetMaximumVehicleId();
    }

    /// <summary>
    /// Records that a vehicle crossed the bridge of a level. Only a heavier vehicle than before counts.
    /// </summary>
    public void SetVehiclePassed(int region, int level, VehicleId vehicleId, bool isFreeBuildMode)
    {
        LevelProfile levelProfile = GetLevelProfile(region, level);
        if (isFreeBuildMode)
        {
            // A vehicle no heavier than the stored one returns without saving and without raising
            // the event.
            if (vehicleId <= levelProfile.vehiclePassedId_freeBuildMode)
            {
                return;
            }
            levelProfile.vehiclePassedId_freeBuildMode = vehicleId;
            Save();
            if (VehiclePassedID_freeBuildModeChanged != null)
            {
                VehiclePassedID_freeBuildModeChanged(vehicleId);
            }
        }
        else
        {
            if (vehicleId <= levelProfile.vehiclePassedId)
            {
                return;
            }
            levelProfile.vehiclePassedId = vehicleId;
            Save();
            if (VehiclePassedIDChanged != null)
            {
                VehiclePassedIDChanged(vehicleId);
            }
        }
    }

    public World GetCurrentWorld()
    {
        return _profile.currentWorld;
    }

    public void SetCurrentWorld(World world)
    {
        _profile.currentWorld = world;
        Save();
    }

    public void IncrementWinterworldSantaClausExplosionCount()
    {
        _profile.winterworldSantaClausExplosionCount++;
        Save();
    }

    #endregion
    #region Private

    private void Save()
    {
        string directory = Application.persistentDataPath;
        // The directory is created first, so the write has a place to land.
        if (!Directory.Exists(directory))
        {
            CloudStorage.DirectoryCreate(directory);
        }
        CloudStorage.WriteAllBytes(GetProfilePath(), _profile.Serialize());
    }

    private static string GetProfilePath()
    {
        return Application.persistentDataPath + "/" + profileFileName;
    }

    private void Load()
    {
        string path = GetProfilePath();
        if (CloudStorage.FileExists(path))
        {
            PersistentProfile profile = PersistentProfile.Deserialize(CloudStorage.ReadAllBytes(path));
            if (profile != null)
            {
                _profile = profile;
            }
            else
            {
                Debug.LogWarning("Profile '" + path + "' is corrupt, starting with a new profile");
            }
        }

        _isLoaded = true;
        if (isDebugLoggingStatus)
        {
            Debug.Log("Profile loaded: " + ingameCredits + " credits");
        }
    }

    private void OnSecondSceneLoaded(object sender, EventArgs arguments)
    {
        // The Accomplished handler is added only for a controller not seen before.
        if (LevelController.DoesInstanceExist() && LevelController.Instance != _levelController)
        {
            _levelController = LevelController.Instance;
            _levelController.Accomplished += OnLevelAccomplished;
        }
    }

    private void OnLevelAccomplished(VehicleId vehicleId)
    {
        // The level's free build flag decides which of the two stored ids is updated.
        SetVehiclePassed(RegionLoader.Instance.currentRegion, LevelLoader.Instance.currentLevel, vehicleId,
            LevelController.Instance.isFreeBuildModeEnabledInCurrentLevel);
    }

    #endregion
}
