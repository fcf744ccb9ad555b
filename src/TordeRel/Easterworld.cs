/*
 * Singleton for the Easter world. It checks whether the loaded region is an Easter region, and it
 * decides availability from the demo flag, a cheat setting and a recurring time frame.
 */
using System;

namespace TordeRel
{
	public class Easterworld : SingletonMonoBehaviour<Easterworld>
	{
		public const int firstRegion = 9;
		public const int usedLevelCountFirstRegion = 8;
		public TimeFrame timeFrame = new TimeFrame();

		public bool IsCurrentRegionOfWorld()
		{
			var regionLoader = SingletonMonoBehaviour<RegionLoader>.Instance;
			return RegionLoader.IsEasterworldRegion(regionLoader.currentRegion);
		}

		public bool IsWorldAvailable()
		{
			if (BridgeConstructorApplication.Instance.isDemoVersion) {
				return false;
			}

			switch (SingletonMonoBehaviour<Cheat>.Instance.easterworld) {
			case Cheat.State.Off:
				return false;
			case Cheat.State.Auto:
				return Winterworld.IsNowInsideRecurringTimeFrame(timeFrame);
			case Cheat.State.On:
				return true;
			}
			// Reached only for a cheat value other than Off, Auto or On.
			throw new InvalidOperationException();
		}
	}
}
