// Stands in for the game network service (Google Play Games achievements): calls are recorded and logged, nothing is shown.
using System.Collections.Generic;
using UnityEngine;

public static class GameNetwork
{
    /// The calls made, oldest first; nothing clears it but the caller.
    public static readonly List<string> Calls = new List<string>();

    public static void ShowAchievementsUI()
    {
        Record("ShowAchievementsUI");
    }

    public static void ReportProgress(string achievementId, float progress)
    {
        Record("ReportProgress " + achievementId + " " + progress);
    }

    public static void ResetAllAchievements()
    {
        Record("ResetAllAchievements");
    }

    static void Record(string call)
    {
        Calls.Add(call);
        Debug.Log("GameNetwork: " + call);
    }
}
