/*
 * Handles in-app store purchases and the spending of in-game credits on free-build mode and hints.
 * Start sets the credits-per-package amounts to their fallbacks and, only if the store is enabled,
 * subscribes to store events before initializing the store. A purchase success runs a coroutine
 * that waits for the persistent profile, reports the purchase to the ad provider, then grants the
 * product by matching its productID to a Product name. Each product-info obtain or update
 * recomputes the package amounts and raises CreditsPerPackageChanged. Resuming after more than 180
 * seconds paused refreshes product info, and quitting undoes the subscriptions made at Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text.RegularExpressions;
using TordeRel;
using TordeRel.AdProvider;
using TordeRel.InAppStore;

public class InAppStoreManager : SingletonMonoBehaviour<InAppStoreManager>
{
    /// <summary>
    /// Used as the starting amount and as the result of GetAmountForCreditsPackage whenever no
    /// number can be read from the store's product info.
    /// </summary>
    private const int creditsPerDlc1SmallCreditsPackageFallback = 20; // ignored on iOS
    private const int creditsPerDlc1LargeCreditsPackageFallback = 60; // ignored on iOS

    /// <summary>
    /// Seconds of real time the app must be paused before resuming triggers UpdateProductInfos; 200
    /// s away refreshes, 120 s does not.
    /// </summary>
    private const float minimalPauseTimeToTriggerItemInfoUpdate = 180f;

    /// <summary>
    /// Charged from ingameCredits by UnlockFreeBuildModeOfCurrentLevel and read through
    /// GetFreeBuildModeCostPerLevel by the unlock button to decide if it is enabled.
    /// </summary>
    internal const int freeBuildModeCostPerLevel = 5; // must be > max hints that can be unlocked per level
    internal const int coinsCostPerHint = 1; // if you change the number here, then adjust the Character buttons as well

    /// <summary>
    /// Purchased products are identified by comparing productID to these member names via ToString,
    /// so renaming a member changes which store product it matches.
    /// </summary>
    public enum Product
    {
        UnlockFreeBuildMode, // buying this will unlock the free-build-caveat on all levels in the game
        Dlc1,
        Dlc1SmallCreditsPackage,
        Dlc1LargeCreditsPackage,
        Dlc2Trains,
    }


    /// <summary>
    /// Raised after every recomputation in RetrieveCreditsPackageAmounts, even when the amounts did
    /// not change.
    /// </summary>
    internal event Action CreditsPerPackageChanged;
    [HideInInspector]
    public static bool freeBuildModeUnlocked = false;

    internal int creditsPerDlc1SmallCreditsPackage { get; private set; }
    internal int creditsPerDlc1LargeCreditsPackage { get; private set; }

    /// <summary>
    /// Captured at Start so OnApplicationQuit removes exactly the subscriptions Start made, even if
    /// the store's enabled state changes later.
    /// </summary>
    private bool inAppPurchasesEnabledAtStart;
    public bool coinsDisabled = true;
    /// <summary>
    /// Real time of the last pause; -1 until the first pause arrives.
    /// </summary>
    private float realTimeSinceStartupWhenTabbedOut = -1f;

    /// <summary>
    /// Requires only that the store singleton exists and is not disabled; it does not require
    /// initialization to have finished.
    /// </summary>
    public static bool inAppStoreEnabled
    {
        get
        {
            return SingletonMonoBehaviour<TordeRel.InAppStore.InAppStore>.DoesInstanceExist() && !SingletonMonoBehaviour<TordeRel.InAppStore.InAppStore>.Instance.disabled;
        }
    }

    /// <summary>
    /// Adds the requirement that store initialization has reached the available state.
    /// </summary>
    public static bool inAppPurchasesEnabled
    {
        get
        {
            return inAppStoreEnabled && TordeRel.InAppStore.InAppStore.state == TordeRel.InAppStore.InAppStore.InitializationState.available;
        }
    }

    /// <summary>
    /// Also requires coinsDisabled to be false, which defaults to true, so coin purchases stay off
    /// until it is cleared.
    /// </summary>
    public static bool inAppCoinPurchasesEnabled
    {
        get
        {
            return inAppStoreEnabled && TordeRel.InAppStore.InAppStore.state == TordeRel.InAppStore.InAppStore.InitializationState.available && !SingletonMonoBehaviour<InAppStoreManager>.Instance.coinsDisabled;
        }
    }

    void Start()
    {
        // Assigned before any store work so both amounts are valid even if the store is disabled
        // or its product info never arrives.
        creditsPerDlc1SmallCreditsPackage = creditsPerDlc1SmallCreditsPackageFallback;
        creditsPerDlc1LargeCreditsPackage = creditsPerDlc1LargeCreditsPackageFallback;

        inAppPurchasesEnabledAtStart = inAppStoreEnabled;

        if (inAppPurchasesEnabledAtStart)
        {
            InAppStore.OnProductPurchase_Success += OnProductPurchase_Success;
            InAppStore.OnProductPurchase_Failure += OnProductPurchase_Failure;
            InAppStore.OnRestoreTransactions_Success += OnRestoreTransactions_Success;
            InAppStore.OnRestoreTransactions_Failure += OnRestoreTransactions_Failure;
            InAppStore.OnProductInfoObtain_Success += OnProductListObtain_Success;
            InAppStore.OnProductInfoObtain_Failure += OnProductListObtain_Failure;
            InAppStore.OnInitialize_Failure += OnInitialize_Failure;
            InAppStore.OnInitialize_Success += OnInitialize_Success;
            InAppStore.OnProductInfoUpdate_Success += OnProductInfoUpdateSucceeded;
            InAppStore.OnProductInfoUpdate_Failure += OnProductInfoUpdateFailed;
            // The pause handler uses this to refresh product info after a long absence.
            BridgeConstructorApplication.Instance.ApplicationPauseEvent += OnApplicationPauseChanged;

            // Initialize after all finished
            InAppStore.Initialize();
        }

        // The testing flag tops the balance up to 10 only when it is zero or negative; a positive
        // balance is left unchanged.
        if (BridgeConstructorApplication.Instance.giveIngameCreditsForTesting)
            if (PlayerProfile.Instance.ingameCredits <= 0)
                PlayerProfile.Instance.ingameCredits = 10;
    }

    /// <summary>
    /// Unsubscribes and deinitializes only when Start subscribed, keeping the two methods
    /// symmetric.
    /// </summary>
    void OnApplicationQuit()
    {
        if (inAppPurchasesEnabledAtStart)
        {
            InAppStore.OnProductPurchase_Success -= OnProductPurchase_Success;
            InAppStore.OnProductPurchase_Failure -= OnProductPurchase_Failure;
            InAppStore.OnRestoreTransactions_Success -= OnRestoreTransactions_Success;
            InAppStore.OnRestoreTransactions_Failure -= OnRestoreTransactions_Failure;
            InAppStore.OnProductInfoObtain_Success -= OnProductListObtain_Success;
            InAppStore.OnProductInfoObtain_Failure -= OnProductListObtain_Failure;
            InAppStore.OnInitialize_Failure -= OnInitialize_Failure;
            InAppStore.OnInitialize_Success -= OnInitialize_Success;
            InAppStore.OnProductInfoUpdate_Success -= OnProductInfoUpdateSucceeded;
            InAppStore.OnProductInfoUpdate_Failure -= OnProductInfoUpdateFailed;
            BridgeConstructorApplication.Instance.ApplicationPauseEvent -= OnApplicationPauseChanged;

            InAppStore.DeInitialize();
        }
    }

    public void UnlockFreeBuildModeOfCurrentLevel()
    {
        // The balance is checked here directly; the bool returned by AddIngameCredits is not used
        // on this path. With 7 credits and a cost of 5, the unlock goes through and 2 remain.
        if (PlayerProfile.Instance.ingameCredits >= freeBuildModeCostPerLevel)
        {
            LevelProfile levelProfile = PlayerProfile.Instance.GetCurrentLevelProfile();
            int value = 0;
            // The level counts as unlocked only when Get reports a stored value and that value is
            // above zero; an already unlocked level logs an error and costs nothing.
            if (levelProfile.freeBuildModeUnlocked.Get(ref value) && value > 0)
                Debug.LogError("Free Build mode already unlocked");
            else
            {
                // The flag is set before credits are deducted and before the material buttons are
                // refreshed, so that refresh sees the level as unlocked.
                levelProfile.freeBuildModeUnlocked.Set(1);
                PlayerProfile.AddIngameCredits(-InAppStoreManager.freeBuildModeCostPerLevel);
                if (SingletonMonoBehaviour<MaterialButtonsEnabler>.DoesInstanceExist())
                    SingletonMonoBehaviour<MaterialButtonsEnabler>.Instance.UpdateMaterialButtonsEnableState();
                DisableInAppStoreMenu();

                if (SingletonMonoBehaviour<Ingame>.DoesInstanceExist())
                    SingletonMonoBehaviour<Ingame>.Instance.ShowMessageBox(SingletonMonoBehaviour<Ingame>.Instance.messageFreeBuildModeUnlocked);

                Debug.Log("The current level is now unlocked");
                AudioController.Play("AchievementUnlocked");
            }
        }
        else
        {
            Debug.Log("Not enough credits for unlocking the current level");
            AudioController.Play("BuildError");
        }
    }

    internal int GetCoinsCostForHints(int hintCount)
    {
        // Linear cost: 3 hints cost 3 credits at 1 credit per hint.
        return hintCount * coinsCostPerHint;
    }

    internal bool UnlockHints(HintUnlock hintUnlock)
    {
        // The balance check and deduction are left to AddIngameCredits; the new hint count is
        // stored only when it reports success, and that outcome is returned to the caller.
        if (PlayerProfile.AddIngameCredits(-hintUnlock.cost))
        {
            hintUnlock.unlockedHintCount.Set(hintUnlock.newCount);
            AudioController.Play("AchievementUnlocked");

            ReportHintUnlockToFlurry(hintUnlock);
            return true;
        }
        else
        {
            Debug.Log("Not enough credits for unlocking the hint levels");
            AudioController.Play("BuildError");
            return false;
        }
    }

    private void ReportHintUnlockToFlurry(HintUnlock hintUnlock)
    {
        // Analytics are skipped silently outside a loaded region and level.
        if (!SingletonMonoBehaviour<RegionLoader>.DoesInstanceExist() || !SingletonMonoBehaviour<LevelLoader>.DoesInstanceExist())
            return;

        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        // Level key has the form "R{region}L{level}", for example region 2, level 5 gives "R2L5".
        dictionary.Add("level", string.Format("R{0}L{1}", SingletonMonoBehaviour<RegionLoader>.Instance.currentRegion, SingletonMonoBehaviour<LevelLoader>.Instance.currentLevel));
        dictionary.Add("type", string.Format("{0}", (hintUnlock.unlockTruckHint ? "Truck" : "Tanker")));
        dictionary.Add("index", string.Format("{0}", hintUnlock.internalIndex));
        Flurry.LogEvent("HintUnlocked", dictionary, false);
    }

    public void DisableInAppStoreMenu()
    {
        // Finds the panel by tag; nothing happens if the panel or its handler is absent.
        GameObject freeBuildModePanel = GameObject.FindGameObjectWithTag("FreeBuildModePanel");
        if (freeBuildModePanel == null) return;

        FreeBuildModeButtonHandler handler = freeBuildModePanel.GetComponent<FreeBuildModeButtonHandler>();
        if (handler != null)
        {
            // Input locks are released before the handler's GameObject is destroyed, so input does
            // not stay locked once the menu is gone.
            handler.FreeIngameInputLocks();
            Destroy(handler.gameObject);
        }
    }

    void UnlockPurchasedProduct(InAppStoreProduct product)
    {
        // Runs as a coroutine so granting can wait until the profile has loaded.
        StartCoroutine(UnlockPurchasedProductCoroutine(product));
    }

    IEnumerator UnlockPurchasedProductCoroutine(InAppStoreProduct product)
    {
        // Polls every half second until the persistent profile is loaded, so credits and unlock
        // flags are applied to the loaded profile.
        while (!PlayerProfile.IsPersistentProfileLoaded())
            yield return new WaitForSeconds(0.5f);

        // Reported before the product is granted, including for product IDs that match no known
        // product.
        AdProvider.ReportIAPState(new AdProvider.InAppPurchase()
        {
            quantity = 1,
            receipt = null, // not needed
            productIdentifier = InAppStore.GetProductImplementationID(product)
        }, AdProvider.InAppPurchaseState.Purchased);

        if (product.productID == Product.UnlockFreeBuildMode.ToString())
        {
            freeBuildModeUnlocked = true;
            // The static flag is set regardless; the menu, button and message updates run only
            // when MaterialButtonsEnabler exists.
            if (SingletonMonoBehaviour<MaterialButtonsEnabler>.DoesInstanceExist())
            {
                DisableInAppStoreMenu();
                SingletonMonoBehaviour<MaterialButtonsEnabler>.Instance.UpdateMaterialButtonsEnableState();

                SingletonMonoBehaviour<Ingame>.Instance.ShowMessageBox(SingletonMonoBehaviour<Ingame>.Instance.messageFreeBuildModeUnlockedGame);
            }
            Debug.Log("freeBuildMode is now unlocked");
        }
        else if (product.productID == Product.Dlc1SmallCreditsPackage.ToString())
        {
            // Grants the amount computed from store info or the fallback, so the same package can
            // grant different amounts depending on what the store reported.
            PlayerProfile.AddIngameCredits(creditsPerDlc1SmallCreditsPackage);
            Debug.Log(creditsPerDlc1SmallCreditsPackage + " Credits added, new Credits-Count: " + PlayerProfile.Instance.ingameCredits);

            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add("credits", creditsPerDlc1SmallCreditsPackage.ToString());
            Flurry.LogEvent("SmallCreditPackageReceived", dictionary, false);
        }
        else if (product.productID == Product.Dlc1LargeCreditsPackage.ToString())
        {
            PlayerProfile.AddIngameCredits(creditsPerDlc1LargeCreditsPackage);
            Debug.Log(creditsPerDlc1LargeCreditsPackage + " Credits added, new Credits-Count: " + PlayerProfile.Instance.ingameCredits);

            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add("credits", creditsPerDlc1LargeCreditsPackage.ToString());
            Flurry.LogEvent("LargeCreditPackageReceived", dictionary, false);
        }
        else if (product.productID == Product.Dlc1.ToString())
        {
            Dlc1.Instance.SetAcquired();
            Debug.Log("DLC1 received");
        }
        else if (product.productID == Product.Dlc2Trains.ToString())
        {
            Dlc2Trains.Instance.SetAcquired();
            Debug.Log("DLC2 Trains received");
        }
        else
        {
            // An unknown product grants nothing here, although it has already been reported as
            // purchased.
            Debug.LogError("An unknown product was bought: " + product.productID);
        }
    }

    void OnProductPurchase_Success(InAppStoreProduct product, InAppStorePurchaseInfo info)
    {
        Debug.Log("InAppStoreManager OnProductPurchase_Success: " + product.productID);
        UnlockPurchasedProduct(product);
    }

    void OnProductPurchase_Failure(InAppStoreProduct product, string error)
    {
        // The product can be null, so only the error text is logged then.
        if (product == null)
            Debug.Log("InAppstoreManager OnProductPurchase_Failure: " + error);
        else
            Debug.Log("InAppstoreManager OnProductPurchase_Failure: " + product.productID + "," + error);
    }

    void OnRestoreTransactions_Success()
    {
        Debug.Log("InAppStoreManager OnRestoreTransaction_Success");
    }

    void OnRestoreTransactions_Failure(string error)
    {
        Debug.Log("InAppStoreManager OnRestoreTransactions_Failure: " + error);
    }

    void OnProductListObtain_Success()
    {
        Debug.Log("InAppStoreManager OnProductListObtain_Success");
        RetrieveCreditsPackageAmounts();
    }

    /// <summary>
    /// Recomputes both package amounts from the current product info and then notifies listeners.
    /// </summary>
    void RetrieveCreditsPackageAmounts()
    {
        // debug only:
        if (((BridgeConstructorInAppStore)SingletonMonoBehaviour<InAppStore>.Instance).useDebugImplementation)
        {
            // The debug implementation gets titles carrying the fallback numbers, so the
            // title-parsing path yields them, for example "Credits Package 20" gives 20.
            InAppStore.GetProduct(Product.Dlc1SmallCreditsPackage.ToString()).info.title = "Credits Package " + creditsPerDlc1SmallCreditsPackageFallback;
            InAppStore.GetProduct(Product.Dlc1LargeCreditsPackage.ToString()).info.title = "Credits Package " + creditsPerDlc1LargeCreditsPackageFallback;
        }

        // actual implementation:
        creditsPerDlc1SmallCreditsPackage = GetAmountForCreditsPackage(Product.Dlc1SmallCreditsPackage.ToString(), creditsPerDlc1SmallCreditsPackageFallback);
        creditsPerDlc1LargeCreditsPackage = GetAmountForCreditsPackage(Product.Dlc1LargeCreditsPackage.ToString(), creditsPerDlc1LargeCreditsPackageFallback);

        if (CreditsPerPackageChanged != null)
            CreditsPerPackageChanged();
    }

    /// <summary>
    /// Resolution order: the store-supplied amount when the platform supports retrieving it and it
    /// is above zero, else the first digit run in the product title, else the fallback. A title
    /// without digits logs an error and returns the fallback; digits too large for an int fail
    /// TryParse and return the fallback without a log.
    /// </summary>
    int GetAmountForCreditsPackage(string productId, int fallback)
    {
        InAppStoreProduct creditsPackageDlc1 = InAppStore.GetProduct(productId);
        string productIdQuoted = StringHelper.Quoted(productId);

        if (creditsPackageDlc1 != null)
        {
            if (creditsPackageDlc1.info != null)
            {
                if (InAppStore.GetSupportedFeatures().canRetrieveVirtualCurrencyAmount && creditsPackageDlc1.info.amount > 0)
                {
                    Debug.Log("Assigned " + creditsPackageDlc1.info.amount + " coins from provided ProductInfo to product" + productIdQuoted);
                    return creditsPackageDlc1.info.amount;
                }
                else
                {
                    // Only the first run of digits is used, so "Pack 2: 60 coins" yields 2, not
                    // 60.
                    Match match = Regex.Match(creditsPackageDlc1.info.title, @"(\d+)", RegexOptions.IgnoreCase);  // appstore supports differently named packages in many languages. Since we do not know the displayed name dynamically, we have to extract the number manually from any language.
                    if (match.Success)
                    {
                        int amount;
                        if (int.TryParse(match.Groups[1].Value, out amount))
                        {
                            Debug.Log("Assigned " + amount + " coins to product " + productIdQuoted);
                            return amount;
                        }
                    }
                    else
                    {
                        Debug.LogError("Could not parse number of coins from info of product " + productIdQuoted + " (" + creditsPackageDlc1.info.title + "). Using fallback coins " + fallback);
                    }
                }
            }
            else
            {
                Debug.LogError("Product info for " + productIdQuoted + " has not been assigned. Using fallback coins " + fallback);
            }
        }
        else
        {
            Debug.LogError("Could not find product " + productIdQuoted + ". Using fallback coins " + fallback);
        }

        return fallback;
    }

    void OnProductListObtain_Failure(string error)
    {
        Debug.LogWarning("InAppStoreManager OnProductListObtain_Failure " + error);
    }

    void OnInitialize_Failure(string error)
    {
        Debug.LogWarning("InAppStoreManager OnInitialize_Failure " + error);
        // Records the application version, UI language and system language with the failure.
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add("version", BridgeConstructorApplication.Instance.applicationVersion);
        dictionary.Add("language", Localizer.Instance.currentLanguage);
        dictionary.Add("systemLanguage", Application.systemLanguage.ToString());
        Flurry.LogEvent("InAppStoreNotAvailableWithInfo", dictionary, false);
    }

    void OnInitialize_Success()
    {
        Debug.Log("InAppStoreManager OnInitialize_Success");
    }

    void OnProductInfoUpdateSucceeded()
    {
        Debug.Log("InAppStoreManager OnProductInfoUpdateSucceeded");
        // A successful info update recomputes the amounts in the same way as the initial product
        // list.
        RetrieveCreditsPackageAmounts();
    }

    void OnProductInfoUpdateFailed(string error)
    {
        Debug.Log("InAppStoreManager OnProductInfoUpdateFailed");
    }

    internal int GetFreeBuildModeCostPerLevel()
    {
        return freeBuildModeCostPerLevel;
    }

    void OnApplicationPauseChanged(bool isPaused)
    {
        // A pause records its time; the following resume measures the real time spent away.
        if (isPaused)
        {
            realTimeSinceStartupWhenTabbedOut = Time.realtimeSinceStartup;
        }
        else
        {
            float realTimeNow = Time.realtimeSinceStartup;
            // If a resume arrives with no recorded pause, the -1 sentinel makes this roughly the
            // time since startup plus one second.
            float realTimeSpentAway = Mathf.Abs(realTimeNow - realTimeSinceStartupWhenTabbedOut);
            // For example, pausing at 100 s and resuming at 300 s gives 200 s, which exceeds 180
            // and refreshes product info.
            if (realTimeSpentAway > minimalPauseTimeToTriggerItemInfoUpdate)
            {
                Debug.Log("Tabbed back in after " + realTimeSpentAway + " seconds. Updating product infos.");
                InAppStore.UpdateProductInfos();
            }
        }
    }
}
