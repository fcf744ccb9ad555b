/*
 * Static pass-throughs to GameNetwork for showing the achievements screen, reporting an
 * achievement's progress and resetting every achievement.
 */
namespace TordeRel.GamersNetwork
{
    /// <summary>
    /// The game network of the platform (achievements).
    /// </summary>
    public static class GamersNetwork
    {
        public static void ShowAchievements()
        {
            GameNetwork.ShowAchievementsUI();
        }

        public static void ReportAchievement(string id, float progress)
        {
            GameNetwork.ReportProgress(id, progress);
        }

        public static void ResetAchievements()
        {
            GameNetwork.ResetAllAchievements();
        }
    }
}
