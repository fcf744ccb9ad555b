/*
 * At start, gives the target a random material from the pool, jitters each scale axis by up to its
 * offset, and paints every vertex color of the mesh with shadowColor.
 */
using System;
using UnityEngine;

public class RandomizeVegetation : MonoBehaviour{

	public Material[] materialPool;
	public float scaleOffsetX, scaleOffsetY, scaleOffsetZ;

	public GameObject target;

	public Color shadowColor = Color.white;
	
	void Start ()
	{
		MeshRenderer renderer = target.GetComponent<MeshRenderer>();
		int max = materialPool.Length;
		// The integer Random.Range excludes max, so every pool index can be picked; an empty pool
		// makes the index 0 out of range.
		renderer.material = materialPool[UnityEngine.Random.Range(0,max)];

		// For example, localScale.x of 1 with scaleOffsetX of 0.2 gives an x between 0.8 and 1.2.
		Vector3 scale = new Vector3 ()
			{
				x = target.transform.localScale.x + UnityEngine.Random.Range(scaleOffsetX*-1,scaleOffsetX),
				y = target.transform.localScale.y + UnityEngine.Random.Range(scaleOffsetY*-1,scaleOffsetY),
				z = target.transform.localScale.z + UnityEngine.Random.Range(scaleOffsetZ*-1,scaleOffsetZ)
			};

		target.transform.localScale = scale;

		Mesh garden = target.GetComponent<MeshFilter>().mesh;
		// The array is sized from the mesh's existing colors, so a mesh without vertex colors
		// stays unpainted.
		Color[] colors = new Color[garden.colors.Length];
		for (int i = 0; i < garden.colors.Length; i++)
		{
			colors[i] = shadowColor;
		}

		garden.colors = colors;


	}
}
