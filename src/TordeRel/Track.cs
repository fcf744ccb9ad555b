/*
 * Immutable segment between two 2D points. GetLengthVector returns end minus start, so (1,2) to
 * (4,6) gives (3,4).
 */
using UnityEngine;

namespace TordeRel
{
    class Track
    {
        public readonly Vector2 start;
        public readonly Vector2 end;

        public Track(Vector2 start, Vector2 end)
        {
            this.start = start;
            this.end = end;
        }

        public Vector2 GetLengthVector()
        {
            return end - start;
        }
    }
}
