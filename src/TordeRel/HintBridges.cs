/*
 * A component holding serialized truck and juggernaut hint bridge sets, hidden from the Inspector.
 */
using UnityEngine;

namespace TordeRel
{
    public class HintBridges : MonoBehaviour
    {
        [HideInInspector] public SerializedHintBridges truckHints;
        [HideInInspector] public SerializedHintBridges juggernautHints;
    }
}
