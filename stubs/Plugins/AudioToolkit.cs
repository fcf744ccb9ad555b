// Stands in for the audio toolkit plug-in (AudioController, ObjectPoolController). No sound is made: the scene's
// AudioController keeps its category volumes, the sounds played and the music, so they can be read back.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AudioController : MonoBehaviour
{
    [Serializable]
    public class AudioCategory
    {
        public string Name;
        public float Volume = 1f;
    }

    static AudioController _instance;

    public AudioCategory[] AudioCategories =
    {
        new AudioCategory { Name = "Default" },
        new AudioCategory { Name = "GUI" }
    };

    /// The audio ids played as sounds, in order.
    public readonly List<string> playedAudioIds = new List<string>();

    /// The music playing (null for none) and its volume.
    public string musicAudioId { get; private set; }
    public float musicVolume { get; private set; }

    /// The AudioController of the scene, null when there is none.
    public static AudioController Instance
    {
        get { return _instance != null ? _instance : null; }
    }

    void Awake()
    {
        _instance = this;
    }

    static AudioController GetInstance(string call)
    {
        if (_instance == null)
        {
            Debug.LogWarning("AudioController." + call + ": no AudioController in the scene");
        }
        return Instance;
    }

    public static void Play(string audioID)
    {
        AudioController controller = GetInstance("Play");
        if (controller != null)
        {
            controller.playedAudioIds.Add(audioID);
        }
    }

    public static void Play(string audioID, Transform parentObj)
    {
        // parentObj is ignored here; Audio Toolkit plays the sound attached to parentObj.
        Play(audioID);
    }

    /// Replaces the music playing; the music loops until replaced.
    public static void PlayMusic(string audioID, float volume, float delay, float startTime)
    {
        AudioController controller = GetInstance("PlayMusic");
        if (controller != null)
        {
            // delay and startTime are ignored here; Audio Toolkit waits delay seconds and starts
            // the music at startTime.
            controller.musicAudioId = audioID;
            controller.musicVolume = volume;
        }
    }

    /// Whether the audio id is the music playing (the stand-in's sounds have no length, so they are over at once).
    public static bool IsPlaying(string audioID)
    {
        AudioController controller = Instance;
        return controller != null && controller.musicAudioId == audioID;
    }

    public static float GetCategoryVolume(string name)
    {
        AudioCategory category = FindCategory(name);
        return category != null ? category.Volume : 0f;
    }

    public static void SetCategoryVolume(string name, float volume)
    {
        AudioCategory category = FindCategory(name);
        if (category != null)
        {
            category.Volume = volume;
        }
    }

    static AudioCategory FindCategory(string name)
    {
        AudioController controller = GetInstance("category " + name);
        if (controller == null)
        {
            return null;
        }
        AudioCategory category = Array.Find(controller.AudioCategories, c => c.Name == name);
        if (category == null)
        {
            Debug.LogWarning("AudioController: no audio category " + name);
        }
        return category;
    }
}

/// Pooling is left out: objects are instantiated and destroyed as usual.
public static class ObjectPoolController
{
    public static GameObject Instantiate(GameObject prefab, Vector3 position, Quaternion quaternion)
    {
        return UnityEngine.Object.Instantiate(prefab, position, quaternion);
    }

    public static void Destroy(GameObject obj)
    {
        UnityEngine.Object.Destroy(obj);
    }
}
