using UnityEngine;

/** Turns its transform continuously, e.g. the cog wheels of the progress indicator. */
public class RotatingObject : MonoBehaviour
{
	/// <summary>Degrees per second around the local x, y and z axes.</summary>
	public Vector3 degreesPerSecond = new Vector3(0f, 0f, 90f);

	private void Update()
	{
		transform.localRotation = transform.localRotation * Quaternion.Euler(degreesPerSecond * Time.deltaTime);
	}
}
