/*
 * Turns region and level numbers into scene names, starts level loads through the screen
 * controller, and answers per-level questions from a tab-delimited level info table. The current
 * level is cached in _currentLevel, where -1 means unknown. LoadLevel sets it, Reset clears it,
 * and the currentLevel getter fills it in from the active scene name when it is still unknown.
 * Each table query maps a region and level to a global row through RegionLoader and then reads a
 * column chosen in the inspector.
 */
using System;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[AddComponentMenu("TordeRel/Bridge/Profile/LevelLoader")]
public class LevelLoader : SingletonMonoBehaviour<LevelLoader>
{
    /// <summary>
    /// Level count returned for the trains region, so a trains region has levels 0 to 5.
    /// </summary>
    public const int levelCountVersion1_2 = 6;
    /// <summary>
    /// Level count returned for winter, Easter and all other regions that are not trains or
    /// Halloween.
    /// </summary>
    public const int levelCount = 8;

    public const string levelPrefix = "Level";

    #region Debug Fields

    public bool isDebugLoggingStatus = false;

    #endregion
    #region Members

    #region Level Info Table

    [Tooltip("Level table")]
    public TextAsset levelInfoTable;

    [Tooltip("Level info table column: Length")]
    public int levelInfoTableLengthColumn;

    [Tooltip("Level info table column: Wood available")]
    public int levelInfoTableWoodColumn = 1;

    [Tooltip("Level info table column: Steel available")]
    public int levelInfoTableSteelColumn = 2;

    [Tooltip("Level info table column: Concrete available")]
    public int levelInfoTableConcreteColumn = 3;

    [Tooltip("Level info table column: Cable available")]
    public int levelInfoTableCableColumn = 4;

    /// <summary>
    /// Built in Awake from the table's text, and every column lookup reads its rows from here.
    /// </summary>
    private TabDelimitedTableReader _levelInfoTableReader;

    #endregion

    #region Level Loading
    
    private ScreenController _screenController;

    /// <summary>
    /// Holds -1 when the level is not yet known.
    /// </summary>
    private int _currentLevel;
    
    #endregion

    #endregion
    #region Attributes

    public int currentLevel
    {
        get
        {
            // When the level is unknown, it is parsed from the active scene name and the region
            // part is discarded. The result is stored, so later reads skip the parsing.
            if (_currentLevel == -1)
            {
                int region;
                Identifier.ExtractRegionAndLevel(SceneManager.GetActiveScene().name, out region, out _currentLevel);
            }
            return _currentLevel;
        }
        set
        {
            _currentLevel = value;
        }
    }

    #endregion
    #region MonoBehaviour API

    protected override void Awake()
    {
        base.Awake();
        
        // Clearing to -1 here means the first read of currentLevel is answered from the scene name
        // unless LoadLevel runs first.
        Reset();

        if (levelInfoTable == null)
        {
            UnityEngine.Debug.LogError("No level info table defined!");
        }

        _levelInfoTableReader = new TabDelimitedTableReader(levelInfoTable.text);
    }

    private void Start()
    {
        // LoadLevel uses this reference, so it must not be called before Start has run.
        _screenController = ScreenController.Instance;
    }

    #endregion
    #region Public API

    public void LoadLevel(int region, int level)
    {
        string scene = GetLevelSceneName(region, level);

        if (isDebugLoggingStatus)
        {
            UnityEngine.Debug.Log("Loading level " + level + " in region " + region);
        }

        // Set before the load starts, so currentLevel reports the new level without parsing a
        // scene name.
        _currentLevel = level;
        _screenController.LoadSceneWithLoadingScene("LevelLoadingScreen", scene);
    }

    public static bool IsMotorolaDevice()
    {
        return UnityEngine.SystemInfo.deviceModel.ToUpperInvariant().Contains("MOTOROLA");
    }

    public static string GetLevelSceneName(int region, int level)
    {
        string regionIdentifier = RegionLoader.GetRegionIdentifier(region);
        string levelIdentifier = GetLevelIdentifier(level);
        // For example, level 3 gives the region identifier followed by "Level3".
        string sceneName = regionIdentifier + levelIdentifier;
        return sceneName;
    }

    public static string GetLevelIdentifier(int level)
    {
        return levelPrefix + level;
    }

    public string GetLocalizedLevelName(int level)
    {
        return Localizer.Text("LC_Region_Name_Level" + level);
    }

    public string GetLocalizedLevelInfoLength(int region, int level)
    {
        // The length cell and the unit text are joined with no separator, so a cell of "120" is
        // followed directly by the unit.
        string localizedLengthText = string.Format("{0}{1}", _GetLength(region, level), Localizer.Text("LC_Region_Length_Unit"));
        return localizedLengthText;
    }

    /// <summary>
    /// Get the level info table cell for a given level in a given column.
    /// </summary>
    /// <param name="column">Column index into the level info table</param>
    private string _GetLevelInfoColumn(int region, int level, int column)
    {
        // Rows are indexed by the global level index, so the table's row order must follow
        // RegionLoader's level numbering.
        int levelIndex = RegionLoader.GetGlobalLevelIndex(region, level);
        if (_levelInfoTableReader.rowCount <= levelIndex)
        {
            UnityEngine.Debug.LogError("Not enough rows in level info table!");
        }

        string[] rowData = _levelInfoTableReader.GetRow(levelIndex);
        if (rowData.Length <= column)
        {
            UnityEngine.Debug.LogError("Not enough columns in level info table!");
        }

        // The column index comes from one of the inspector column fields.
        return rowData[column];
    }

    private string _GetLength(int region, int level)
    {
        return _GetLevelInfoColumn(region, level, levelInfoTableLengthColumn);
    }
    
    public string GetLocalizedLevelInfoMaterial(int region, int level)
    {
        string localizedMaterialText = Localizer.Text("LC_Region_Info_Materials");
        return localizedMaterialText;
    }

    public bool IsWoodAvailable(int region, int level)
    {
        return _IsMaterialAvailable(region, level, levelInfoTableWoodColumn);
    }

    public bool IsSteelAvailable(int region, int level)
    {
        return _IsMaterialAvailable(region, level, levelInfoTableSteelColumn);
    }

    public bool IsConcreteAvailable(int region, int level)
    {
        return _IsMaterialAvailable(region, level, levelInfoTableConcreteColumn);
    }

    public bool IsCableAvailable(int region, int level)
    {
        return _IsMaterialAvailable(region, level, levelInfoTableCableColumn);
    }

    private bool _IsMaterialAvailable(int region, int level, int column)
    {
        // A material counts as available when its cell has any text at all and as unavailable when
        // the cell is empty. The text itself is never read, so "x" and "0" both give true.
        return _GetLevelInfoColumn(region, level, column).Length > 0;
    }

    public string GetLocalizedCurrentLevelName()
    {
        string name;
        string scene = ScreenController.Instance.GetCurrentScene();

        // Check if the current scene is accessed directly (i.e. not loaded as part of a region)
        if (scene == null)
        {
            // Name is unknown in deep view
            name = "n/a";
        }
        else
        {
            // currentLevel may parse the active scene name here if no level has been set.
            name = GetLocalizedLevelName(LevelLoader.Instance.currentLevel);
        }

        return name;
    }

    public static int GetLastLevelOfRegion(int region)
    {
        // Levels are zero-based, so a region that uses 8 levels has 7 as its last level.
        return GetUsedLevelCountForRegion(region) - 1;
    }

    public bool IsLastLevelOfRegion(int region, int level)
    {
        return level == GetLastLevelOfRegion(region);
    }

    public void Reset()
    {
        _currentLevel = -1;
    }
    
    public LevelProfile GetCurrentLevelProfile()
    {
        // Combines the current region and current level of both loaders into a single profile
        // lookup.
        return PlayerProfile.Instance.GetLevelProfile(RegionLoader.Instance.currentRegion, LevelLoader.Instance.currentLevel);
    }

    public static int GetUsedLevelCountForRegion(int region)
    {
        // Checks run in this order, and the first match wins. Winter, Easter and default regions
        // give 8 levels and a trains region gives 6. Halloween takes its count from an external
        // constant.
        if (RegionLoader.IsWinterworldRegion(region))
        {
            return LevelLoader.levelCount;
        }
        else if (RegionLoader.IsEasterworldRegion(region))
        {
            return LevelLoader.levelCount;
        }
        else if (RegionLoader.IsDlc2TrainsRegion(region))
        {
            return LevelLoader.levelCountVersion1_2;
        }
        else if (RegionLoader.IsHalloweenworldRegion(region))
        {
            return TordeRel.Halloweenworld.usedLevelCountFirstRegion;
        }
        else
        {
            return LevelLoader.levelCount;
        }
    }

    #endregion
}
