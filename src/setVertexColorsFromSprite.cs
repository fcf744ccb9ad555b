using UnityEngine;

public class setVertexColorsFromSprite : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
		// Runs every frame. Every vertex gets the sprite color, and a new color array is allocated
		// each time.
		Mesh m = GetComponent<MeshFilter>().mesh;
		tk2dSprite spriteInfo = GetComponent<tk2dSprite>();
		
		Vector3[] vertices = m.vertices;
		
		Color[] vertexColor = new Color[vertices.Length];
		for(int i=0;i<vertices.Length;i+=1)
		{
			vertexColor[i] = spriteInfo.color;
		}
		
		m.colors = vertexColor;
		
	}
}
