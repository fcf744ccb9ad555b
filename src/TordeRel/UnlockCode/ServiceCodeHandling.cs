namespace TordeRel.UnlockCode
{
    /// <summary>
    /// What the unlock code scene needs to check a code: the app it is for, the code format, and where to go back to.
    /// </summary>
    public static class ServiceCodeHandling
    {
        public static string sceneToLoadOnExit;
        public static string productLine;
        public static int appID;
        public static int codeVersion;
        public static int codeVersionSecret;
        public static int appVersionMajor;
        public static int appVersionMinor;
    }
}
