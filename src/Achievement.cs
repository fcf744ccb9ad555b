using System;
using UnityEngine;

/// <summary>
/// One achievement: the highest progress reported (0..100), kept in the player prefs.
/// </summary>
[Serializable]
public class Achievement
{
    public const float completedProgress = 100.0f;

    public string id;

    public float progress
    {
        get { return PlayerPrefs.GetInt(_prefsKey, 0); }
    }

    public bool isCompleted
    {
        get { return progress >= completedProgress; }
    }

    public void Report(float newProgress)
    {
        int value = Mathf.RoundToInt(Mathf.Clamp(newProgress, 0.0f, completedProgress));
        if (value <= progress)
        {
            return;
        }

        PlayerPrefs.SetInt(_prefsKey, value);
        if (value >= completedProgress)
        {
            Debug.Log("Achievement completed: " + id);
            AudioController.Play("AchievementUnlocked");
        }
    }

    string _prefsKey
    {
        get { return "Achievement_" + id; }
    }
}
