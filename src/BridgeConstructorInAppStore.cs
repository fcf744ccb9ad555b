using System;
using TordeRel.InAppStore;

/// <summary>
/// Bridge Constructor's in-app store: sells InAppStoreManager's products through the chosen Android billing service.
/// </summary>
public class BridgeConstructorInAppStore : InAppStore
{
    public enum AndroidInAppBillingPlugin
    {
        Google,
        Amazon
    }

    public AndroidInAppBillingPlugin primaryPaymentProvider = AndroidInAppBillingPlugin.Google;

    /// <summary>
    /// Uses the debug implementation instead of a billing service: the products are listed, nothing can be bought.
    /// </summary>
    public bool useDebugImplementation = false;

    protected override string[] GetProductIDs()
    {
        return Enum.GetNames(typeof(InAppStoreManager.Product));
    }

    protected override string GetBillingServiceName()
    {
        return useDebugImplementation ? null : primaryPaymentProvider.ToString();
    }

    protected override bool IsConsumable(string productID)
    {
        return productID == InAppStoreManager.Product.Dlc1SmallCreditsPackage.ToString()
            || productID == InAppStoreManager.Product.Dlc1LargeCreditsPackage.ToString();
    }
}
