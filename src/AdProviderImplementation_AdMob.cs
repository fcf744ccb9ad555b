using TordeRel.AdProvider;

/// <summary>
/// The AdProvider on the AdMob ad network: fullscreen ads are interstitials, promotions and more apps are house ads.
/// </summary>
public class AdProviderImplementation_AdMob : AdProvider
{
    public string interstitialAdUnitID = string.Empty;
    public string houseAdUnitID = string.Empty;

    protected override void DoShowMoreApps()
    {
        AdNetwork.ShowMoreApps(houseAdUnitID);
    }

    protected override void DoShowFullscreenAd(AdLocation location)
    {
        AdNetwork.ShowInterstitial(interstitialAdUnitID, location.ToString());
    }

    protected override void DoShowPromotion(AdLocation location)
    {
        AdNetwork.ShowHouseAd(houseAdUnitID, location.ToString());
    }

    protected override void DoReportIAPState(InAppPurchase purchase, InAppPurchaseState state)
    {
        AdNetwork.RecordInAppPurchase(purchase.productIdentifier, purchase.quantity, state.ToString());
    }
}
