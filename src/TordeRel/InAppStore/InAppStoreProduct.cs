namespace TordeRel.InAppStore
{
    /// <summary>
    /// A product of the in-app store: its id in the game, whether it is owned, and what the store tells about it.
    /// </summary>
    public class InAppStoreProduct
    {
        public string productID;
        public bool purchased;

        /// <summary>
        /// Null until the store has sent the product's details.
        /// </summary>
        public InAppStoreProductInfo info;
    }
}
