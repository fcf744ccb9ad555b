// Stands in for the Unity engine's small geometry value types (UnityEngine.Rect, Ray, RaycastHit, LayerMask).
using System;

namespace UnityEngine
{
    public struct Rect
    {
        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public float x { get; set; }
        public float y { get; set; }
        public float width { get; set; }
        public float height { get; set; }

        public override string ToString() { return string.Format("(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height); }
    }

    public struct Ray
    {
        Vector3 _direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            _direction = direction.normalized;
        }

        public Vector3 origin { get; set; }

        public Vector3 direction
        {
            get { return _direction; }
            set { _direction = value.normalized; }
        }

        public Vector3 GetPoint(float distance) { return origin + _direction * distance; }

        public override string ToString() { return string.Format("Origin: {0}, Dir: {1}", origin, _direction); }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        /// <summary>
        /// This is always the collider's transform here; Unity returns the attached Rigidbody's
        /// transform when there is one.
        /// </summary>
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    /// <summary>
    /// Only NameToLayer exists here; Unity's LayerMask also holds a mask value and offers GetMask
    /// and LayerToName.
    /// </summary>
    public struct LayerMask
    {
        // The layer names of the game's project settings: Unity's built-in layers, then the game's own from 8 on.
        static readonly string[] LayerNames =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "GUI", "Link", "Link_fast", "No_collision"
        };

        public static int NameToLayer(string layerName) { return Array.IndexOf(LayerNames, layerName); }
    }
}
