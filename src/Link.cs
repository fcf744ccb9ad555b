/*
 * Draws a connection between two points by stretching a tk2d sprite from one transform to another,
 * and switches its sprite by name when enabled. SetVertices places the link at the start point,
 * scales it by distance and turns it toward the end.
 */
using UnityEngine;

[AddComponentMenu("TordeRel/Bridge/GUI/Region/Link")]
[RequireComponent(typeof(tk2dSprite))]
public class Link : MonoBehaviour
{
    public string activeSprite;
    public float referenceLength;

    public void Enable()
    {
        var _sprite = GetComponent<tk2dSprite>();
        _sprite.spriteId = _sprite.GetSpriteIdByName(activeSprite);
    }

    public void SetVertices(Transform start, Transform end)
    {
        float z = -0.1f;
        var startPos = start.position;
        startPos.z += z;
        var endPos = end.position;
        endPos.z += z;

        transform.position = startPos;

        float dist = Vector3.Distance(start.transform.position, end.transform.position);
        var scale = Vector3.one;
        // Example: referenceLength 2 and distance 4 give an x scale of 2 * 0.25 * 4 = 2.
        scale.x = referenceLength * 0.25f * dist;

        var _sprite = GetComponent<tk2dSprite>();
        _sprite.scale = scale;

        transform.LookAt(endPos);
        // LookAt aims local z at the end point; the extra -90 degree yaw swings local x, the
        // scaled axis, onto that direction.
        transform.rotation *= Quaternion.Euler(0.0f, -90.0f, 0.0f);
    }
}
