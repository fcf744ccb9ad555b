/*
 * Wheel body that registers with the Vehicle on its parent or grandparent. Each FixedUpdate pushes
 * its rigidbody with gravity weight and, while in ground contact, a share of the vehicle's
 * propulsion, then clears contact; OnCollisionStay sets it again.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[AddComponentMenu("TordeRel/Bridge/Vehicle/VehicleWheel")]
public class VehicleWheel : MonoBehaviour
{
    protected Vehicle _vehicle;
    private int _GroundContactCount;
    public float Force = 1f;
    public float ForceFadeInDistance = 0.1f;
    public float Radius = 0.1f;

    public bool HasGroundContact
    {
        get
        {
            return this._GroundContactCount > 0;
        }
        set
        {
            if (value)
            {
                // A collision sets 2; the next FixedUpdate still sees contact and leaves 1, so one
                // step without OnCollisionStay still counts as contact before it drops to 0.
                this._GroundContactCount = 2;
            }
            else if (this._GroundContactCount > 0)
            {
                this._GroundContactCount--;
            }
        }
    }

    private void Awake()
    {
        this._vehicle = base.transform.parent.GetComponent<Vehicle>();
        if (this._vehicle == null)
        {
            this._vehicle = base.transform.parent.parent.GetComponent<Vehicle>();
            if (this._vehicle == null)
            {
                Debug.LogError("VehicleWheel without vehicle");
            }
        }
        this._vehicle.RegisterWheel(this);
    }

    private void OnCollisionStay(Collision collisionInfo)
    {
        this.HasGroundContact = true;
    }

    private void FixedUpdate()
    {
        Vector2 force = SingletonMonoBehaviour<BridgeController>.Instance.GetGravityAcceleration() * GetComponent<Rigidbody>().mass;
        if (this.HasGroundContact)
        {
            force += this._vehicle.GetPropulsion() * this.GetWheelMassPortion();
        }
        GetComponent<Rigidbody>().AddForce(BridgeController.CoordWorld(force));
        this.HasGroundContact = false;
    }

    public float GetForce(float distance)
    {
        // Radius 0.1, ForceFadeInDistance 0.05, Force 1: distance 0.08 gives penetration 0.02 and
        // 0.02/0.05 = 0.4; distance 0.02 gives 0.08, full 1; distance 0.1 or more gives 0.
        float penetration = this.Radius - distance;
        float result = 0f;
        if (penetration > 0f)
        {
            if (penetration > this.ForceFadeInDistance)
            {
                result = this.Force;
            }
            else
            {
                result = this.Force * penetration / this.ForceFadeInDistance;
            }
        }
        return result;
    }

    public float GetVehicleGameMass()
    {
        return this._vehicle.VehicleGameMass;
    }

    public float GetVehicleGameMassPerWheel()
    {
        // Mass 10 over 4 wheels gives 10·2/4 = 5.
        return this._vehicle.VehicleGameMass * 2f / this._vehicle.GetWheelCount();
    }

    public float GetWheelMassPortion()
    {
        // Division binds first: wheel mass 1 plus body mass 8 over 4 wheels gives 1 + 2 = 3.
        return GetComponent<Rigidbody>().mass + this._vehicle.GetComponent<Rigidbody>().mass / this._vehicle.GetWheelCount();
    }
}
