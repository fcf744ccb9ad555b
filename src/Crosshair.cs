/*
 * Marker toggled through its renderer and moved to a screen point converted to world space by the
 * given camera.
 */
using UnityEngine;

public class Crosshair : MonoBehaviour
{
    internal void Show ()
    {
        SetVisible (true);
    }

    internal void Hide ()
    {
        SetVisible (false);
    }

    void SetVisible (bool isVisible)
    {
        GetComponent<Renderer>().enabled = isVisible;
    }

    internal void UpdatePosition (Camera camera, Vector2 screenPosition)
    {
        // The Vector2 gives a z of 0, meaning zero distance from the camera.
        transform.position = camera.ScreenToWorldPoint (screenPosition);
    }
}
