using System.Collections.Generic;
using ProtoBuf;

/// <summary>
/// A saved bridge: its links. Written and read by BridgeSerializer.
/// </summary>
[ProtoContract]
public class BridgeSaveData {
    [ProtoMember(1)]
    public List<BridgeLinkSaveData> Links = new List<BridgeLinkSaveData>();

    // true for the copy written for the free version (SavegameController's additional savegame)
    [ProtoMember(2)]
    internal bool isAdditionalSavegame;
}
