/*
 * Subscribes to the level's Accomplished event at Awake. When a truck accomplishes a level in an
 * Easter region, it spawns the prefab under this transform, and disabling the component destroys
 * that instance.
 */
using UnityEngine;
using TordeRel;

public class InstantiateOnEasterBunnyAccomplished : MonoBehaviour
{
	[SerializeField]
	private GameObject prefab;

	private GameObject instance;

	private void Awake()
	{
		SingletonMonoBehaviour <LevelController>.Instance.Accomplished += OnAccomplished;
	}

	private void OnAccomplished(VehicleId vehicleId)
	{
		if (
			vehicleId == VehicleId.Truck
			&& SingletonMonoBehaviour<Easterworld>.Instance.IsCurrentRegionOfWorld()) {

			instance = GameObjectHelper.Instantiate(prefab, transform);
		}
	} 

	private void OnDisable()
	{
		if (instance != null) {
			DestroyImmediate(instance);
			instance = null;
		}
	}
}
