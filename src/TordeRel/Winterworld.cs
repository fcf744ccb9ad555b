/*
 * Singleton that decides whether the Winterworld world is available and whether the loaded region
 * belongs to it. It is never available in the demo. Otherwise the Cheat singleton decides: Off or
 * On force the result, and Auto checks today against a yearly recurring TimeFrame.
 */
using System;
using TordeRel;
using UnityEngine;

namespace TordeRel {
	public class Winterworld : SingletonMonoBehaviour<Winterworld> {
		public const int firstRegion = 8;
		public const int usedLevelCountFirstRegion = 8;

		public TimeFrame timeFrame = new TimeFrame();


		public bool IsCurrentRegionOfWorld() {
			var regionLoader = SingletonMonoBehaviour<RegionLoader>.Instance;
			return RegionLoader.IsWinterworldRegion(regionLoader.currentRegion);
		}

		public bool IsWorldAvailable() {
			if (BridgeConstructorApplication.Instance.isDemoVersion) {
				return false;
			}

			switch (SingletonMonoBehaviour<Cheat>.Instance.winterworld) {
				case Cheat.State.Off:
					return false;
				case Cheat.State.Auto:
					return IsNowInsideRecurringTimeFrame(timeFrame);
				case Cheat.State.On:
					return true;
				default:
					// Any Cheat.State other than the three handled values throws.
					throw new InvalidOperationException();
			}
		}

		public static bool IsNowInsideRecurringTimeFrame(TimeFrame timeFrame) {
			DateTime now = DateTime.Now;
			int nowsYear = now.Year;
			// Last year's start is also tried so windows crossing New Year work. For a Dec 1 start
			// with 60 days, Jan 15 matches only the previous year's window.
			return IsInsideTimeFrame(now, nowsYear - 1, timeFrame) || IsInsideTimeFrame(now, nowsYear, timeFrame);
		}

		static bool IsInsideTimeFrame(DateTime dateTime, int yearTheTimeFrameStarted, TimeFrame timeFrame) {
			var start = new DateTime(yearTheTimeFrameStarted, timeFrame.startMonth, timeFrame.startDay);
			// Start is midnight of the start day and the end is inclusive, so 31 days from Dec 1
			// ends at Jan 1 00:00.
			var end = start + TimeSpan.FromDays(timeFrame.days);
			return IsInside(dateTime, start, end);
		}

		static bool IsInside(DateTime dateTime, DateTime start, DateTime end) {
			return (dateTime >= start) && (dateTime <= end);
		}
	}
}
