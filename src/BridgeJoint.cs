using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A joint of the bridge. It holds the ends of its links; in the simulation its rigidbody is moved by the links' forces,
/// gravity and the forces vehicles put on it. Grounded joints (anchors) stay where they are.
/// </summary>
[AddComponentMenu("TordeRel/Bridge/Bridge/BridgeJoint")]
public class BridgeJoint : BridgeConstructionElement
{
    public static bool pinAllJoints = false;

    public float Mass = 0.1f;
    [Tooltip("Damping of the joint's velocity (air), per second")]
    public float Damping = 0.5f;

    public bool Grounded { get; private set; }

    private Vector2 _originalPos;
    private Vector2 _externalForce;
    private readonly List<BridgeLink> _links = new List<BridgeLink>();

    public int linkCount
    {
        get { return _links.Count; }
    }

    public void Init(Vector2 position, bool grounded, bool isBuildingUI)
    {
        _originalPos = position;
        Grounded = grounded;
        IsBuildingUIElement = isBuildingUI;
        ResetPosition();
        _InitConstructionElement();
    }

    public Vector2 GetOriginalPos()
    {
        return _originalPos;
    }

    public Vector2 GetCurrentPos()
    {
        if (isRigidbodyEnabled)
        {
            return BridgeController.CoordPlane(_rigidbody.position);
        }
        return _originalPos;
    }

    public Vector2 GetVelocity()
    {
        if (isRigidbodyEnabled)
        {
            return BridgeController.CoordPlane(_rigidbody.velocity);
        }
        return Vector2.zero;
    }

    public override float GetMass()
    {
        float mass = Mass;
        foreach (BridgeLink link in _links)
        {
            mass += link.GetMass() * 0.5f;
        }
        return mass;
    }

    public void AttachLink(BridgeLink link, int index)
    {
        if (!_links.Contains(link))
        {
            _links.Add(link);
        }
    }

    public void DetachLink(BridgeLink link)
    {
        _links.Remove(link);
    }

    public void AddForce_world(Vector3 force)
    {
        _externalForce += BridgeController.CoordPlane(force);
    }

    /// <summary>
    /// A track joint that hangs free: every link it holds is a track and nothing but tracks holds it.
    /// </summary>
    public bool isFreeHangingTrackJoint()
    {
        if (Grounded || _links.Count == 0)
        {
            return false;
        }
        foreach (BridgeLink link in _links)
        {
            if (!link.IsTrack)
            {
                return false;
            }
        }
        return true;
    }

    public void OnSimulationEnabled()
    {
        ResetPosition();
        EnableRigidbody(!Grounded);
        _externalForce = Vector2.zero;
    }

    public void OnSimulationDisabled()
    {
        EnableRigidbody(false);
        ResetPosition();
    }

    /// <summary>
    /// One fixed step: the sum of the link forces, gravity, damping along the links and the collected external forces.
    /// </summary>
    public void PhysicsUpdate(Vector2 gravity, float linkDamping)
    {
        if (!isRigidbodyEnabled)
        {
            _externalForce = Vector2.zero;
            return;
        }
        if (pinAllJoints)
        {
            _rigidbody.velocity = Vector3.zero;
            _externalForce = Vector2.zero;
            return;
        }

        float mass = GetMass();
        _rigidbody.mass = mass;

        Vector2 velocity = GetVelocity();
        Vector2 force = (gravity - velocity * Damping) * mass + _externalForce;
        foreach (BridgeLink link in _links)
        {
            if (link.IsBroken())
            {
                continue;
            }
            force += link.GetForce(this);

            BridgeJoint other = link.GetJoint(0) == this ? link.GetJoint(1) : link.GetJoint(0);
            Vector2 direction = link.GetLengthVector().normalized;
            force += direction * (Vector2.Dot(other.GetVelocity() - velocity, direction) * linkDamping);
        }
        _externalForce = Vector2.zero;

        _rigidbody.AddForce(BridgeController.CoordWorld(force));
    }

    void ResetPosition()
    {
        _transform.position = BridgeController.CoordWorld(_originalPos);
        if (_rigidbody)
        {
            _rigidbody.position = _transform.position;
            _rigidbody.velocity = Vector3.zero;
        }
    }
}
