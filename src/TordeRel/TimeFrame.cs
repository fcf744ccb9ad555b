/*
 * Serializable yearly window given by a start month, a start day and a length in days.
 */
using System;
using UnityEngine;

namespace TordeRel {
	[Serializable]
	public class TimeFrame {
		[Range(0, 365)]
		public int days = 0;
		[Range(1, 12)]
		public int startMonth = 1;
		public int startDay = 1;
	}
}
