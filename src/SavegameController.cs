/*
 * Stores, finds, loads and deletes bridge saves laid out as base/region/level/file, with five
 * numbered SavegameN.bridge slots and one Autosave.bridge per level. The primary tree lives under
 * the persistent data path and goes through CloudStorage. In the demo version with
 * external-storage write permission, each save is also written to a mirrored tree on external
 * storage through plain Directory and File calls. Loading into a fresh scene takes three steps: a
 * WithScene call queues what to load and starts the level, OnSecondSceneLoaded marks the scene
 * ready, and Update applies the save once a BridgeController exists.
 */
using System;
using System.Linq;
using TordeRel;
using TordeRel.CloudStorage;
using TordeRel.WrappedSystemIO;
using UnityEngine;
using Object = UnityEngine.Object;

[AddComponentMenu("TordeRel/Bridge/Profile/SavegameController")]
public class SavegameController : SingletonMonoBehaviour<SavegameController> {
    public const int SAVEGAME_COUNT = 5;
    public const string SAVEGAME_PREFIX = "Savegame";
    public const string SAVEGAME_POSTFIX = ".bridge";
    private const string additionalFreeVersionDirectory = "BridgeConstructorFree";
    public const string AUTOSAVE = "Autosave.bridge";

    /// <summary>
    /// When set, saving and loading log the paths they use.
    /// </summary>
    public bool isDebugLoggingStatus;

    /// <summary>
    /// Full path of a save queued for Update to load once the level scene is ready; null when
    /// nothing is queued, and it wins over defaultSaveToLoad.
    /// </summary>
    private string _savegameToLoad;
    private DefaultSavegame defaultSaveToLoad;
    /// <summary>
    /// Set by the WithScene loaders so that only a scene load they started turns into
    /// isSceneLoaded.
    /// </summary>
    private bool _isLoadingSavegame;
    /// <summary>
    /// Raised by OnSecondSceneLoaded and cleared by Update on the first frame a BridgeController
    /// exists, so it may stay set across several frames.
    /// </summary>
    private bool isSceneLoaded;
    private ScreenController screenController;
    [SerializeField]
    private DefaultSavegame[] defaultSavegames = new DefaultSavegame[0];

    private static string _persistentDataPath;

    private void Start() {
        screenController = SingletonMonoBehaviour<ScreenController>.Instance;
        // Subscribes before any load can be queued, then makes sure every region and level folder
        // exists.
        screenController.SecondSceneLoadedEvent += this.OnSecondSceneLoaded;
        this.CreateSavegameDirectoryStructure();
    }



    /// <summary>
    /// Uses Application.persistentDataPath unless that path lies outside /data/data/ and a
    /// Profile.dat already exists under the AndroidHelper local path, in which case the local path
    /// wins. The result is cached once non-empty, and an exception during the check is logged and
    /// leaves the default path.
    /// </summary>
    public static string GetPersistentDataPath() {
        if (!string.IsNullOrEmpty(_persistentDataPath))
            return _persistentDataPath;
        
        _persistentDataPath = Application.persistentDataPath;

        try {
            //On any device Application.persistentDataPath has the structure /data/data/{bundle id} while
            //on the emulator it has the structure /mnt/sdcard/Android/data/{bundle id}

            if (!Application.persistentDataPath.StartsWith("/data/data/")) {
                string localPersistantDataPath = AndroidHelper.GetLocalPersistantDataPath();
                if (File.Exists(localPersistantDataPath + "/Profile.dat")) {
                    Debug.Log("Found savegame at local storage, so using local storage as persistentDataPath");
                    _persistentDataPath = localPersistantDataPath;
                }
            }
        } catch (Exception e) {
            Debug.LogWarning("Exception when checking for local storage save game: " + e);
        }

        return _persistentDataPath;
    }
    
    /// <summary>
    /// Mirrored save tree: the external storage directory plus BridgeConstructorFree.
    /// </summary>
    public static string GetAdditionalFreeVersionDataPath() {
        return AndroidHelper.GetExternalStorageDirectory() + "/" + additionalFreeVersionDirectory;
    }

    /// <summary>
    /// Mirrored saves are written only for the demo version with external-storage write permission
    /// granted; both are checked anew on every call.
    /// </summary>
    public static bool WriteAdditionalSavegame() {
        return SingletonMonoBehaviour<TordeRelApplication>.Instance.isDemoVersion &&
               AndroidHelper.CheckSelfPermission("android.permission.WRITE_EXTERNAL_STORAGE");
    }

    public void CreateSavegameDirectoryStructure() {
        this.CreateSavegameDirectoryStructure(GetPersistentDataPath(), false);
        if(WriteAdditionalSavegame()) {
            this.CreateSavegameDirectoryStructure(GetAdditionalFreeVersionDataPath(),true);
        }             
    }

    /// <summary>
    /// Creates one folder per region and one per level inside each, e.g. 2 regions and 3 levels
    /// give 2 region folders and 6 level folders. Folders that already exist are left alone.
    /// </summary>
    private void CreateSavegameDirectoryStructure(string baseDirectory, bool isAdditionalSavegame) {
        Debug.Log("Creating savegame directory structure if it does not exist");

        for (int region = 0; region < RegionLoader.regionCount; region++) {
            string regionPath = GetSavegameRegionPath(baseDirectory,region);
            if (!Directory.Exists(regionPath)) {
                if(isAdditionalSavegame)
                    Directory.CreateDirectory(regionPath);
                else
                    CloudStorage.DirectoryCreate(regionPath);
            }
            for (int level = 0; level < LevelLoader.levelCount; level++) {
                string levelPath = regionPath + GetSavegameLevelPath(level);

                if (!Directory.Exists(levelPath)) {
                    if(isAdditionalSavegame)
                        Directory.CreateDirectory(levelPath);
                    else
                        CloudStorage.DirectoryCreate(levelPath);
                }
            }
        }
    }

    public static string GetSavegameRegionPath(string baseDirectory, int region) {
        return baseDirectory + "/" + RegionLoader.GetRegionIdentifier(region);
    }

    public static string GetSavegameLevelPath(int level) {
        return "/Level" + level;
    }

    /// <summary>
    /// Returns one flag per slot, with the index equal to the slot number, checking only the
    /// primary CloudStorage tree.
    /// </summary>
    public bool[] ScanSavegames(int region, int level) {
        bool[] exists = new bool[SAVEGAME_COUNT];
        for (int savegame = 0; savegame < SAVEGAME_COUNT; savegame++) {
            string path = GetPersistentDataPath() + "/" + RegionLoader.GetRegionIdentifier(region) + "/" + LevelLoader.GetLevelIdentifier(level) + "/" + GetSavegameIdentifier(savegame);
            exists[savegame] = CloudStorage.FileExists(path);
        }
        return exists;
    }

    public static string GetSavegameIdentifier(int savegame) {
        return SAVEGAME_PREFIX + savegame + SAVEGAME_POSTFIX;
    }

    /// <summary>
    /// Ignores scene loads not started by a WithScene call; otherwise clears the pending flag and
    /// hands over to Update.
    /// </summary>
    public void OnSecondSceneLoaded(object sender, EventArgs arguments) {
        if (_isLoadingSavegame) {
            _isLoadingSavegame = false;
            if (isDebugLoggingStatus) Debug.Log("Loading '" + _savegameToLoad + "'");
            isSceneLoaded = true;
        }
    }

    /// <summary>
    /// Example: base /p and slot 2 give /p/{region id}/{level id}/Savegame2.bridge.
    /// </summary>
    public string GetSavegamePath(string baseDirectory, int region, int level, int savegame) {
        return baseDirectory + "/" + RegionLoader.GetRegionIdentifier(region) + "/" + LevelLoader.GetLevelIdentifier(level) + "/" + GetSavegameIdentifier(savegame);
    }

    public string GetAutosavePath(string baseDirectory, int region, int level) {
        return baseDirectory + "/" + RegionLoader.GetRegionIdentifier(region) + "/" + LevelLoader.GetLevelIdentifier(level) + "/" + AUTOSAVE;
    }

    /// <summary>
    /// Does nothing unless the application is synchronized with the cloud. Otherwise it saves to
    /// the primary path and, when WriteAdditionalSavegame holds, again to the mirrored tree with
    /// SaveBridge's flag set.
    /// </summary>
    public void CreateSavegame(int region, int level, int savegame) {
        if (!BridgeConstructorApplication.Instance.IsSynchronizedWithCloud)
            return;
        string path = GetSavegamePath(GetPersistentDataPath(), region, level, savegame);
        if (isDebugLoggingStatus) Debug.Log("Saving game to '" + path + "'");
        SingletonMonoBehaviour<BridgeController>.Instance.SaveBridge(path, false);
        if (WriteAdditionalSavegame()) {
            SingletonMonoBehaviour<BridgeController>.Instance.SaveBridge(GetSavegamePath(GetAdditionalFreeVersionDataPath(), region, level, savegame),true);    
        }        
    }

    /// <summary>
    /// Same rules as CreateSavegame, for the level's single autosave.
    /// </summary>
    public void CreateAutosave(int region, int level) {
        if (!BridgeConstructorApplication.Instance.IsSynchronizedWithCloud)
            return;

        string path = GetAutosavePath(GetPersistentDataPath(), region, level);
        if (isDebugLoggingStatus) Debug.Log("Saving game to '" + path + "'");
        SingletonMonoBehaviour<BridgeController>.Instance.SaveBridge(path, false);
        if (WriteAdditionalSavegame()) {
            SingletonMonoBehaviour<BridgeController>.Instance.SaveBridge(GetAutosavePath(GetAdditionalFreeVersionDataPath(), region, level), true);
        }    
    }

    public void LoadSavegame(string path) {
        if (isDebugLoggingStatus) Debug.Log("Loading game from '" + path + "'");
        SingletonMonoBehaviour<BridgeController>.Instance.LoadBridge(path);
    }

    public void LoadSavegame(int region, int level, int savegame) {
        var path = GetSavegamePath(GetPersistentDataPath(), region, level, savegame);
        this.LoadSavegame(path);
    }

    /// <summary>
    /// Queues the slot path and starts the level load; Update applies the save after
    /// OnSecondSceneLoaded fires.
    /// </summary>
    public void LoadSavegameWithScene(int region, int level, int savegame) {
        this._savegameToLoad = GetSavegamePath(GetPersistentDataPath(), region, level, savegame);
        SingletonMonoBehaviour<LevelLoader>.Instance.LoadLevel(region, level);
        this._isLoadingSavegame = true;
    }
    public void LoadAutosaveWithScene(int region, int level) {
        this._savegameToLoad = GetAutosavePath(GetPersistentDataPath(), region, level);
        SingletonMonoBehaviour<LevelLoader>.Instance.LoadLevel(region, level);
        this._isLoadingSavegame = true;
    }

    public bool HasAutosave(int region, int level) {        
        var path = GetAutosavePath(GetPersistentDataPath(), region, level);
        return CloudStorage.FileExists(path);
    }

    private void Update() {
        // Applies at most one queued save per scene load, a queued path before a bundled default,
        // and only once a BridgeController instance exists.
        if (this.isSceneLoaded && SingletonMonoBehaviour<BridgeController>.DoesInstanceExist()) {
            this.isSceneLoaded = false;

            if (this._savegameToLoad != null) {
                this.LoadSavegame(this._savegameToLoad);
                this._savegameToLoad = null;

            }
            else if (this.defaultSaveToLoad != null) {
                SingletonMonoBehaviour<BridgeController>.Instance.LoadBridge(this.defaultSaveToLoad.file.bytes);
                this.defaultSaveToLoad = null;
            }
        }
    }

    /// <summary>
    /// Removes every region and level's autosave and five slots, each with its .png, from the
    /// primary tree and, when WriteAdditionalSavegame holds, from the mirrored tree.
    /// </summary>
    public void DeleteAllSavegames() {
        Debug.Log("Deleting all savegames");
        for (int region = 0; region < RegionLoader.regionCount; region++) {
            for (int level = 0; level < LevelLoader.levelCount; level++) {
                // The try covers one level, so an exception skips that level's remaining files, is
                // logged, and the loop continues with the next level.
                try {
                    string defaultpath = GetAutosavePath(GetPersistentDataPath(), region, level);
                    CloudStorage.FileDelete(defaultpath);
                    CloudStorage.FileDelete(defaultpath + ".png");
                    if (WriteAdditionalSavegame()) {
                        string freepath = GetAutosavePath(GetAdditionalFreeVersionDataPath(), region, level);
                        File.Delete(freepath);
                        File.Delete(freepath + ".png");
                    }                         

                    for (int savegame = 0; savegame < SAVEGAME_COUNT; savegame++) {
                        defaultpath = GetSavegamePath(GetPersistentDataPath(), region, level, savegame);
                        CloudStorage.FileDelete(defaultpath);
                        CloudStorage.FileDelete(defaultpath + ".png");
                        
                        if (WriteAdditionalSavegame()) {
                            string freepath = GetSavegamePath(GetAdditionalFreeVersionDataPath(), region, level, savegame);
                            File.Delete(freepath);
                            File.Delete(freepath + ".png");
                        }           
                    }
                } catch (Exception e) {
                    Debug.LogWarning(e.Message);
                }
            }
        }
    }

    public bool HasDefaultSavegame(int region, int level) {
        return this.defaultSavegames.Any(s => s.region == region && s.level == level);
    }

    /// <summary>
    /// First throws when no bundled save matches, so this needs a matching entry, which
    /// HasDefaultSavegame reports.
    /// </summary>
    public void LoadDefaultSaveWithScene(int region, int level) {
        this.defaultSaveToLoad = this.defaultSavegames.First(s => s.region == region && s.level == level);
        SingletonMonoBehaviour<LevelLoader>.Instance.LoadLevel(region, level);
        this._isLoadingSavegame = true;
    }

    [Serializable]
    private class DefaultSavegame {
        public int region;
        public int level;
        public TextAsset file;
    }
}
