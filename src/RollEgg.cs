/*
 * Each frame, sets the egg's animation speed to the parent vehicle's current speed divided by its
 * nominal speed, scaled by speedFactor.
 */
using UnityEngine;

public class RollEgg : MonoBehaviour
{
    Animator animator;

    Vehicle vehicle;

    [Tooltip("Tweak this value to match the visual rotation to the movement")]
    [SerializeField]
    private float speedFactor = 1.0f;

    private void Awake()
    {
        animator = GetComponent<Animator>();
        vehicle = GetComponentInParent<Vehicle>();
    }

    private void LateUpdate()
    {
        // For example, currentSpeed 2, Speed 4 and factor 1 play the animation at half speed.
        animator.speed = (vehicle.currentSpeed / vehicle.Speed) * speedFactor;
    }
}
