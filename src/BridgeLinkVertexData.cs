using UnityEngine;

/// <summary>
/// Per-vertex buffers of a batched link mesh: the vertex colours and each vertex's position along the link (0..1).
/// </summary>
public class BridgeLinkVertexData
{
    public Color[] color;
    public float[] localPos;
}
