namespace TordeRel.CloudStorage
{
    /// <summary>
    /// The game's cloud settings: whether the cloud is wanted and the context CloudStorage synchronizes with.
    /// </summary>
    public abstract class CloudStorageConfiguration : SingletonMonoBehaviour<CloudStorageConfiguration>
    {
        public bool enableCloud;

        public abstract CloudContext Context { get; }
    }
}
