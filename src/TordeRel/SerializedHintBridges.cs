using System;

namespace TordeRel
{
    /// <summary>
    /// Up to HintBridgeViewer.maximumNumberOfHints hint bridges of one kind, each serialized by BridgeSerializer.
    /// An empty slot has no bytes.
    /// </summary>
    [Serializable]
    public class SerializedHintBridges
    {
        public byte[] hintBridge0;
        public byte[] hintBridge1;
        public byte[] hintBridge2;

        public byte[] this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0:
                        return hintBridge0;
                    case 1:
                        return hintBridge1;
                    case 2:
                        return hintBridge2;
                    default:
                        throw new ArgumentOutOfRangeException("index");
                }
            }
        }
    }
}
