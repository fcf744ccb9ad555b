namespace TordeRel.InAppStore
{
    /// <summary>
    /// How a product was acquired.
    /// </summary>
    public class InAppStorePurchaseInfo
    {
        /// <summary>
        /// True when the purchase was made earlier and restored from the store.
        /// </summary>
        public bool restored;
    }
}
