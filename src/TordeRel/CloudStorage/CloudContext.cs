namespace TordeRel.CloudStorage
{
    /// <summary>
    /// The cloud a configuration chose and how many times CloudStorage tries to reach it.
    /// </summary>
    public class CloudContext
    {
        public readonly CloudStorageConfiguration configuration;
        public readonly ICloud cloud;
        public readonly int attempts;

        public CloudContext(CloudStorageConfiguration configuration, ICloud cloud, int attempts)
        {
            this.configuration = configuration;
            this.cloud = cloud;
            this.attempts = attempts;
        }
    }
}
