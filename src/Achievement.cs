using System;
using UnityEngine;

/// <summary>
/// One achievement of the game network: a progress (0..100) is reported once it passes the highest reported so far.
/// </summary>
[Serializable]
public class Achievement
{
    public string id;

    private float _reportedProgress;

    public void Report(float progress)
    {
        if (progress <= _reportedProgress)
        {
            return;
        }

        _reportedProgress = progress;
        TordeRel.GamersNetwork.GamersNetwork.ReportAchievement(id, progress);
    }
}
