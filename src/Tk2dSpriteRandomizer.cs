using UnityEngine;

public class Tk2dSpriteRandomizer : MonoBehaviour
{
    public int RangeStartIncl = 0;
    public int RangeEndExcl = 0;

    // Use this for initialization
    void Start ()
    {
        tk2dSprite sprite = GetComponent<tk2dSprite>();

        // The integer Random.Range excludes the end, so 3 and 6 give ids 3, 4 or 5.
        sprite.spriteId = Random.Range(RangeStartIncl, RangeEndExcl);

        // sometimes scale with -1 to flip sprite		
        if (Random.Range(0, 2) == 1)
        {
            // Random.Range(0, 2) yields 0 or 1, so about half the sprites get a negated z scale.
            Vector3 scale = sprite.scale;
            scale.z *= -1.0f;
            sprite.scale = scale;
        }
    }

}
