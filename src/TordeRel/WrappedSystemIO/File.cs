namespace TordeRel.WrappedSystemIO
{
    /// <summary>
    /// The file calls the game makes outside CloudStorage, in one place.
    /// </summary>
    public static class File
    {
        public static bool Exists(string path)
        {
            return System.IO.File.Exists(path);
        }

        public static void Delete(string path)
        {
            System.IO.File.Delete(path);
        }
    }
}
