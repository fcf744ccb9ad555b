namespace TordeRel.InAppStore
{
    /// <summary>
    /// What the store implementation in use can do.
    /// </summary>
    public class InAppStoreImplementationFeatures
    {
        public bool automaticallyRestoresTransactions;
        public bool canRetrieveVirtualCurrencyAmount;
    }
}
