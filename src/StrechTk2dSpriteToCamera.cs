/*
 * Widens or narrows the sprite once at Start by TargetCam.aspect / ImageAcpectRatio; for example,
 * aspect 1.6 over 1.33 scales x by about 1.2. TargetCam must be set before Start.
 */
using UnityEngine;

public class StrechTk2dSpriteToCamera : MonoBehaviour
{
    public Camera TargetCam;

    public float ImageAcpectRatio = 1.33f;

    private void Start()
    {
        // A ratio of 0 skips scaling instead of dividing by zero.
        if (ImageAcpectRatio != 0f)
        {
            var localScale = transform.localScale;
            localScale.x *= TargetCam.aspect / ImageAcpectRatio;
            transform.localScale = localScale;
        }
    }

    private void Update()
    {
        
    }
}
