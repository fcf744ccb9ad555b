namespace TordeRel.AdProvider
{
    /// <summary>
    /// Where in the game an ad or a promotion is shown.
    /// </summary>
    public enum AdLocation
    {
        LocationDefault,
        GameStart,
        LevelStart,
        LevelFinished
    }
}
