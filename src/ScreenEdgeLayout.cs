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

        var upperDistanceY = GUICamera.orthographicSize;
        var widthPxInHalf = GUICamera.orthographicSize * GUICamera.aspect;
        var screenWidthInHalfPixels = Screen.width / 2f;
        var pixelWidth = widthPxInHalf / screenWidthInHalfPixels;
        var opposite = new Vector2(widthPxInHalf + pixelWidth, upperDistanceY);
        var adjacent = new Vector2(0f, upperDistanceY);
        var hypotenuse = new Vector2(-widthPxInHalf, upperDistanceY);
        var objectNames = new[] { "Upper", "Center", "Lower" };
        var distances = new[] { upperDistanceY, 0f, -upperDistanceY };
        for (var i = 0; i < 3; i++)
        {
            var distance = distances[i];
            opposite.y = distance;
            adjacent.y = distance;
            hypotenuse.y = distance;
            var objectName = objectNames[i];
            transform.Find(objectName + "Left").localPosition = opposite;
            transform.Find(objectName + "Center").localPosition = adjacent;
            transform.Find(objectName + "Right").localPosition = hypotenuse;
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
