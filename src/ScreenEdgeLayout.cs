/*
 * Places nine child anchors, UpperLeft through LowerRight, at the edges and middle of an
 * orthographic GUI camera's view, once at Start. The object is first moved to x = -1000,
 * optionally keeping its y and z. The children are then positioned locally from the camera's
 * orthographicSize and aspect. GUICamera must be assigned before Start, for example by
 * Widget.InitializeScreenEdgeLayouts.
 */
using UnityEngine;

[AddComponentMenu("TordeRel/GUI/ScreenEdgeLayout")]
public class ScreenEdgeLayout : MonoBehaviour
{
    public Camera GUICamera;

    public readonly Vector3 POSITION = new Vector3(-1000f, 0f, 0f);

    public bool isLocatedAtOffsetPosition = true;

    public bool keepYZCoords;

    private void Start()
    {
        if (isLocatedAtOffsetPosition)
        {
            if (keepYZCoords)
            {
                transform.position = new Vector3(POSITION.x, transform.position.y, transform.position.z);
            }
            else
            {
                transform.position = POSITION;
            }
        }

        ReferenceChecker.Check(gameObject, GUICamera);

        // orthographicSize is half the view height in world units; multiplied by aspect it gives
        // half the width.
        var upperDistanceY = GUICamera.orthographicSize;
        var halfWidth = GUICamera.orthographicSize * GUICamera.aspect;
        var halfScreenWidthInPixels = Screen.width / 2f;
        // World units per screen pixel. For example, size 5, aspect 1.6 and 800 px width give
        // halfWidth 8 and pixelWidth 0.02, so the Left x is 8.02 and the Right x is -8.
        var pixelWidth = halfWidth / halfScreenWidthInPixels;
        var leftPosition = new Vector2(halfWidth + pixelWidth, upperDistanceY);
        var centerPosition = new Vector2(0f, upperDistanceY);
        var rightPosition = new Vector2(-halfWidth, upperDistanceY);
        var objectNames = new[] { "Upper", "Center", "Lower" };
        // The Upper, Center and Lower rows sit at y = +size, 0 and -size.
        var distances = new[] { upperDistanceY, 0f, -upperDistanceY };
        for (var i = 0; i < 3; i++)
        {
            var distance = distances[i];
            leftPosition.y = distance;
            centerPosition.y = distance;
            rightPosition.y = distance;
            var objectName = objectNames[i];
            // transform.Find returns null for a missing name, so all nine children must exist or
            // this line throws.
            transform.Find(objectName + "Left").localPosition = leftPosition;
            transform.Find(objectName + "Center").localPosition = centerPosition;
            transform.Find(objectName + "Right").localPosition = rightPosition;
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.magenta;
        var pos = transform.position;
        Gizmos.DrawLine(new Vector3(-1f, -1f, 0f) + pos, new Vector3(1f, -1f, 0f) + pos);
        Gizmos.DrawLine(new Vector3(1f, -1f, 0f) + pos, new Vector3(1f, 1f, 0f) + pos);
        Gizmos.DrawLine(new Vector3(1f, 1f, 0f) + pos, new Vector3(-1f, 1f, 0f) + pos);
        Gizmos.DrawLine(new Vector3(-1f, 1f, 0f) + pos, new Vector3(-1f, -1f, 0f) + pos);
        Gizmos.color = Color.white;
    }
}
