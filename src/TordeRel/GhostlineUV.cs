using UnityEngine;

namespace TordeRel
{
    /// <summary>
    /// A ghost link of a hint bridge: its mesh spans one unit along x from the transform's origin.
    /// Set stretches it from start to end and tiles its dashed texture along the length.
    /// </summary>
    public class GhostlineUV : MonoBehaviour
    {
        public float tileWorldLength = 1f;

        public void Set(Vector3 start, Vector3 end)
        {
            Vector3 direction = end - start;
            float length = direction.magnitude;

            transform.position = start;
            transform.rotation = Quaternion.Euler(0f, 0f, Mathf.Rad2Deg * Mathf.Atan2(direction.y, direction.x));
            Vector3 scale = transform.localScale;
            scale.x = length;
            transform.localScale = scale;

            Renderer ghostRenderer = GetComponent<Renderer>();
            if (ghostRenderer != null)
            {
                Vector2 textureScale = ghostRenderer.material.mainTextureScale;
                textureScale.x = length / tileWorldLength;
                ghostRenderer.material.mainTextureScale = textureScale;
            }
        }
    }
}
