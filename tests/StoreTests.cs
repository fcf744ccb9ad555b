using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TordeRel;
using TordeRel.InAppStore;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Store tests: each builds the boot objects with StoreScene after Host.Reset and drives purchases
/// through BillingService's test calls.
/// </summary>
public class StoreTests : System.IDisposable
{
    /// <summary>
    /// Prefix of every product ID in the billing catalogue; the store gets the same prefix, so the
    /// game's Dlc1 is bc.Dlc1 to the billing service.
    /// </summary>
    const string Prefix = "bc.";

    // the store's statics outlive the scenes, as in Unity: leave none behind for the other tests
    public void Dispose()
    {
        InAppStoreManager.freeBuildModeUnlocked = false;
        InAppStore.DeInitialize();
        BillingService.Reset();
        if (PlayerProfile.DoesInstanceExist())
            PlayerProfile.Instance.Reset(true);
    }

    // The boot objects the store needs, with the store's leftovers of earlier tests cleared. Call after Host.Reset.
    // The billing service's catalogue gets the given product titles.
    static InAppStoreManager StoreScene(bool debugImplementation = false, bool storeDisabled = false, params string[] titles)
    {
        BillingService.Reset();
        AdNetwork.Requests.Clear();
        // Titles come in pairs of product name and shown title; a trailing odd name is ignored.
        // "Dlc1", "Slope Mania" adds bc.Dlc1 titled Slope Mania.
        for (int i = 0; i + 1 < titles.Length; i += 2)
            BillingService.catalogue[Prefix + titles[i]] =
                new BillingService.ProductDetails { productId = Prefix + titles[i], title = titles[i + 1], price = "0,99 €" };
        InAppStore.DeInitialize();
        // Clears every static delegate of InAppStore, so handlers added by earlier tests, such as
        // failure lists, are not called again.
        foreach (FieldInfo field in typeof(InAppStore).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
            if (typeof(System.Delegate).IsAssignableFrom(field.FieldType))
                field.SetValue(null, null);
        InAppStoreManager.freeBuildModeUnlocked = false;

        var boot = new GameObject("Boot");
        boot.AddComponent<BridgeConstructorApplication>();
        boot.AddComponent<Cheat>();
        boot.AddComponent<AudioController>();
        // A reset profile starts each test with no credits.
        boot.AddComponent<PlayerProfile>().Reset(true);
        boot.AddComponent(typeof(Cheat).Assembly.GetType("TordeRel.Dlc1"));
        new GameObject("AdProvider").AddComponent<AdProviderImplementation_AdMob>();
        var store = boot.AddComponent<BridgeConstructorInAppStore>();
        store.useDebugImplementation = debugImplementation;
        store.disabled = storeDisabled;
        store.productIDPrefix = Prefix;
        var manager = boot.AddComponent<InAppStoreManager>();
        // One frame runs the components' Start, which initialises the store before the test uses
        // it.
        Host.RunFrame();
        return manager;
    }

    // the start menu's Dlc1 banner
    static GameObject Dlc1Button(out GameObject getItNow, out GameObject check)
    {
        var go = SpriteButtonObject("Dlc1Button");
        go.transform.parent = new GameObject("StartMenu").AddComponent<StartMenuButtonHandler>().transform;
        go.AddComponent<Animation>();
        var button = go.AddComponent<Dlc1Button>();
        // The GetItNow text starts visible and the check hidden, the banner's state before a
        // purchase.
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
        // The order fixes the sprite ids: 0 up, 1 down, 2 disabled.
        collection.spriteDefinitions = System.Array.ConvertAll(new[] { "button_up", "button_down", "button_disabled" }, n => new tk2dSpriteDefinition { name = n });
        go.AddComponent<tk2dSprite>().collection = collection;
        go.AddComponent<PointableWidget>();
        go.AddComponent<BoxCollider>();
        go.AddComponent<SpriteButton>().inputAxisName = "";
        return go;
    }

    /// <summary>
    /// Loaders are built inactive so region and level table are set before they start; the current
    /// level is set after activation, through LevelLoader.Instance.
    /// </summary>
    static void CurrentLevel(int region, int level)
    {
        var loaders = new GameObject("Loaders");
        loaders.SetActive(false);
        loaders.AddComponent<RegionLoader>().currentRegion = region;
        // The level table is read from data/LevelInfo.txt beside the test binaries.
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
        // The group stays inactive until the toggle handler and enabler are added, so both start
        // with all four buttons in place.
        group.SetActive(false);
        var buttons = new List<Button>();
        // Button order is wood, steel, concrete, cable, the order of the enabled flags asserted
        // later.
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
    public void StartInitialisesTheStore_CreditPackagesTakeTheNumberInTheirTitle_OrTheFallbackWithoutDetails()
    {
        Host.Reset();
        // The catalogue holds details for two products only, yet the store knows five; the large
        // credit package has no details.
        StoreScene(false, false, "Dlc1", "Slope Mania", "Dlc1SmallCreditsPackage", "25 Münzen");

        Assert.True(InAppStoreManager.inAppPurchasesEnabled);
        Assert.Equal(5, InAppStore.GetProducts().Length);
        Assert.Null(InAppStore.GetProduct("Dlc1LargeCreditsPackage").info);
        var label = new GameObject("BuyInfo");
        label.AddComponent<MeshFilter>();
        var text = label.AddComponent<tk2dTextMesh>();
        // {0} takes the product title and {1} its price from the catalogue.
        text.text = "Buy {0} for {1}?";
        label.AddComponent<BridgeConstructor.ConfirmationInfoLabel>().product = InAppStoreManager.Product.Dlc1;
        Host.RunFrame();
        Assert.Equal("Buy Slope Mania for 0,99 €?", text.text.Trim());

        BillingService.CompletePurchaseForTest(Prefix + "Dlc1SmallCreditsPackage");
        Host.RunFrame();
        // The small package credits the 25 taken from its title.
        Assert.Equal(25, PlayerProfile.Instance.ingameCredits);
        Assert.Equal("25", Flurry.LoggedEvents.FindLast(e => e.Key == "SmallCreditPackageReceived").Value["credits"]);
        BillingService.CompletePurchaseForTest(Prefix + "Dlc1LargeCreditsPackage");
        Host.RunFrame();
        // The large package, without details, credits the fallback of 60.
        Assert.Equal(25 + 60, PlayerProfile.Instance.ingameCredits);
        // credit packages are consumed: they can be bought again and are not restored
        Assert.Empty(BillingService.QueryPurchases());
    }

    [Fact]
    public void ADlc1PurchaseFailsUnpaid_AlsoInTheDebugImplementation_AndNothingIsUnlocked()
    {
        foreach (bool debugImplementation in new[] { false, true })
        {
            Host.Reset();
            StoreScene(debugImplementation, false, "Dlc1", "Slope Mania");
            GameObject getItNow, check;
            var failures = new List<string>();
            // Only failures are recorded; the banner press must fail for Dlc1 in both
            // implementations.
            InAppStore.OnProductPurchase_Failure += (product, error) => failures.Add(product.productID);

            var banner = Dlc1Button(out getItNow, out check);
            banner.GetComponentInParent<StartMenuButtonHandler>().OnButtonPressed(banner.GetComponent<Button>());
            // Three frames let the purchase started by the banner press fail.
            Host.RunFrames(3);

            Assert.Equal(new[] { "Dlc1" }, failures);
            Assert.False(InAppStore.GetProduct("Dlc1").purchased);
            Assert.True(getItNow.activeSelf && !check.activeSelf);
            // A failed purchase sends no purchase report.
            Assert.Empty(AdNetwork.Requests);
        }
    }

    [Fact]
    public void ABannerPurchaseTheTestCompletes_UnlocksDlc1AndMovesTheWorldMapThere_AndFreeBuildModeEverywhere_AndIsReported()
    {
        Host.Reset();
        StoreScene(false, false, "Dlc1", "Slope Mania");
        GameObject getItNow, check;
        var button = Dlc1Button(out getItNow, out check);
        WorldMapMover worldMap = ApplicationTests.WorldMap();
        button.GetComponentInParent<StartMenuButtonHandler>().OnButtonPressed(button.GetComponent<Button>());

        // Completes the purchase that the banner press started.
        BillingService.CompletePurchaseForTest(Prefix + "Dlc1");
        Host.RunFrame();
        Assert.Equal(PersistentProfile.World.Dlc1, worldMap.world);

        Assert.True(InAppStore.GetProduct("Dlc1").purchased);
        Assert.False(getItNow.activeSelf);
        Assert.True(check.activeSelf);
        Assert.False(button.GetComponent<SpriteButton>().enabled);
        // The report carries the prefixed product ID.
        Assert.Equal(new[] { "InAppPurchase bc.Dlc1 1 Purchased" }, AdNetwork.Requests);

        // Region 0, level 0 enables only wood until free build mode is bought.
        CurrentLevel(0, 0);
        var materialButtons = MaterialButtons();
        Assert.Equal(new[] { true, false, false, false }, System.Array.ConvertAll(materialButtons, b => b.isEnabled));
        BillingService.CompletePurchaseForTest(Prefix + "UnlockFreeBuildMode");
        Host.RunFrame();
        Assert.True(InAppStoreManager.freeBuildModeUnlocked);
        Assert.Equal(new[] { true, true, true, true }, System.Array.ConvertAll(materialButtons, b => b.isEnabled));

        // the next start restores the purchases the store still owns
        InAppStore.DeInitialize();
        // Cleared so only the restore can set it again.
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
        // 4 credits are too few: the unlock is refused with the BuildError sound and the credits
        // stay at 4.
        PlayerProfile.Instance.ingameCredits = 4;
        Host.RunFrame();

        Assert.False(unlockButton.GetComponent<SpriteButton>().isEnabled);
        manager.UnlockFreeBuildModeOfCurrentLevel();
        Host.RunFrame();
        Assert.Equal("4 BuildError", creditsText.text + " " + AudioController.Instance.playedAudioIds[0]);

        // 7 credits are enough; 2 remain after unlocking, so this level's unlock costs 5.
        PlayerProfile.Instance.ingameCredits = 7;
        Host.RunFrame();
        // Unity's == treats a destroyed object as null; the menu button still exists here and is
        // gone once the unlock succeeds.
        Assert.True(unlockButton.GetComponent<SpriteButton>().isEnabled && menuButton != null);
        manager.UnlockFreeBuildModeOfCurrentLevel();
        Host.RunFrames(2);

        Assert.Equal("2", creditsText.text);
        Assert.False(unlockButton.GetComponent<SpriteButton>().isEnabled);
        Assert.Equal(1, (int)PlayerProfile.Instance.GetLevelProfile(1, 2).freeBuildModeUnlocked);
        Assert.True(menuButton == null);
        // The unlock marks only this level's profile; the global free build mode stays off.
        Assert.False(InAppStoreManager.freeBuildModeUnlocked);
    }

    [Fact]
    public void TheRestoreButtonShows_OnlyWhenTheStoreDoesNotRestoreByItself()
    {
        Host.Reset();
        // The debug implementation shows the restore button; the real store hides it, enabled or
        // disabled.
        StoreScene(debugImplementation: true);
        var restore = new GameObject("RestoreButton");
        restore.AddComponent<EnableRestorePurchasesButton>();
        Host.RunFrame();
        Assert.True(restore.activeSelf);

        foreach (bool disabled in new[] { false, true })
        {
            Host.Reset();
            StoreScene(storeDisabled: disabled);
            restore = new GameObject("RestoreButton");
            restore.AddComponent<EnableRestorePurchasesButton>();
            Host.RunFrame();
            Assert.False(restore.activeSelf);
        }
    }

    [Fact]
    public void TheStoreDebugMenu_ShowsOnlyWithTheCheatGui_ListsTheProductsUnpaid_AndItsBuyButtonsBuyNothing()
    {
        Host.Reset();
        StoreScene(false, false, "Dlc1", "Slope Mania");
        var failures = new List<string>();
        InAppStore.OnProductPurchase_Failure += (product, error) => failures.Add(error);
        new GameObject("DebugMenu").AddComponent<InAppStoreDebugMenu>();
        // Without the cheat GUI visible the menu draws no buttons, so the click finds none.
        Assert.False(Host.ClickGuiButton("Buy LevelPack"));

        Cheat.Instance.isGuiVisible = true;
        Assert.True(Host.ClickGuiButton("Buy LevelPack"));
        Assert.True(Host.ClickGuiButton("Buy TestProduct"));
        Host.RunFrames(2);

        // the menu's products are none of the game's: both purchases fail before reaching the billing service
        Assert.Equal(new[] { "Unknown product LevelPack", "Unknown product TestProduct" }, failures);
        // All five store products are listed, each not purchased.
        Assert.Equal(5, Host.GuiText.Count(t => t.EndsWith(": NOT PURCHASED")));
        Assert.Contains("Dlc1: NOT PURCHASED", Host.GuiText);
        Assert.Empty(BillingService.QueryPurchases());
        Assert.Empty(AdNetwork.Requests);
    }

    [Fact]
    public void WithGoogleAsProvider_TheLicenceIsRefused_AndTheAppSaysSoAndQuits()
    {
        Host.Reset();
        StoreScene();
        // With the default Google provider the licence is refused: the message shows, and the app
        // quits only later, after more than 5 seconds.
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

        // A fresh scene with Amazon as primary provider keeps the app genuine and running for 400
        // frames.
        Host.Reset();
        StoreScene();
        ((BridgeConstructorInAppStore)InAppStore.Instance).primaryPaymentProvider = BridgeConstructorInAppStore.AndroidInAppBillingPlugin.Amazon;
        new GameObject("LVL").AddComponent<GoogleLVLCheck>();
        new GameObject("Check").AddComponent<CheckGoogleLicense>();
        Host.RunFrames(400);
        Assert.True(BridgeConstructorApplication.Instance.isGenuineApp && !Host.HasQuit);
    }
}
