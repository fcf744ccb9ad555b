/*
 * Turns a tank wagon into its exploded state when the Explosion found among its ancestors fires.
 * The handler waits for the next physics step, then spawns the effect prefab at the wagon. It can
 * show the destroyed mesh and put the exploded material on every renderer under the parent. Last,
 * it launches every vehicle under the parent into the air. The subscription follows the
 * component's enabled state.
 */
using System.Collections;
using UnityEngine;
using TordeRel;

public class ExplodeTankWaggon : MonoBehaviour
{
  public GameObject prefab;
  public bool changeMaterial = true;
  public Material exploded;
  public bool changeMesh = true;

  Explosion explosion;

  void Awake()
  {
    explosion = ObsoleteGameObjectHelper.FindFirstInAncestors<Explosion>(gameObject);
  }

  void OnEnable()
  {
    // The explosion is looked up in Awake, which runs before OnEnable, so it is set by the time
    // this subscribes.
    explosion.Exploded += OnExploded;
  }

  void OnDisable()
  {
    explosion.Exploded -= OnExploded;
  }

  void OnExploded()
  {
      StartCoroutine(AsyncExplode());
  }

  IEnumerator AsyncExplode()
  {
    BridgeController.Instance.StopVehicleSounds();
    // this prevents changing local scale while it is already changing
    // and raising exceptions concerning the collider
    yield return new WaitForFixedUpdate();
    ExplodeVehicle();
  }

  void ExplodeVehicle()
  {
    Object.Instantiate<GameObject>(prefab, transform.position, Quaternion.identity);
    // The parent is the search root, so the material swap and the launch also reach the wagon's
    // siblings.
    GameObject parent = transform.parent.gameObject;

    if (changeMesh)
    {
      // When changeMesh is on, this path must exist under the wagon; the renderer on the mesh's
      // parent is hidden so that only the destroyed mesh shows.
      Transform destroyedMesh = transform.Find("CargoTrain_WaggonBody_Tank/Destroyed");
      destroyedMesh.gameObject.SetActive(true);
      destroyedMesh.parent.gameObject.GetComponent<Renderer>().enabled = false;
    }

    if(changeMaterial)
    {
        Renderer[] renderers = parent.GetComponentsInChildren<Renderer>();
        foreach (Renderer child in renderers)
	    {
            child.material = exploded;
	    }
    }

    PropelVehicles(parent);
    BridgeController.Instance.PlayVehicleExplodedSound(transform);
  }

  public static void PropelVehicles(GameObject searchRoot)
  {
    Vehicle[] vehicles = searchRoot.GetComponentsInChildren<Vehicle>();
    foreach(Vehicle vehicle in vehicles)
    {
      vehicle.Acceleration = 0;
      // x falls in -20..0 and y in 50..100; for example, rolls of 5 and 10 give an impulse of
      // (-15, 60, 0).
      float x = -20 + Random.Range(0f, 20f);
      float y = 50 + Random.Range(0f, 50f);
      Rigidbody rb = vehicle.GetComponent<Rigidbody>();
      rb.AddForceAtPosition(new Vector3(x, y, 0), rb.centerOfMass, ForceMode.Impulse);
      rb.AddTorque(0, 0, Random.Range(1000f, 4000f), ForceMode.Impulse);
    }
  }
}
