/*
 * A singleton holding the trains content's settings: region numbers, purchase bonus coins, rail
 * track materials and score weights, along with whether the content is owned. Ownership is an
 * in-memory flag set by SetAcquired, and the cheat unlock also counts as owned. On the first
 * acquisition, the player's current world switches to the trains world once, if that is requested.
 * The region check defers to RegionLoader's current region.
 */
using TordeRel.InAppStore;

using UnityEngine;

namespace TordeRel
{
  internal class Dlc2Trains : SingletonMonoBehaviour<Dlc2Trains>
  {

    /// <summary>
    /// The trains regions are 10 through 12, so lastRegion equals thirdRegion.
    /// </summary>
    public const int firstRegion = 10;
    public const int secondRegion = 11;
    public const int thirdRegion = 12;

    public const int lastRegion = 12;
    public const int usedLevelCountPerRegion = 6; //per region
    public const int levelCountToLastUsedLevel = 22;

    public int freeCoinsAddedOnPurchase = 10;
    public int firstLevelThatRequiresPurchase = 2; //note: different world can have the first lvl in the pack(s) & not the same number)

    //register purchase

    private bool isAcquired = false;

    public bool setDlc2TrainsWorldUponPurchase;

    public BridgeLinkMaterialSet Wood_Materials_Track;
    public BridgeLinkMaterialSet Steel_Materials_Track;

    public float Score_LevelBase = 10000.0f;
    public float Score_LevelPerTotalMoney = 1.0f;
    public float Score_PerMoneyLeft = 10.0f;
    public float Score_LevelBase_Truck = 10000.0f;
    public float Score_LevelPerTotalMoney_Truck = 0.5f;
    public float Score_PerMoneyLeft_Truck = 15.0f;

    internal bool CanSetGridSize(ConstructionPlane.Grid grid)
    {
      // Every grid size is accepted.
      return true;
    }

    public bool IsAcquired()
    {
      return isAcquired || Cheat.Instance.unlockDlc2Trains;
    }

    internal void SetAcquired()
    {
      PlayerProfile playerProfile = PlayerProfile.Instance;
      // The isAcquired check keeps repeat calls from switching worlds, and clearing the request
      // flag means the switch happens once at most.
      if (!isAcquired && setDlc2TrainsWorldUponPurchase)
      {
        playerProfile.SetCurrentWorld(PersistentProfile.World.Dlc2Trains);
        setDlc2TrainsWorldUponPurchase = false;
      }
      isAcquired = true;
    }
    
    public bool IsCurrentRegionOfDlc2Trains()
    {
      RegionLoader regionLoader = RegionLoader.Instance;
      return RegionLoader.IsDlc2TrainsRegion(regionLoader.currentRegion);
    }

    public BridgeLinkMaterialSet GetRailTrackMaterialSet(BridgeLinkType linkType, bool batchableLinks)
    {
      // Only Wood and Steel have track materials; any other link type yields null.
      switch (linkType)
      {
        case BridgeLinkType.Wood:
          return Wood_Materials_Track;
        case BridgeLinkType.Steel:
          return Steel_Materials_Track;
      }

      return null;
    }

  }
}
