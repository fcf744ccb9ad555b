// Stands in for the Unity engine's physics components: colliders with ray tests, rigid bodies moved by forces in each fixed step (no collision detection), joints that hold a body at its anchor (a hinge).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        private bool _enabled = true;

        public bool enabled { get { return _enabled; } set { _enabled = value; } }

        public bool isTrigger { get; set; }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            if (!_enabled || !gameObject.activeInHierarchy) return false;
            Vector3 point, normal;
            if (!HitTest(ray, out point, out normal)) return false;
            float distance = Vector3.Distance(ray.origin, point);
            if (distance > maxDistance) return false;
            hitInfo = new RaycastHit { point = point, normal = normal, distance = distance, collider = this };
            return true;
        }

        internal virtual bool HitTest(Ray ray, out Vector3 point, out Vector3 normal)
        {
            point = normal = Vector3.zero;
            return false;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }

        public Vector3 size { get; set; } = Vector3.one;

        // Slab test in the collider's local space, so position, rotation and scale of the transform all count.
        internal override bool HitTest(Ray ray, out Vector3 point, out Vector3 normal)
        {
            point = normal = Vector3.zero;
            var origin = transform.InverseTransformPoint(ray.origin);
            var direction = transform.InverseTransformPoint(ray.origin + ray.direction) - origin;
            var min = center - size * 0.5f;
            var max = center + size * 0.5f;
            float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
            int axisNear = 0;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = Get(origin, axis), d = Get(direction, axis), lo = Get(min, axis), hi = Get(max, axis);
                if (Math.Abs(d) < 1e-12f)
                {
                    if (o < lo || o > hi) return false;
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                if (t1 > t2) { var swap = t1; t1 = t2; t2 = swap; }
                if (t1 > tNear) { tNear = t1; axisNear = axis; }
                tFar = Math.Min(tFar, t2);
                if (tNear > tFar || tFar < 0f) return false;
            }
            float t = Math.Max(tNear, 0f);
            point = transform.TransformPoint(origin + direction * t);
            var localNormal = Vector3.zero;
            if (axisNear == 0) localNormal.x = -Math.Sign(direction.x);
            else if (axisNear == 1) localNormal.y = -Math.Sign(direction.y);
            else localNormal.z = -Math.Sign(direction.z);
            normal = transform.TransformDirection(localNormal);
            return true;
        }

        private static float Get(Vector3 v, int axis) { return axis == 0 ? v.x : axis == 1 ? v.y : v.z; }
    }

    public class Rigidbody : Component
    {
        internal static readonly List<Rigidbody> All = new List<Rigidbody>();
        private static readonly Vector3 Gravity = new Vector3(0f, -9.81f, 0f);
        private const float AngularDrag = 0.05f;

        private Vector3 _acceleration, _velocityChange, _angularAcceleration, _angularVelocityChange;

        public Vector3 velocity { get; set; }

        public Vector3 angularVelocity { get; set; }

        public float mass { get; set; } = 1f;

        public float drag { get; set; }

        public bool useGravity { get; set; } = true;

        public bool isKinematic { get; set; }

        public Vector3 centerOfMass { get; set; }

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }

        internal override void Attached() { All.Add(this); }

        internal override void Detached() { All.Remove(this); }

        public void AddForce(Vector3 force) { Apply(force, ForceMode.Force, ref _acceleration, ref _velocityChange); }

        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            Apply(torque, mode, ref _angularAcceleration, ref _angularVelocityChange);
        }

        public void AddTorque(float x, float y, float z, ForceMode mode) { AddTorque(new Vector3(x, y, z), mode); }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
        {
            Apply(force, mode, ref _acceleration, ref _velocityChange);
            AddTorque(Vector3.Cross(position - transform.TransformPoint(centerOfMass), force), mode);
        }

        // Forces and torques (the inertia taken as the mass about every axis) act over the step; impulses change the velocity at once.
        private void Apply(Vector3 amount, ForceMode mode, ref Vector3 acceleration, ref Vector3 velocityChange)
        {
            switch (mode)
            {
                case ForceMode.Force: acceleration += amount / mass; break;
                case ForceMode.Acceleration: acceleration += amount; break;
                case ForceMode.Impulse: velocityChange += amount / mass; break;
                default: velocityChange += amount; break;
            }
        }

        internal void Step(float dt)
        {
            if (!gameObject.activeInHierarchy || isKinematic)
            {
                _acceleration = _velocityChange = _angularAcceleration = _angularVelocityChange = Vector3.zero;
                return;
            }
            var v = velocity + _velocityChange + (_acceleration + (useGravity ? Gravity : Vector3.zero)) * dt;
            velocity = v * Mathf.Clamp01(1f - drag * dt);
            var w = angularVelocity + _angularVelocityChange + _angularAcceleration * dt;
            angularVelocity = w * Mathf.Clamp01(1f - AngularDrag * dt);
            _acceleration = _velocityChange = _angularAcceleration = _angularVelocityChange = Vector3.zero;

            // the rigidbodies below this one move by their own steps, not with it
            var bodies = GetComponentsInChildren<Rigidbody>();
            var poses = Array.ConvertAll(bodies, b => new KeyValuePair<Vector3, Quaternion>(b.position, b.transform.rotation));
            transform.position += velocity * dt;
            float angle = angularVelocity.magnitude * dt * Mathf.Rad2Deg;
            if (angle > 0f) transform.rotation = Quaternion.AngleAxis(angle, angularVelocity) * transform.rotation;
            for (int i = 0; i < bodies.Length; i++)
            {
                if (bodies[i] == this) continue;
                bodies[i].position = poses[i].Key;
                bodies[i].transform.rotation = poses[i].Value;
            }
        }
    }

    // A hinge: its body's centre (the anchor) stays at the point of connectedBody where it was when connected (the
    // connected anchor, configured automatically). In each fixed step, after the bodies have moved, both are moved
    // together by their shares of the gap (by mass; a kinematic body stays) and take their common velocity. Rotation is free.
    public class Joint : Component
    {
        internal static readonly List<Joint> All = new List<Joint>();

        private Rigidbody _connectedBody;
        private Vector3 _connectedAnchor;

        public Rigidbody connectedBody
        {
            get { return _connectedBody; }
            set
            {
                _connectedBody = value;
                if (value != null) _connectedAnchor = value.transform.InverseTransformPoint(transform.position);
            }
        }

        internal override void Attached() { All.Add(this); }

        internal override void Detached() { All.Remove(this); }

        internal void Step()
        {
            var body = GetComponent<Rigidbody>();
            if (!body || !_connectedBody || !gameObject.activeInHierarchy) return;
            float own = body.isKinematic ? 0f : 1f / body.mass, other = _connectedBody.isKinematic ? 0f : 1f / _connectedBody.mass;
            if (own + other == 0f) return;
            // the connected body first: the body may be its child
            _connectedBody.position -= (_connectedBody.transform.TransformPoint(_connectedAnchor) - body.position) * (other / (own + other));
            body.position = _connectedBody.transform.TransformPoint(_connectedAnchor);
            body.velocity = _connectedBody.velocity = (body.velocity * other + _connectedBody.velocity * own) / (own + other);
        }
    }

    // Sent with collision messages; there is no collision detection here, so none is made.
    public class Collision
    {
        public Collider collider { get; internal set; }
    }
}
