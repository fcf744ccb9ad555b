namespace TordeRel.CloudStorage
{
    /// <summary>
    /// The answer of the dialog shown when the cloud becomes available while there are local changes.
    /// </summary>
    public class CloudBecameAvailableDialogResult
    {
        public enum Value
        {
            Action0, // keep the local files
            Action1, // take the cloud's files
        }

        /// <summary>
        /// Defaults to Action0, keeping the local files, until the dialog sets it.
        /// </summary>
        public Value value;
    }
}
