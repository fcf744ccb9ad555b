// Stands in for the ad network SDK (Google Mobile Ads / AdMob): each request is recorded and logged, no ad is shown.
using System.Collections.Generic;
using UnityEngine;

public static class AdNetwork
{
    /// The requests made, oldest first, as "<kind> <details>"; nothing clears it but the caller.
    public static readonly List<string> Requests = new List<string>();

    public static void ShowInterstitial(string adUnitId, string placement)
    {
        Record("Interstitial " + adUnitId + " " + placement);
    }

    public static void ShowHouseAd(string adUnitId, string placement)
    {
        Record("HouseAd " + adUnitId + " " + placement);
    }

    public static void ShowMoreApps(string adUnitId)
    {
        Record("MoreApps " + adUnitId);
    }

    public static void RecordInAppPurchase(string productId, int quantity, string state)
    {
        Record("InAppPurchase " + productId + " " + quantity + " " + state);
    }

    static void Record(string request)
    {
        Requests.Add(request);
        Debug.Log("AdNetwork: " + request);
    }
}
