/*
 * Assigns runtimeMaterial to this object's MeshRenderer once, when Start runs.
 */
using UnityEngine;

public class SetRuntimeMaterial
	: MonoBehaviour
{
	public Material runtimeMaterial;

	private void Start ()
	{
		MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
		meshRenderer.material = runtimeMaterial;
	}
}
