/*
 * Empty marker that AnimatedMeshButton shows while active.
 */
using UnityEngine;

namespace TordeRel
{
    public class ActiveElement : MonoBehaviour
    {
    }
}
