/*
 * Singleton for the Halloween world. It checks whether the loaded region is a Halloween region,
 * and it decides availability from the demo flag, a cheat setting and a recurring time frame.
 */
using System;

namespace TordeRel
{
	public class Halloweenworld : SingletonMonoBehaviour<Halloweenworld>
	{
		public const int firstRegion = 13;
		public const int usedLevelCountFirstRegion = 5;
		public TimeFrame timeFrame = new TimeFrame();

		public bool IsCurrentRegionOfWorld()
		{
			var regionLoader = SingletonMonoBehaviour<RegionLoader>.Instance;
			return RegionLoader.IsHalloweenworldRegion(regionLoader.currentRegion);
		}

		public bool IsWorldAvailable()
		{
			// Demo builds never offer this world, whatever the cheat says.
			if (BridgeConstructorApplication.Instance.isDemoVersion) {
				return false;
			}

			switch (SingletonMonoBehaviour<Cheat>.Instance.halloweenworld) {
			case Cheat.State.Off:
				return false;
			case Cheat.State.Auto:
				// Auto lets the time frame decide.
				return Winterworld.IsNowInsideRecurringTimeFrame(timeFrame);
			case Cheat.State.On:
				return true;
			}
			throw new InvalidOperationException();
		}
	}
}
