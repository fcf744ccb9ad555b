/*
 * Holds two read-only Vector3 positions, world and worldName, fixed when constructed.
 */
using UnityEngine;

namespace TordeRel.WorldMapMoverInternal
{
    internal class PositionPair
    {
        public readonly Vector3 world;
        public readonly Vector3 worldName;

        public PositionPair(Vector3 world, Vector3 worldName)
        {
            this.world = world;
            this.worldName = worldName;
        }
    }
}
