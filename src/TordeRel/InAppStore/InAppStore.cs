/*
 * Initialize takes the live subclass instance and connects to its billing service, hooking the
 * purchase callbacks. It then builds the product list, marks the store available, fills in titles
 * and prices, and for a real service replays owned purchases. Purchase only launches the billing
 * flow. Its result returns through _OnPurchaseCompleted or _OnPurchaseDeclined, and a completion
 * consumes consumables or marks other products purchased before raising OnProductPurchase_Success.
 * All of this state is static and outlives scenes; _store keeps the instance it was initialized
 * with, and DeInitialize clears everything. Callers learn every outcome only through the static
 * events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TordeRel.InAppStore
{
    /// <summary>
    /// The in-app store: connects to the device's billing service, obtains the product details, launches purchases and
    /// reports everything through static events. A subclass names the products and the billing service. Without a billing
    /// service the debug implementation is used: it lists the products but takes no payments.
    /// </summary>
    public abstract class InAppStore : SingletonMonoBehaviour<InAppStore>
    {
        public enum InitializationState
        {
            uninitialized,
            available,
            unavailable
        }

        /// <summary>
        /// Initialize treats a disabled store like a missing one: it sets the state to unavailable
        /// and raises the failure event.
        /// </summary>
        public bool disabled = false;

        /// <summary>
        /// Put before a product's id to get its id in the billing service.
        /// </summary>
        public string productIDPrefix = string.Empty;

        /// <summary>
        /// The state starts as uninitialized (the enum's zero value) and changes only in Initialize
        /// and DeInitialize.
        /// </summary>
        public static InitializationState state { get; private set; }

        /// <summary>
        /// These events are static, so a subscriber stays referenced until it removes itself.
        /// </summary>
        public static event Action OnInitialize_Success;
        public static event Action<string> OnInitialize_Failure;
        public static event Action<InAppStoreProduct, InAppStorePurchaseInfo> OnProductPurchase_Success;
        public static event Action<InAppStoreProduct, string> OnProductPurchase_Failure;
        public static event Action OnRestoreTransactions_Success;
        public static event Action<string> OnRestoreTransactions_Failure;
        public static event Action OnProductInfoObtain_Success;
        public static event Action<string> OnProductInfoObtain_Failure;
        public static event Action OnProductInfoUpdate_Success;
        public static event Action<string> OnProductInfoUpdate_Failure;

        /// <summary>
        /// An empty array rather than null lets GetProducts and GetProduct work before Initialize;
        /// GetProduct then returns null.
        /// </summary>
        private static InAppStoreProduct[] _products = new InAppStoreProduct[0];
        private static InAppStoreImplementationFeatures _features;
        private static InAppStore _store;

        /// <summary>
        /// The ids of the products the game sells.
        /// </summary>
        protected abstract string[] GetProductIDs();

        /// <summary>
        /// The billing service to connect to, or null for the debug implementation.
        /// </summary>
        protected abstract string GetBillingServiceName();

        /// <summary>
        /// A consumable product can be bought again: it is consumed once its purchase has been reported.
        /// </summary>
        protected abstract bool IsConsumable(string productID);

        public static void Initialize()
        {
            // a store destroyed with its scene leaves its state behind: initialize anew for the live one
            if (state == InitializationState.available && _store != null)
                return;

            if (!DoesInstanceExist() || Instance.disabled)
            {
                state = InitializationState.unavailable;
                if (OnInitialize_Failure != null)
                    OnInitialize_Failure("The in-app store is disabled");
                return;
            }

            _store = Instance;
            string service = _store.GetBillingServiceName();
            if (service != null)
            {
                BillingService.Connect(service);
                // Removing before adding keeps exactly one subscription each when Initialize runs
                // again for a new store, so a purchase is not reported twice. Removing a handler
                // that was never added is a no-op.
                BillingService.PurchaseCompleted -= _OnPurchaseCompleted;
                BillingService.PurchaseDeclined -= _OnPurchaseDeclined;
                BillingService.PurchaseCompleted += _OnPurchaseCompleted;
                BillingService.PurchaseDeclined += _OnPurchaseDeclined;
            }

            // The list is rebuilt from scratch, which drops earlier info and purchased flags. For
            // a real service, the restore below brings the purchases back.
            List<InAppStoreProduct> products = new List<InAppStoreProduct>();
            foreach (string productID in _store.GetProductIDs())
                products.Add(new InAppStoreProduct() { productID = productID });
            _products = products.ToArray();

            _features = new InAppStoreImplementationFeatures()
            {
                automaticallyRestoresTransactions = service != null,
                canRetrieveVirtualCurrencyAmount = false
            };

            // The state is set before the success event and before the product infos, so success
            // handlers can already call Purchase or GetSupportedFeatures.
            state = InitializationState.available;
            if (OnInitialize_Success != null)
                OnInitialize_Success();

            // A failure to get product infos does not undo the available state.
            string error = _ObtainProductInfos();
            if (error == null)
            {
                if (OnProductInfoObtain_Success != null)
                    OnProductInfoObtain_Success();
            }
            else if (OnProductInfoObtain_Failure != null)
                OnProductInfoObtain_Failure(error);

            // Restored purchases raise OnProductPurchase_Success with restored set, during
            // Initialize itself.
            if (service != null)
                _RestoreTransactions();
        }

        public static void DeInitialize()
        {
            BillingService.Disconnect();
            BillingService.PurchaseCompleted -= _OnPurchaseCompleted;
            BillingService.PurchaseDeclined -= _OnPurchaseDeclined;

            _store = null;
            _products = new InAppStoreProduct[0];
            _features = null;
            // Back to uninitialized, so the next Initialize runs in full instead of returning
            // early.
            state = InitializationState.uninitialized;
        }

        public static void Purchase(string productID)
        {
            // The product is looked up first so the failure event can receive it; it is null for
            // an unknown id.
            InAppStoreProduct product = GetProduct(productID);
            string error = null;
            // The checks run in this order and only the first failing one is reported. For
            // example, a known product under the debug implementation gets the no-payments
            // message.
            if (state != InitializationState.available)
                error = "The in-app store is not available";
            else if (product == null)
                error = "Unknown product " + productID;
            else if (_store.GetBillingServiceName() == null)
                error = "The debug implementation takes no payments";

            if (error != null)
            {
                if (OnProductPurchase_Failure != null)
                    OnProductPurchase_Failure(product, error);
                return;
            }

            // Success or decline arrives later through the BillingService events.
            BillingService.LaunchPurchaseFlow(GetProductImplementationID(product));
        }

        public static void UpdateProductInfos()
        {
            if (state != InitializationState.available)
            {
                if (OnProductInfoUpdate_Failure != null)
                    OnProductInfoUpdate_Failure("The in-app store is not available");
                return;
            }

            string error = _ObtainProductInfos();
            if (error == null)
            {
                if (OnProductInfoUpdate_Success != null)
                    OnProductInfoUpdate_Success();
            }
            else if (OnProductInfoUpdate_Failure != null)
                OnProductInfoUpdate_Failure(error);
        }

        /// <summary>
        /// Null while the store is not available.
        /// </summary>
        public static InAppStoreImplementationFeatures GetSupportedFeatures()
        {
            return state == InitializationState.available ? _features : null;
        }

        public static InAppStoreProduct[] GetProducts()
        {
            // This returns the live array. Callers share the product objects, whose info and
            // purchased fields change on later updates and purchases.
            return _products;
        }

        public static InAppStoreProduct GetProduct(string productID)
        {
            return Array.Find(_products, p => p.productID == productID);
        }

        public static string GetProductImplementationID(InAppStoreProduct product)
        {
            // Example: prefix "full_" and productID "Dlc1" give "full_Dlc1". With no store the id
            // is used as it is.
            string prefix = _store != null ? _store.productIDPrefix : string.Empty;
            return prefix + product.productID;
        }

        #region private

        /// <summary>
        /// Returns null on success, else the error.
        /// </summary>
        private static string _ObtainProductInfos()
        {
            // The debug implementation uses the id as the title with an empty price, and always
            // succeeds.
            if (_store.GetBillingServiceName() == null)
            {
                foreach (InAppStoreProduct product in _products)
                    product.info = new InAppStoreProductInfo() { title = product.productID, price = string.Empty };
                return null;
            }

            List<string> implementationIDs = new List<string>();
            foreach (InAppStoreProduct product in _products)
                implementationIDs.Add(GetProductImplementationID(product));

            // Products missing from the returned details keep their previous info, which is null
            // right after Initialize.
            List<BillingService.ProductDetails> details = BillingService.QueryProductDetails(implementationIDs);
            foreach (BillingService.ProductDetails productDetails in details)
            {
                InAppStoreProduct product = _FindByImplementationID(productDetails.productId);
                product.info = new InAppStoreProductInfo() { title = productDetails.title, price = productDetails.price };
            }
            // Success needs only one known product. For example, 3 queried and 1 returned still
            // counts as success.
            return details.Count > 0 ? null : "The billing service knows none of the products";
        }

        private static void _RestoreTransactions()
        {
            foreach (string implementationID in BillingService.QueryPurchases())
            {
                InAppStoreProduct product = _FindByImplementationID(implementationID);
                // Owned ids that match no product are skipped.
                if (product != null)
                    _ReportPurchase(product, new InAppStorePurchaseInfo() { restored = true });
            }
            // Raised after all restored purchases are reported, even when there were none.
            if (OnRestoreTransactions_Success != null)
                OnRestoreTransactions_Success();
        }

        private static void _OnPurchaseCompleted(string implementationID)
        {
            InAppStoreProduct product = _FindByImplementationID(implementationID);
            // An unknown product is only logged; no purchase event is raised.
            if (product == null)
                Debug.LogError("InAppStore: purchase of an unknown product " + implementationID);
            else
                _ReportPurchase(product, new InAppStorePurchaseInfo() { restored = false });
        }

        private static void _OnPurchaseDeclined(string implementationID, string error)
        {
            if (OnProductPurchase_Failure != null)
                OnProductPurchase_Failure(_FindByImplementationID(implementationID), error);
        }

        private static void _ReportPurchase(InAppStoreProduct product, InAppStorePurchaseInfo info)
        {
            // A consumable is consumed at once and never marked purchased, so it can be bought
            // again. The success event is raised in both cases.
            if (_store.IsConsumable(product.productID))
                BillingService.Consume(GetProductImplementationID(product));
            else
                product.purchased = true;

            if (OnProductPurchase_Success != null)
                OnProductPurchase_Success(product, info);
        }

        private static InAppStoreProduct _FindByImplementationID(string implementationID)
        {
            // The match uses the current store's prefix plus the product id, so ids from the
            // service must carry the same prefix.
            return Array.Find(_products, p => GetProductImplementationID(p) == implementationID);
        }

        #endregion
    }
}
