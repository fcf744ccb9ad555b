/*
 * At Start, stretches the object's local scale on the chosen axes when the screen is wider than
 * maxScreenRatio; narrower or equal screens keep their scale.
 */
using UnityEngine;

public class ScaleForWidescreen : MonoBehaviour
{
    public bool scaleX;
    public bool scaleY;
    public bool scaleZ;

    public float maxScreenRatio = 16.0f / 9.0f; 

	// Use this for initialization
	void Start () {	
	    float ratio = (float)Screen.width/(float)Screen.height; 
        if(ratio > maxScreenRatio)
        {
            // 2400x1080 gives a ratio of 2.22, and divided by 1.78 that is a factor of 1.25.
            float factor = ratio / maxScreenRatio;
            Vector3 scale = transform.localScale;
            if(scaleX)
                scale.x *= factor;
            if(scaleY)
                scale.y *= factor;
            if(scaleZ)
                scale.z *= factor;
            
            transform.localScale = scale;         
        }        
    }	
}
