/*
 * Rescales the tk2d text mesh once in Awake by 1050 / Screen.height; for example, a 525-pixel
 * screen doubles it.
 */
using UnityEngine;

[AddComponentMenu("TordeRel/GUI/Widgets/ScaleTextMeshToScreen")]
public class ScaleTextMeshToScreen : MonoBehaviour
{
    private void Awake()
    {
        var textMesh = GetComponent<tk2dTextMesh>();
        textMesh.scale = textMesh.scale * 1050f / Screen.height;
    }
}
