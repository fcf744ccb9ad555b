// Stands in for the device's in-app billing service (Google Play Billing, Amazon In-App Purchasing). It answers unpaid:
// nothing here can take a payment, so every purchase flow ends declined. Only a test's own call of CompletePurchaseForTest
// completes one purchase.
using System;
using System.Collections.Generic;

public static class BillingService
{
    public class ProductDetails
    {
        public string productId;
        public string title;
        public string price;
    }

    /// The products the store's console lists, by product id; empty unless the host fills it.
    public static readonly Dictionary<string, ProductDetails> catalogue = new Dictionary<string, ProductDetails>();

    /// The service connected to (null when none).
    public static string connectedService { get; private set; }

    public static event Action<string> PurchaseCompleted;
    public static event Action<string, string> PurchaseDeclined;

    static readonly List<string> _ownedProductIds = new List<string>();

    public static void Connect(string service)
    {
        connectedService = service;
    }

    public static void Disconnect()
    {
        connectedService = null;
    }

    /// The details of the given products that the catalogue lists.
    public static List<ProductDetails> QueryProductDetails(IEnumerable<string> productIds)
    {
        List<ProductDetails> details = new List<ProductDetails>();
        foreach (string productId in productIds)
        {
            ProductDetails productDetails;
            if (connectedService != null && catalogue.TryGetValue(productId, out productDetails))
            {
                details.Add(productDetails);
            }
        }
        return details;
    }

    /// The products bought and not consumed.
    public static string[] QueryPurchases()
    {
        return connectedService != null ? _ownedProductIds.ToArray() : new string[0];
    }

    public static void LaunchPurchaseFlow(string productId)
    {
        string reason = connectedService == null ? "Billing service not connected" : "Payment declined: no payment can be made here";
        if (PurchaseDeclined != null)
        {
            PurchaseDeclined(productId, reason);
        }
    }

    public static void Consume(string productId)
    {
        _ownedProductIds.Remove(productId);
    }

    /// A test's own call: completes one purchase of the product as if it had been paid.
    public static void CompletePurchaseForTest(string productId)
    {
        _ownedProductIds.Add(productId);
        if (PurchaseCompleted != null)
        {
            PurchaseCompleted(productId);
        }
    }

    /// A test's own call: forgets the catalogue, the purchases, the connection and the listeners.
    public static void Reset()
    {
        catalogue.Clear();
        _ownedProductIds.Clear();
        connectedService = null;
        PurchaseCompleted = null;
        PurchaseDeclined = null;
    }
}
