/*
 * Turns BridgeSaveData into protobuf bytes and back through one RuntimeTypeModel, built when the
 * class is first used. The model writes Vector2 through Vector2Surrogate and gives
 * BridgeLinkSaveData's fields tags by name, because that class carries no contract attributes.
 * Reading never throws: any failure is logged and returned as false.
 */
using System;
using System.IO;
using BridgeConstructorSerializer;
using ProtoBuf;
using ProtoBuf.Meta;
using UnityEngine;

/// <summary>
/// The bridge save format: BridgeSaveData in protobuf.
/// </summary>
public static class BridgeSerializer {

    private static readonly RuntimeTypeModel model = CreateModel();

    private static RuntimeTypeModel CreateModel() {
        RuntimeTypeModel typeModel = RuntimeTypeModel.Create();
        typeModel.Add(typeof(Vector2), false).SetSurrogate(typeof(Vector2Surrogate));
        // These tag numbers are the stored format: renumbering or reordering them stops existing
        // saves from reading correctly.
        typeModel.Add(typeof(BridgeLinkSaveData), false).Add(1, "linkType").Add(2, "posFrom").Add(3, "posTo").Add(4, "isTrack");
        // true applies the default rules, so BridgeSaveData's own ProtoMember attributes (Links 1,
        // isAdditionalSavegame 2) are used.
        typeModel.Add(typeof(BridgeSaveData), true);
        return typeModel;
    }

    public static byte[] SerializeBridge(BridgeSaveData bridge, bool isAdditionalSavegame) {
        // The flag is written into the caller's object before serialising, so it stays set on that
        // object afterwards.
        bridge.isAdditionalSavegame = isAdditionalSavegame;
        using (MemoryStream stream = new MemoryStream()) {
            model.Serialize(stream, bridge);
            return stream.ToArray();
        }
    }

    public static bool DeserializeBridge(byte[] data, out BridgeSaveData bridge, out bool isAdditionalSavegame) {
        bridge = null;
        isAdditionalSavegame = false;
        try {
            using (MemoryStream stream = new MemoryStream(data)) {
                bridge = model.Deserialize<BridgeSaveData>(stream);
            }
        } catch (Exception e) {
            Debug.LogWarning("Bridge data is corrupt: " + e.Message);
            bridge = null;
            return false;
        }
        // A null result counts as a failure, the same as an exception.
        if (bridge == null) {
            return false;
        }
        isAdditionalSavegame = bridge.isAdditionalSavegame;
        return true;
    }
}

namespace BridgeConstructorSerializer {
    /// <summary>
    /// The protobuf form of a UnityEngine.Vector2, which is no contract itself.
    /// </summary>
    [ProtoContract]
    public struct Vector2Surrogate {
        [ProtoMember(1)]
        public float x;
        [ProtoMember(2)]
        public float y;

        /// <summary>
        /// protobuf-net uses these two conversions to swap a Vector2 for its surrogate when writing
        /// and back when reading.
        /// </summary>
        public static implicit operator Vector2Surrogate(Vector2 v) {
            return new Vector2Surrogate { x = v.x, y = v.y };
        }

        public static implicit operator Vector2(Vector2Surrogate s) {
            return new Vector2(s.x, s.y);
        }
    }
}
