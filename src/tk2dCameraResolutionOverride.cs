/*
 * Serializable resolution entry with a scale; Match succeeds only when both pixel width and height
 * are exactly equal.
 */
using UnityEngine;

[System.Serializable]
public class tk2dCameraResolutionOverride
{
    public int width, height;
    public float scale;

    public bool Match(int pixelWidth, int pixelHeight)
    {
        return pixelWidth == width && pixelHeight == height;
    }
}
