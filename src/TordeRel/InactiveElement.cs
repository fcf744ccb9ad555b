/*
 * Empty marker that AnimatedMeshButton shows while inactive.
 */
using UnityEngine;

namespace TordeRel
{
    public class InactiveElement : MonoBehaviour
    {
    }
}
