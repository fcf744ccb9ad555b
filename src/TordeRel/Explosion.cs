using System;
using UnityEngine;

namespace TordeRel
{
    /// <summary>
    /// The explosion of a vehicle (tank waggon, Santa Claus' sleigh): it goes off once, when the vehicle falls below the
    /// explosion height in the simulation or when Explode is called, and raises Exploded.
    /// </summary>
    [AddComponentMenu("TordeRel/Bridge/Vehicle/Explosion")]
    public class Explosion : MonoBehaviour
    {
        [Tooltip("Plane y coordinate below which the vehicle explodes (the water)")]
        public float explosionHeight = -2.0f;

        public event Action Exploded;

        public bool isExploded { get; private set; }

        void FixedUpdate()
        {
            if (!isExploded && BridgeController.CoordPlane(transform.position).y < explosionHeight)
            {
                Explode();
            }
        }

        public void Explode()
        {
            if (isExploded)
            {
                return;
            }
            isExploded = true;
            if (Exploded != null)
            {
                Exploded();
            }
        }
    }
}
