using System.Collections.Generic;
using System.Reflection;
using TordeRel;
using TordeRel.InAppStore;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class StoreTests
{
    const string Prefix = "bc.";

    // The boot objects the store needs, with the store's leftovers of earlier tests cleared. Call after Host.Reset.
    // The billing service's catalogue gets the given product titles.
    static InAppStoreManager StoreScene(bool debugImplementation = false, bool storeDisabled = false, params string[] titles)
    {
        BillingService.Reset();
        AdNetwork.Requests.Clear();
        for (int i = 0; i + 1 < titles.Length; i += 2)
            BillingService.catalogue[Prefix + titles[i]] =
                new BillingService.ProductDetails { productId = Prefix + titles[i], title = titles[i + 1], price = "0,99 €" };
        InAppStore.DeInitialize();
        foreach (FieldInfo field in typeof(InAppStore).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
            if (typeof(System.Delegate).IsAssignableFrom(field.FieldType))
                field.SetValue(null, null);
        InAppStoreManager.freeBuildModeUnlocked = false;

        var boot = new GameObject("Boot");
        boot.AddComponent<BridgeConstructorApplication>();
        boot.AddComponent<Cheat>();
        boot.AddComponent<AudioController>();
        boot.AddComponent<PlayerProfile>().Reset(true);
        boot.AddComponent(typeof(Cheat).Assembly.GetType("TordeRel.Dlc1"));
        new GameObject("AdProvider").AddComponent<AdProviderImplementation_AdMob>();
        var store = boot.AddComponent<BridgeConstructorInAppStore>();
        store.useDebugImplementation = debugImplementation;
        store.disabled = storeDisabled;
        store.productIDPrefix = Prefix;
        var manager = boot.AddComponent<InAppStoreManager>();
        Host.RunFrame();
        return manager;
    }

    static GameObject Dlc1Button(out GameObject getItNow, out GameObject check)
    {
        var go = SpriteButtonObject("Dlc1Button");
        go.AddComponent<Animation>();
        var button = go.AddComponent<Dlc1Button>();
        button.getItNowText = getItNow = new GameObject("GetItNow");
        button.checkImage = check = new GameObject("Check");
        check.SetActive(false);
        go.SetActive(true);
        Host.RunFrame();
        return go;
    }

    static GameObject SpriteButtonObject(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        var collection = go.AddComponent<tk2dSpriteCollectionData>();
        collection.spriteDefinitions = new[] { new tk2dSpriteDefinition { name = "button_up" }, new tk2dSpriteDefinition { name = "button_down" }, new tk2dSpriteDefinition { name = "button_disabled" } };
        go.AddComponent<tk2dSprite>().collection = collection;
        go.AddComponent<PointableWidget>();
        go.AddComponent<BoxCollider>();
        go.AddComponent<SpriteButton>().inputAxisName = "";
        return go;
    }

    static void CurrentLevel(int region, int level)
    {
        var loaders = new GameObject("Loaders");
        loaders.SetActive(false);
        loaders.AddComponent<RegionLoader>().currentRegion = region;
        loaders.AddComponent<LevelLoader>().levelInfoTable = new TextAsset(System.IO.File.ReadAllText(System.IO.Path.Combine(System.AppContext.BaseDirectory, "data", "LevelInfo.txt")));
        loaders.SetActive(true);
        LevelLoader.Instance.currentLevel = level;
    }

    // The level screen's material buttons, under their enabler, with the level and bridge controllers.
    static Button[] MaterialButtons()
    {
        var level = new GameObject("Level");
        level.AddComponent<LevelController>();
        level.AddComponent<BridgeController>();
        level.AddComponent<Ingame>();
        var group = new GameObject("MaterialButtons");
        group.SetActive(false);
        var buttons = new List<Button>();
        foreach (string name in new[] { MaterialButtonsEnabler.woodButtonName, MaterialButtonsEnabler.steelButtonName, MaterialButtonsEnabler.concreteButtonName, MaterialButtonsEnabler.cableButtonName })
        {
            var button = SpriteButtonObject(name);
            button.GetComponent<SpriteButton>().isToggleButton = true;
            button.transform.parent = group.transform;
            button.SetActive(true);
            buttons.Add(button.GetComponent<Button>());
        }
        group.AddComponent<ToggleButtonGroupHandler>();
        group.AddComponent<MaterialButtonsEnabler>();
        group.SetActive(true);
        Host.RunFrame();
        return buttons.ToArray();
    }

    [Fact]
    public void StartInitialisesTheStore_CreditPackagesTakeTheNumberInTheirTitle_OrTheFallback()
    {
        Host.Reset();
        StoreScene(false, false, "Dlc1", "Slope Mania", "Dlc1SmallCreditsPackage", "25 Münzen", "Dlc1LargeCreditsPackage", "Big coin chest");

        Assert.True(InAppStoreManager.inAppPurchasesEnabled);
        Assert.Equal(5, InAppStore.GetProducts().Length);
        Assert.Equal("Slope Mania", InAppStore.GetProduct("Dlc1").info.title);
        Assert.Null(InAppStore.GetProduct("Dlc2Trains").info);

        BillingService.CompletePurchaseForTest(Prefix + "Dlc1SmallCreditsPackage");
        Host.RunFrame();
        Assert.Equal(25, PlayerProfile.Instance.ingameCredits);
        BillingService.CompletePurchaseForTest(Prefix + "Dlc1LargeCreditsPackage");
        Host.RunFrame();
        Assert.Equal(25 + 60, PlayerProfile.Instance.ingameCredits);
        // credit packages are consumed: they can be bought again and are not restored
        Assert.Empty(BillingService.QueryPurchases());
    }

    [Fact]
    public void ThePackageAmountsFallBack_WhenTheStoreKnowsNoProduct_AndTheDebugImplementationTakesNoPayment()
    {
        Host.Reset();
        StoreScene();
        var errors = new List<string>();
        InAppStore.OnProductInfoUpdate_Failure += errors.Add;
        InAppStore.UpdateProductInfos();
        Assert.Single(errors);
        BillingService.CompletePurchaseForTest(Prefix + "Dlc1SmallCreditsPackage");
        Host.RunFrame();
        Assert.Equal(20, PlayerProfile.Instance.ingameCredits);

        Host.Reset();
        StoreScene(debugImplementation: true);
        Assert.Equal("Credits Package 60", InAppStore.GetProduct("Dlc1LargeCreditsPackage").info.title);
        var failures = new List<string>();
        InAppStore.OnProductPurchase_Failure += (product, error) => failures.Add(product.productID);
        InAppStore.Purchase("Dlc1SmallCreditsPackage");
        Assert.Equal(new[] { "Dlc1SmallCreditsPackage" }, failures);
        Assert.Equal(0, PlayerProfile.Instance.ingameCredits);
    }

    [Fact]
    public void ADlc1PurchaseFailsUnpaid_AndNothingIsUnlocked()
    {
        Host.Reset();
        StoreScene(false, false, "Dlc1", "Slope Mania");
        GameObject getItNow, check;
        Dlc1Button(out getItNow, out check);
        var failures = new List<string>();
        InAppStore.OnProductPurchase_Failure += (product, error) => failures.Add(product.productID + ": " + error);

        InAppStore.Purchase("Dlc1");
        Host.RunFrames(3);

        Assert.Equal(new[] { "Dlc1: Payment declined: no payment can be made here" }, failures);
        Assert.False(InAppStore.GetProduct("Dlc1").purchased);
        Assert.True(getItNow.activeSelf);
        Assert.False(check.activeSelf);
        Assert.Empty(AdNetwork.Requests.FindAll(r => r.StartsWith("InAppPurchase")));
    }

    [Fact]
    public void APurchaseTheTestCompletes_UnlocksDlc1_AndFreeBuildModeEverywhere_AndIsReported()
    {
        Host.Reset();
        StoreScene(false, false, "Dlc1", "Slope Mania");
        GameObject getItNow, check;
        var button = Dlc1Button(out getItNow, out check);

        BillingService.CompletePurchaseForTest(Prefix + "Dlc1");
        Host.RunFrame();

        Assert.True(InAppStore.GetProduct("Dlc1").purchased);
        Assert.False(getItNow.activeSelf);
        Assert.True(check.activeSelf);
        Assert.False(button.GetComponent<SpriteButton>().enabled);
        Assert.Equal(new[] { "InAppPurchase bc.Dlc1 1 Purchased" }, AdNetwork.Requests);

        CurrentLevel(0, 0);
        var materialButtons = MaterialButtons();
        Assert.Equal(new[] { true, false, false, false }, System.Array.ConvertAll(materialButtons, b => b.isEnabled));
        BillingService.CompletePurchaseForTest(Prefix + "UnlockFreeBuildMode");
        Host.RunFrame();
        Assert.True(InAppStoreManager.freeBuildModeUnlocked);
        Assert.Equal(new[] { true, true, true, true }, System.Array.ConvertAll(materialButtons, b => b.isEnabled));

        // the next start restores the purchases the store still owns
        InAppStore.DeInitialize();
        InAppStoreManager.freeBuildModeUnlocked = false;
        InAppStore.Initialize();
        Host.RunFrame();
        Assert.True(InAppStore.GetProduct("Dlc1").purchased);
        Assert.True(InAppStoreManager.freeBuildModeUnlocked);
    }

    [Fact]
    public void UnlockingFreeBuildModeOfTheLevel_TakesItsCost_OrIsRefusedWithoutEnoughCredits()
    {
        Host.Reset();
        var manager = StoreScene();
        CurrentLevel(1, 2);
        var unlockButton = SpriteButtonObject("UnlockButton");
        unlockButton.AddComponent<InAppStoreUnlockFreeBuildModeOfCurrentLevelButton>();
        unlockButton.SetActive(true);
        var credits = new GameObject("Credits");
        credits.AddComponent<MeshFilter>();
        var creditsText = credits.AddComponent<tk2dTextMesh>();
        credits.AddComponent<InAppStoreCreditsVisualization>();
        var menuButton = new GameObject("StoreMenuButton");
        menuButton.AddComponent<InAppStoreMenuButton>();
        PlayerProfile.Instance.ingameCredits = 4;
        Host.RunFrame();

        Assert.False(unlockButton.GetComponent<SpriteButton>().isEnabled);
        manager.UnlockFreeBuildModeOfCurrentLevel();
        Host.RunFrame();
        Assert.Equal(4, PlayerProfile.Instance.ingameCredits);
        Assert.Equal("BuildError", AudioController.Instance.playedAudioIds[0]);
        Assert.True(menuButton != null);

        PlayerProfile.Instance.ingameCredits = 7;
        Host.RunFrame();
        Assert.True(unlockButton.GetComponent<SpriteButton>().isEnabled);
        Assert.Equal("7", creditsText.text);
        manager.UnlockFreeBuildModeOfCurrentLevel();
        Host.RunFrames(2);

        Assert.Equal(2, PlayerProfile.Instance.ingameCredits);
        Assert.Equal("2", creditsText.text);
        Assert.False(unlockButton.GetComponent<SpriteButton>().isEnabled);
        int unlocked = 0;
        Assert.True(PlayerProfile.Instance.GetLevelProfile(1, 2).freeBuildModeUnlocked.Get(ref unlocked));
        Assert.Equal(1, unlocked);
        Assert.True(menuButton == null);
        Assert.False(InAppStoreManager.freeBuildModeUnlocked);
    }

    [Fact]
    public void TheRestoreButtonShows_OnlyWhenTheStoreDoesNotRestoreByItself()
    {
        Host.Reset();
        StoreScene(debugImplementation: true);
        var restore = new GameObject("RestoreButton");
        restore.AddComponent<EnableRestorePurchasesButton>();
        Host.RunFrame();
        Assert.True(restore.activeSelf);

        Host.Reset();
        StoreScene();
        restore = new GameObject("RestoreButton");
        restore.AddComponent<EnableRestorePurchasesButton>();
        Host.RunFrame();
        Assert.False(restore.activeSelf);

        Host.Reset();
        StoreScene(storeDisabled: true);
        Assert.Equal(InAppStore.InitializationState.uninitialized, InAppStore.state);
        restore = new GameObject("RestoreButton");
        restore.AddComponent<EnableRestorePurchasesButton>();
        Host.RunFrame();
        Assert.False(restore.activeSelf);
    }

    [Fact]
    public void WithGoogleAsProvider_TheLicenceIsRefused_AndTheAppSaysSoAndQuits()
    {
        Host.Reset();
        StoreScene();
        var app = BridgeConstructorApplication.Instance;
        new GameObject("LVL").AddComponent<GoogleLVLCheck>();
        new GameObject("Check").AddComponent<CheckGoogleLicense>();
        Host.RunFrame();

        Assert.False(app.isGenuineApp);
        Assert.Contains("No genuine license found!", Host.GuiText);
        Assert.False(Host.HasQuit);
        Host.RunUntilQuit(600);
        Assert.True(Host.HasQuit);
        Assert.True(Time.time > 5);

        Host.Reset();
        StoreScene();
        ((BridgeConstructorInAppStore)InAppStore.Instance).primaryPaymentProvider = BridgeConstructorInAppStore.AndroidInAppBillingPlugin.Amazon;
        new GameObject("LVL").AddComponent<GoogleLVLCheck>();
        new GameObject("Check").AddComponent<CheckGoogleLicense>();
        Host.RunFrames(400);
        Assert.True(BridgeConstructorApplication.Instance.isGenuineApp);
        Assert.False(Host.HasQuit);
    }
}
