namespace TordeRel.WrappedSystemIO
{
    /// <summary>
    /// The directory calls the game makes outside CloudStorage, in one place.
    /// </summary>
    public static class Directory
    {
        public static bool Exists(string path)
        {
            return System.IO.Directory.Exists(path);
        }

        public static void CreateDirectory(string path)
        {
            System.IO.Directory.CreateDirectory(path);
        }
    }
}
