namespace TordeRel.CloudStorage
{
    /// <summary>
    /// A value shared by reference, so that a dialog can hand its result back to the one waiting for it.
    /// </summary>
    public class StructReference<T> where T : struct
    {
        public T value;
    }
}
