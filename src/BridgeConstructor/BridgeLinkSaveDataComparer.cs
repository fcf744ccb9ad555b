/*
 * Decides whether two saved bridge links are the same link: they match when the track flag and
 * link type agree and their endpoints, rounded to whole units, coincide in either direction. The
 * interface Equals forwards to the static IsEqual, and the hash joins the two endpoints with XOR
 * so that swapping from and to gives the same hash, which keeps it in line with this
 * direction-free equality.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace BridgeConstructor {
	public class BridgeLinkSaveDataComparer : IEqualityComparer<BridgeLinkSaveData> {
		
		#region public
		
		public BridgeLinkSaveDataComparer() {}
		
		#endregion
		
		#region implementing IEqualityComparer<BridgeLinkSaveData>
		
		bool IEqualityComparer<BridgeLinkSaveData>.Equals(BridgeLinkSaveData a, BridgeLinkSaveData b) {
			return IsEqual(a, b);
		}
		
		int IEqualityComparer<BridgeLinkSaveData>.GetHashCode(BridgeLinkSaveData b) {
			// Endpoints are rounded exactly as in AreInSameLocation, so links that are equal after
			// rounding also hash alike; e.g. from (1.4, 2) gives 1 * 397 ^ 2 = 399.
			int from = Mathf.RoundToInt(b.posFrom.x) * 397 ^ Mathf.RoundToInt(b.posFrom.y);
			int to = Mathf.RoundToInt(b.posTo.x) * 397 ^ Mathf.RoundToInt(b.posTo.y);
			return ((from ^ to) * 31 + (int)b.linkType) * 31 + (int)b.isTrack;
		}
		
		#endregion
		
		#region static
		
		/// <summary>
		/// The cheap flag and type checks run before any of the eight coordinates are rounded.
		/// </summary>
		internal static bool IsEqual(BridgeLinkSaveData a, BridgeLinkSaveData b) {
			// simple cases first
			if (a.isTrack != b.isTrack) return false;
			if (a.linkType != b.linkType) return false;
			
			if (!AreInSameLocation(a, b)) return false;
			
			return true;
		}
		
		#endregion
		
		#region private
		
		private static bool AreInSameLocation(BridgeLinkSaveData a, BridgeLinkSaveData b) {
			int aX1 = Mathf.RoundToInt(a.posFrom.x);
			int aY1 = Mathf.RoundToInt(a.posFrom.y);
			int aX2 = Mathf.RoundToInt(a.posTo.x);
			int aY2 = Mathf.RoundToInt(a.posTo.y);
			
			int bX1 = Mathf.RoundToInt(b.posFrom.x);
			int bY1 = Mathf.RoundToInt(b.posFrom.y);
			int bX2 = Mathf.RoundToInt(b.posTo.x);
			int bY2 = Mathf.RoundToInt(b.posTo.y);
			
			// Compares b's endpoints as given and then swapped, so a link from (0,0) to (3,1)
			// equals one from (3,1) to (0,0).
			return IsSameVector(aX1, aY1, aX2, aY2, bX1, bY1, bX2, bY2) || IsSameVector(aX1, aY1, aX2, aY2, bX2, bY2, bX1, bY1);
		}
		
		private static bool IsSameVector(int aX1, int aY1, int aX2, int aY2, int bX1, int bY1, int bX2, int bY2) {
			return aX1 == bX1 && aY1 == bY1 && aX2 == bX2 && aY2 == bY2;
		}
		
		#endregion
	}
}
