using System;
using TordeRel;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The regions of the game and the current one. Regions 0-4 are the default world, 5-7 the DLC1 world (Slope Mania),
/// then the winter world, the easter world, the three DLC2 train regions and the halloween world.
/// </summary>
[AddComponentMenu("TordeRel/Bridge/Profile/RegionLoader")]
public class RegionLoader : SingletonMonoBehaviour<RegionLoader>
{
    public const int regionCount = 14;
    public const int defaultWorldRegionCount = 5;
    public const int dlc1WorldRegionCount = 3;

    public const string regionPrefix = "Region";

    public bool isDebugLoggingStatus = false;

    private int _currentRegion;

    /// <summary>
    /// The region of the level scene that is shown, else the region that was entered last.
    /// </summary>
    public int currentRegion
    {
        get
        {
            int region;
            int level;
            Identifier.ExtractRegionAndLevel(SceneManager.GetActiveScene().name, out region, out level);
            return region >= 0 ? region : _currentRegion;
        }
        set
        {
            _currentRegion = value;
        }
    }

    /// <summary>
    /// Shows the level map of a region (the scene named by the region's identifier).
    /// </summary>
    public void LoadRegion(int region)
    {
        if (isDebugLoggingStatus)
        {
            Debug.Log("Loading region " + region);
        }

        currentRegion = region;
        ScreenController.Instance.LoadSceneWithLoadingScene("MenuLoadingScreen", GetRegionIdentifier(region));
    }

    public bool IsFirstDefaultWorldLevel(int region, int level)
    {
        return region == 0 && level == 0;
    }

    public static string GetRegionIdentifier(int region)
    {
        return regionPrefix + region;
    }

    /// <summary>
    /// Index of a level counted over the used levels of all regions in order.
    /// </summary>
    public static int GetGlobalLevelIndex(int region, int level)
    {
        if (region < 0 || region >= regionCount || level < 0 || level >= LevelLoader.GetUsedLevelCountForRegion(region))
        {
            throw new ArgumentOutOfRangeException("level", "No level " + level + " in region " + region);
        }

        int index = level;
        for (int previousRegion = 0; previousRegion < region; previousRegion++)
        {
            index += LevelLoader.GetUsedLevelCountForRegion(previousRegion);
        }
        return index;
    }

    public static void GetRegionAndLevel(int globalLevelIndex, out int region, out int level)
    {
        if (globalLevelIndex >= 0)
        {
            int index = globalLevelIndex;
            for (region = 0; region < regionCount; region++)
            {
                int levelCount = LevelLoader.GetUsedLevelCountForRegion(region);
                if (index < levelCount)
                {
                    level = index;
                    return;
                }
                index -= levelCount;
            }
        }

        throw new ArgumentOutOfRangeException("globalLevelIndex", "No level with the global index " + globalLevelIndex);
    }

    public static int GetDefaultWorldLevelCount()
    {
        int count = 0;
        for (int region = 0; region < defaultWorldRegionCount; region++)
        {
            count += LevelLoader.GetUsedLevelCountForRegion(region);
        }
        return count;
    }

    public static bool IsDefaultWorldRegion(int region)
    {
        return region >= 0 && region < defaultWorldRegionCount;
    }

    public static bool IsDlc1WorldRegion(int region)
    {
        return region >= defaultWorldRegionCount && region < defaultWorldRegionCount + dlc1WorldRegionCount;
    }

    public static bool IsDlc2TrainsRegion(int region)
    {
        return region >= Dlc2Trains.firstRegion && region <= Dlc2Trains.lastRegion;
    }

    public static bool IsWinterworldRegion(int region)
    {
        return region == Winterworld.firstRegion;
    }

    public static bool IsEasterworldRegion(int region)
    {
        return region == Easterworld.firstRegion;
    }

    public static bool IsHalloweenworldRegion(int region)
    {
        return region == Halloweenworld.firstRegion;
    }
}
