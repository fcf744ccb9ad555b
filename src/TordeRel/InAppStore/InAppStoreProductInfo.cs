namespace TordeRel.InAppStore
{
    /// <summary>
    /// The details the store shows for a product, in the user's language and currency.
    /// </summary>
    public class InAppStoreProductInfo
    {
        public string title;
        public string price;

        /// <summary>
        /// The virtual currency a package gives, 0 when the store does not tell it.
        /// </summary>
        public int amount;
    }
}
