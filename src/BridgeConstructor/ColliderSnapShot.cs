/*
 * Disables a fixed set of colliders while recording each one's enabled flag, then puts those flags
 * back. SaveColliders must run before RestoreColliders, and IsSaved tells which of the two ran
 * last.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BridgeConstructor
{
	public class ColliderSnapShot
	{
		private Collider[] collidersToSave;

		private Dictionary<Collider,bool> colliders = new Dictionary<Collider, bool>();

		public bool IsSaved { get; private set; }

		public ColliderSnapShot(Collider[] collidersToSave)
		{
			this.collidersToSave = collidersToSave;
		}

		public void SaveColliders()
		{
			IsSaved = true;
			colliders.Clear();
			foreach (var col in collidersToSave) {
				// Null entries are skipped, so they are neither recorded nor restored.
				if (col != null) {
					colliders[col] = col.enabled;
					col.enabled = false;
				}
			}
		}

		public void RestoreColliders()
		{
			IsSaved = false;
			foreach (var colliderAndState in colliders) {
				var col = colliderAndState.Key;
				var savedState = colliderAndState.Value;
				if (col != null) {
					col.enabled = savedState;
				}
			}
		}
	}
}
