using System;
using UnityEngine;

/// <summary>
/// The materials of one link type: VertexColor for batched links (stress in the vertex colours), MaterialColor otherwise.
/// </summary>
[Serializable]
public class BridgeLinkMaterialSet
{
    public Material VertexColor;
    public Material MaterialColor;
}
