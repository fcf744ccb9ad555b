// Stands in for 2D Toolkit's text mesh and font (tk2dTextMesh, tk2dFontData): the text mesh keeps what the game sets, and
// Commit takes it over as the shown text where the renderer would rebuild the mesh.
using UnityEngine;

/// A font; the stand-in models a fixed-width font, every character largestWidth wide.
public class tk2dFontData : MonoBehaviour
{
    public float largestWidth = 1f;
}

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class tk2dTextMesh : MonoBehaviour
{
    public tk2dFontData font;
    public string text = "";
    public Color color = Color.white;
    public Vector3 scale = Vector3.one;
    public TextAnchor anchor = TextAnchor.LowerLeft;

    /// The text as last committed: what the mesh shows.
    public string shownText { get; private set; }

    void Awake()
    {
        Commit();
    }

    public void Commit()
    {
        shownText = text;
    }
}
