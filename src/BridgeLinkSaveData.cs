using UnityEngine;

/// <summary>
/// One link of a saved bridge: material, the original joint positions in plane coordinates and the track mode.
/// </summary>
public class BridgeLinkSaveData
{
    public BridgeLinkType linkType;
    public Vector2 posFrom;
    public Vector2 posTo;
    public BuildTrackMode isTrack;
}
