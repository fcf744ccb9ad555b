namespace TordeRel.CloudStorage
{
    /// <summary>
    /// A cloud the savegames can be synchronized with.
    /// </summary>
    public interface ICloud
    {
        bool IsAvailable { get; }
    }
}
