namespace TordeRel.CloudStorage
{
    /// <summary>
    /// No cloud: it can never be reached, so the local files stand.
    /// </summary>
    public class UnavailableCloud : ICloud
    {
        public bool IsAvailable
        {
            get { return false; }
        }
    }
}
