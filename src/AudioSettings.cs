using UnityEngine;

/// <summary>
/// The sound settings service: music and effects volumes, kept in the AudioController's categories.
/// </summary>
public class AudioSettings : MonoBehaviour
{
    public string musicCategory = "Music";
    public string[] fxCategories = { "Default", "GUI" };

    public float MusicVolume
    {
        get { return AudioController.GetCategoryVolume(musicCategory); }
        set { AudioController.SetCategoryVolume(musicCategory, value); }
    }

    public float FxVolume
    {
        get { return AudioController.GetCategoryVolume(fxCategories[0]); }
        set
        {
            foreach (string category in fxCategories)
                AudioController.SetCategoryVolume(category, value);
        }
    }
}
