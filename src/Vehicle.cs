/*
 * Physics behaviour of a bridge vehicle. Each physics step it adds gravity from BridgeController
 * scaled by its rigidbody mass, and lets BridgeController cap the velocity. In default-world
 * levels it tracks the highest plane y reached, for an achievement. GetPropulsion supplies a drive
 * vector to callers, and wheels report in through RegisterWheel so their masses add to the total.
 */
using UnityEngine;
using System.Collections.Generic;

using TordeRel;

[AddComponentMenu("TordeRel/Bridge/Vehicle/Vehicle")]
public class Vehicle : MonoBehaviour
{
	private TordeRel.Explosion _explosion;
	
	public float Speed = 2;
	public float Acceleration = 1;
	private List<VehicleWheel> _wheels = new List<VehicleWheel>();
	private float _TotalMass = 1;
	public float StartEngineTime = 0.5f;
	public float WheelSuspension = 1;
	
	private float _awakeTime;
	
	public float VehicleGameMass { get; set; }

	public float VehiclePhysicsMass {
		get {
			return _TotalMass;
		}
		
		set {
			_TotalMass = value;
		}
	}

	[SerializeField] public bool triggerCheckpointIfExploded = true;
	[SerializeField] public bool triggerCheckpoints = true;
	[SerializeField] private bool playCollisionSoundIfExploded = true;

	public float maxHeight { get; private set; }

	/// <summary>
	/// The Explosion is searched for in the ancestors once and then cached. If none exists,
	/// noExplosionObject stops later searches and the vehicle never counts as exploded.
	/// </summary>
	public bool isExploded
	{
		get
		{
			if (noExplosionObject)
			{
				return false;
			}

			if (_explosion == null)
			{
				_explosion = ObsoleteGameObjectHelper.FindFirstInAncestors<Explosion>(this.gameObject);
				if (_explosion == null)
				{
					noExplosionObject = true;
					return false;
				}
			}

			return _explosion.isExploded;
		}
	}

	private bool noExplosionObject = false;

	private void Awake()
	{
		// The body's mass is set from WheelSuspension, and the total mass starts from that value
		// before any wheels register.
		GetComponent<Rigidbody>().mass = WheelSuspension;
		_TotalMass = GetComponent<Rigidbody>().mass;
		_awakeTime = Time.time;

		maxHeight = 0;
	}

	public float currentSpeed
	{
		get
		{ 
			return GetComponent<Rigidbody>().velocity.magnitude / 2.0f;
		}
	}

	public Vector2 GetPropulsion()
	{
		// Propulsion stays zero until StartEngineTime seconds after Awake, except in a Dlc2Trains
		// region. It is also zero once currentSpeed reaches Speed.
		bool isEngineStartUpPhaseOver = Time.time - _awakeTime > StartEngineTime;
		if (isEngineStartUpPhaseOver || Dlc2Trains.Instance.IsCurrentRegionOfDlc2Trains())
		{
			if (currentSpeed < Speed)
			{
				var direction = BridgeController.CoordPlane(-transform.right);
				// Only rightward motion in the plane counts. A direction 60° up a slope gives a
				// factor of 0.5, and with an exponent of 2 that becomes 0.25 times Acceleration. A
				// leftward direction gives 0.
				var directionFactor = Mathf.Max(0, Vector2.Dot(direction.normalized, new Vector2(1.0f, 0.0f)));
				return direction * (Mathf.Pow(directionFactor, BridgeController.Instance.decelerateIfClimbing) * Acceleration);
			}
		}

		return new Vector2(0.0f, 0.0f);
	}

	private void FixedUpdate()
	{
		var gravity = BridgeController.Instance.GetGravityAcceleration() * GetComponent<Rigidbody>().mass;
		GetComponent<Rigidbody>().AddForce(BridgeController.CoordWorld(gravity));

		BridgeController.LimitVelocity(GetComponent<Rigidbody>());

		if (Dlc1.IsCurrentLevelOfDefaultWorld() && !isExploded)
		{
			maxHeight = Mathf.Max(maxHeight, BridgeController.CoordPlane(GetComponent<Rigidbody>().position).y);
			const float requiredHeightToBounceRoad = 20.0f * 0.25f;
			// Once the height is reached, the report repeats on every later physics step while the
			// level and explosion conditions hold.
			if (maxHeight >= requiredHeightToBounceRoad)
			{
				Achievements.Instance.VehicleFlyingAtLeast5GridUnitsHigh.Report(100f);
			}
		}
	}

	public void RegisterWheel(VehicleWheel wheel)
	{
		_wheels.Add(wheel);
		_TotalMass += wheel.GetComponent<Rigidbody>().mass;
	}

	public int GetWheelCount()
	{
		return _wheels.Count;
	}
	
	private void OnCollisionEnter(Collision collision)
	{
		if (!collision.collider.isTrigger)
		{
			// Trigger colliders are ignored. After an explosion, the sound plays only if
			// playCollisionSoundIfExploded is set.
			if (!isExploded || playCollisionSoundIfExploded)
			{
				BridgeController.Instance.PlayCollisionSound(this, "VehicleCollision");
			}
			
			if (BridgeController.Instance.IsEmptyBridge() && Achievements.DoesInstanceExist())
			{
				Achievements.Instance.EmptyLevelSimulated.Report(100f);
			}
		}
	}
}
