/*
 * A singleton that records whether DLC1 has been acquired and decides whether the Juggernaut is
 * enabled for a level. IsJuggernautEnabledInLevel lets a cheat override everything. Otherwise it
 * requires two things: the level was cleared with trucks, and the region passes the world test.
 * The world test passes for DLC1, winter, easter or halloween regions, and for a default-world
 * region only once the last default-world level is accomplished. SetAcquired marks the purchase
 * and can switch the current world to DLC1 once.
 */
using System.ComponentModel.Design.Serialization;
using TordeRel.Math;
using UnityEngine;

namespace TordeRel
{
    class Dlc1 : SingletonMonoBehaviour<Dlc1>
    {
        /// <summary>
        /// Set only by SetAcquired and never reset here. IsAcquired also reports true while the
        /// unlockDlc1 cheat is on.
        /// </summary>
        bool isAcquired = false;

        public int freeCoinsAddedOnPurchase = 10;

        /// <summary>
        /// If true the default world is set to DLC1 world after the purchase.
        /// </summary>
        public bool setDlc1WorldUponPurchase = false;

        internal bool IsJuggernautEnabledInLevel(int region, int level)
        {
            // The cheat short-circuits the check, so the player profile is not read at all in that
            // case.
            if (Cheat.Instance.unlockJuggernaut)
                return true;

            var playerProfile = PlayerProfile.Instance;
            bool truckCondition = IsJuggernautEnablementTruckConditionFulfilled(region, level, playerProfile);
            bool worldCondition = IsJuggernautEnablementWorldConditionFulfilled(region, playerProfile);
            return worldCondition && truckCondition;
        }

        internal static bool IsJuggernautEnablementWorldConditionFulfilled(int region, PlayerProfile playerProfile)
        {
            bool isDefaultWorld = RegionLoader.IsDefaultWorldRegion(region);
            bool isDlc1World = RegionLoader.IsDlc1WorldRegion(region);
            bool isWinterworld = RegionLoader.IsWinterworldRegion(region);
            bool isEasterworld = RegionLoader.IsEasterworldRegion(region);
            bool isHalloweenworld = RegionLoader.IsHalloweenworldRegion(region);
            // The index of the last default-world level is the count minus one; for example, with
            // 20 levels it is 19. GetRegionAndLevel then converts that flat index into the region
            // and level pair that IsAccomplished expects.
            int lastDefaultWorldLevelIndex = RegionLoader.GetDefaultWorldLevelCount() - 1;

            int region_and_levelnum_of_last_level_of_default_world;
            int level_and_levelnum_of_last_level_of_default_world;

            RegionLoader.GetRegionAndLevel(lastDefaultWorldLevelIndex,
                out region_and_levelnum_of_last_level_of_default_world,
                out level_and_levelnum_of_last_level_of_default_world
            );

            bool hasPlayerAccomplishedPreviousWorld =
                playerProfile.IsAccomplished(
                    region_and_levelnum_of_last_level_of_default_world,
                    level_and_levelnum_of_last_level_of_default_world,
                    true);

            // Because && binds tighter than ||, the accomplishment check gates only default-world
            // regions; the other four world kinds pass unconditionally.
            bool isWorldUnlocked = (isDefaultWorld && hasPlayerAccomplishedPreviousWorld) ||
                                   isDlc1World ||
                                   isWinterworld ||
                                   isEasterworld ||
                                   isHalloweenworld;
            return isWorldUnlocked;
        }

        internal static bool IsJuggernautEnablementTruckConditionFulfilled(int region, int level,
            PlayerProfile playerProfile)
        {
            // requires trucks are driving through
            var levelProfile = playerProfile.GetLevelProfile(region, level);
            return levelProfile.IsClearedWithTrucks();
        }

        public bool IsAcquired()
        {
            return this.isAcquired || Cheat.Instance.unlockDlc1;
        }

        internal void SetAcquired()
        {
            var playerProfile = PlayerProfile.Instance;
            // The world switches only on the first acquisition and only while the flag is set. The
            // flag is cleared so the switch cannot repeat, and isAcquired is assigned last so this
            // test sees the state from before the purchase.
            if (!isAcquired && setDlc1WorldUponPurchase)
            {
                playerProfile.SetCurrentWorld(PersistentProfile.World.Dlc1);
                setDlc1WorldUponPurchase = false;
            }
            
            isAcquired = true;
        }

        public static bool IsCurrentLevelOfDLC1()
        {
            var regionLoader = RegionLoader.Instance;
            return RegionLoader.IsDlc1WorldRegion(regionLoader.currentRegion);
        }

        public static bool IsCurrentLevelOfDefaultWorld()
        {
            RegionLoader regionLoader = RegionLoader.Instance;
            return RegionLoader.IsDefaultWorldRegion(regionLoader.currentRegion);
        }
    }
}
