using UnityEngine;
using TordeRel;

/// <summary>
/// The size of a savegame slot's screenshot and the picture shown for a slot without one.
/// </summary>
[AddComponentMenu("TordeRel/Bridge/Profile/DefaultScreenshots")]
public class DefaultScreenshots : SingletonMonoBehaviour<DefaultScreenshots> {
    public Vector2 screenshotSize = new Vector2(256, 192);
    public Texture2D slotPlaceholderScreenshot;
}
