using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using TordeRel;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using World = PersistentProfile.World;

/// <summary>
/// xUnit builds one instance per test, so the constructor and Dispose bracket every test with its
/// own data path and its own _built list.
/// </summary>
public class ApplicationTests : IDisposable
{
    /// <summary>
    /// Read before the constructor body overwrites the variable, so Dispose puts back what the
    /// process had, including no value at all.
    /// </summary>
    private readonly string _oldDataPath = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
    /// <summary>
    /// A fresh folder name for each test instance, so profile files from one test do not show up as
    /// saved state in another.
    /// </summary>
    private readonly string _dataPath = Path.Combine(Path.GetTempPath(), "AppTests" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Scene names in the order their builders ran; tests compare whole sequences, so an extra or
    /// reordered load fails them.
    /// </summary>
    private readonly List<string> _built = new List<string>();

    public ApplicationTests()
    {
        // Set before any test boots PlayerProfile or SavegameController, so their files land under
        // the temp folder.
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", _dataPath);
    }

    public void Dispose()
    {
        // the folder stays: SavegameController keeps the first data path it was asked for
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", _oldDataPath);
    }

    // an object whose component gets its inspector values before it awakes
    private static T Make<T>(string name, Action<T> set = null, Transform parent = null) where T : Component
    {
        // Objects made here get no Persistent component, unlike the managers made by Boot.
        return BridgeLevel.Make(name, set, false, parent);
    }

    private static Component Make(Type type, string name, Action<Component> set = null, Transform parent = null, bool keep = false)
    {
        return BridgeLevel.Make(type, name, set, keep, parent);
    }

    private static string Data(string file)
    {
        // Data files are read from a data folder beside the test binaries; a missing file throws
        // instead of giving an empty table.
        return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", file));
    }

    /// <summary>
    /// The managers every screen test relies on, all made with keep set, plus builders for the
    /// scenes these tests load; returns the application object.
    /// </summary>
    private BridgeConstructorApplication Boot(bool isDemo = false)
    {
        // isDemoVersion is set in the callback, which runs while the object is still inactive, so
        // the application sees it from its first Awake.
        var app = (BridgeConstructorApplication)Make(typeof(BridgeConstructorApplication), "Application",
            a => ((BridgeConstructorApplication)a).isDemoVersion = isDemo, null, true);
        Make(typeof(LevelLoader), "LevelLoader", l => ((LevelLoader)l).levelInfoTable = new TextAsset(Data("LevelInfo.txt")), null, true);
        // TordeRel.Dlc1 is looked up by name in the assembly that holds Cheat.
        foreach (Type type in new[] { typeof(Cheat), typeof(PlayerProfile), typeof(RegionLoader), typeof(ScreenController), typeof(SavegameController),
            typeof(Winterworld), typeof(Easterworld), typeof(Halloweenworld), typeof(Cheat).Assembly.GetType("TordeRel.Dlc1") })
        {
            Make(type, type.Name, null, null, true);
        }
        foreach (string scene in new[] { "MenuLoadingScreen", "LevelLoadingScreen", "StartMenu", "Region1Level2", "Region11Level5" })
        {
            string name = scene;
            // A builder only records its name; tests that need real content in a scene replace the
            // entry after Boot.
            Host.Scenes[name] = () => _built.Add(name);
        }
        // One frame lets the new managers start before the test uses them.
        Host.RunFrame();
        return app;
    }

    // a screen with its handler, a camera where the buttons find it and the given buttons along the x axis
    private static T Screen<T>(params string[] buttons) where T : ButtonHandler
    {
        // The handler is made first so the camera and buttons can be its children.
        var handler = Make<T>(typeof(T).Name);
        // The camera is named Camera because Press finds it with GameObject.Find by that name.
        var camera = Make<Camera>("Camera", c => c.orthographic = true, handler.transform);
        // At z -10 the camera looks along +z at buttons lying at z 0.
        camera.transform.position = new Vector3(0f, 0f, -10f);
        // Button i sits at x 2i, so the buttons do not overlap.
        for (int i = 0; i < buttons.Length; i++) AddButton(buttons[i], handler.transform, i);
        // One frame so the handler and buttons start before the first Press.
        Host.RunFrame();
        return handler;
    }

    private static SpriteButton AddButton(string name, Transform parent, int x, Action<SpriteButton> set = null)
    {
        return Make<SpriteButton>(name, b =>
        {
            b.gameObject.AddComponent<MeshFilter>();
            b.gameObject.AddComponent<MeshRenderer>();
            b.gameObject.AddComponent<tk2dSprite>();
            b.gameObject.AddComponent<BoxCollider>();
            b.gameObject.AddComponent<PointableWidget>();
            b.inputAxisName = "";
            // Spaced 2 units apart: index 0 at x 0, index 1 at x 2.
            b.transform.localPosition = new Vector3(2f * x, 0f, 0f);
            // Runs last, so it can override any of the defaults above.
            if (set != null) set(b);
        }, parent);
    }

    private static void Press(string button)
    {
        // GameObject.Find returns only an active object with that name, the first one it meets.
        Press(GameObject.Find(button).transform);
    }

    /// <summary>
    /// A click: the pointer over the button's screen point, held down for two frames, then released
    /// for one more frame.
    /// </summary>
    private static void Press(Transform button)
    {
        var camera = GameObject.Find("Camera").GetComponent<Camera>();
        Host.SetMousePosition(camera.WorldToScreenPoint(button.position));
        Host.SetMouseButton(0, true);
        Host.RunFrames(2);
        Host.SetMouseButton(0, false);
        Host.RunFrame();
    }

    /// <summary>
    /// Returns a TimeFrame starting offsetDays from today and lasting days. Around(-2, 5) covers
    /// today; Around(100, 10) has not begun yet.
    /// </summary>
    private static TimeFrame Around(int offsetDays, int days)
    {
        DateTime start = DateTime.Now.AddDays(offsetDays);
        // A 29 February start becomes 28 February, a day that exists in every year.
        if (start.Month == 2 && start.Day == 29) start = start.AddDays(-1);
        return new TimeFrame { startMonth = start.Month, startDay = start.Day, days = days };
    }

    [Fact]
    public void ExitConfirmationYesQuitsAndNoGoesBackToTheStartMenu()
    {
        Host.Reset();
        Boot();
        Screen<ExitConfirmationButtonHandler>("NoButton", "YesButton");
        Press("NoButton");
        // Three frames carry the load through MenuLoadingScreen into StartMenu.
        Host.RunFrames(3);
        Assert.Equal(new[] { "MenuLoadingScreen", "StartMenu" }, _built);
        Assert.False(Host.HasQuit);

        // A second screen is made for the Yes path.
        Screen<ExitConfirmationButtonHandler>("NoButton", "YesButton");
        Press("YesButton");
        Assert.True(Host.HasQuit);
    }

    [Fact]
    public void CreditsBackButtonShowsTheStartMenuThroughTheLoadingScreen()
    {
        Host.Reset();
        Boot();
        Screen<CreditsButtonHandler>("BackButton");
        Press("BackButton");
        Host.RunFrames(3);
        Assert.Equal(new[] { "MenuLoadingScreen", "StartMenu" }, _built);
        Assert.Equal("StartMenu", ScreenController.Instance.GetCurrentScene());
    }

    [Fact]
    public void LoadLevelGoesThroughTheLoadingSceneAndReadsTheLevelInfo()
    {
        Host.Reset();
        Boot();
        // The localizer supplies the text behind GetLocalizedLevelInfoLength below.
        Make(typeof(ConfigurableLocalizer), "Localizer", l => ((ConfigurableLocalizer)l).localisations = new[]
        {
            new ConfigurableLocalizer.LanguageNameAndTextFile { name = "English", textFile = new TextAsset(Data("Localization.txt")) }
        }, null, true);
        int secondSceneEvents = 0;
        ScreenController.Instance.SecondSceneLoadedEvent += (sender, args) => secondSceneEvents++;
        LevelLoader loader = LevelLoader.Instance;
        // Replaces Boot's builder so the level scene holds a LevelController for the test to
        // reach.
        Host.Scenes["Region1Level2"] = () => { _built.Add("Region1Level2"); new GameObject("Level").AddComponent<LevelController>(); };

        loader.LoadLevel(1, 2);
        Host.RunFrames(3);
        Assert.Equal(new[] { "LevelLoadingScreen", "Region1Level2" }, _built);
        Assert.Equal(1, secondSceneEvents);
        // a truck passes the goal: the profile records it for the level
        var accomplished = (Action<VehicleId>)typeof(LevelController).GetField("Accomplished", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(LevelController.Instance);
        // Accomplished is a private field read by reflection; renaming it breaks this test only at
        // run time.
        accomplished(VehicleId.Truck);
        Assert.Equal(VehicleId.Truck, PlayerProfile.Instance.GetMaximumVehicleId(1, 2));
        loader.Reset();
        Assert.Equal(2, loader.currentLevel);
        Assert.Equal(1, RegionLoader.Instance.currentRegion);
        // Lengths and material flags come from data/LevelInfo.txt.
        Assert.Equal("90 m", loader.GetLocalizedLevelInfoLength(1, 2));
        Assert.True(loader.IsWoodAvailable(1, 2) && loader.IsSteelAvailable(1, 2));
        Assert.False(loader.IsConcreteAvailable(1, 2) || loader.IsCableAvailable(1, 2));

        loader.LoadLevel(11, 5);
        Host.RunFrames(3);
        Assert.Equal("Region11Level5", SceneManager.GetActiveScene().name);
        loader.Reset();
        Assert.Equal(5, loader.currentLevel);
        Assert.Equal(11, RegionLoader.Instance.currentRegion);
        Assert.Equal("120 m", loader.GetLocalizedLevelInfoLength(11, 5));
        Assert.False(loader.IsCableAvailable(11, 5));
    }

    [Fact]
    public void StartMenuPlaysTheMenuMusic_ItsRegionButtonEntersTheRegionScreen()
    {
        Host.Reset();
        Boot();
        Make(typeof(AudioController), "AudioController");
        Host.Scenes["Region3"] = () => _built.Add("Region3");
        Screen<StartMenuButtonHandler>("Region3");
        Assert.True(AudioController.IsPlaying("Menu_Music"));
        Press("Region3");
        Host.RunFrames(3);
        Assert.Equal(new[] { "MenuLoadingScreen", "Region3" }, _built);
        Assert.Equal(3, RegionLoader.Instance.currentRegion);
    }

    [Fact]
    public void RegionAndLevelIndicesMapBothWays()
    {
        // 103 levels in all, global indices 0 to 102; (11, 5) is 91 and (13, 4) is 102.
        Assert.Equal(0, RegionLoader.GetGlobalLevelIndex(0, 0));
        Assert.Equal(91, RegionLoader.GetGlobalLevelIndex(11, 5));
        Assert.Equal(102, RegionLoader.GetGlobalLevelIndex(13, 4));
        Assert.Equal(40, RegionLoader.GetDefaultWorldLevelCount());
        // Every global index must map to a region and level and back to itself.
        for (int index = 0; index < 103; index++)
        {
            int region, level;
            RegionLoader.GetRegionAndLevel(index, out region, out level);
            Assert.Equal(index, RegionLoader.GetGlobalLevelIndex(region, level));
        }
        int r, l;
        Assert.Throws<ArgumentOutOfRangeException>(() => RegionLoader.GetRegionAndLevel(103, out r, out l));
        // Region 10 has no level 6.
        Assert.Throws<ArgumentOutOfRangeException>(() => RegionLoader.GetGlobalLevelIndex(10, 6));
        Assert.True(RegionLoader.IsDlc1WorldRegion(7) && RegionLoader.IsWinterworldRegion(8) && RegionLoader.IsDlc2TrainsRegion(12));
        Assert.False(RegionLoader.IsDefaultWorldRegion(5) || RegionLoader.IsHalloweenworldRegion(12));
    }

    [Fact]
    public void CreditsNeverGoBelowZero()
    {
        Host.Reset();
        Boot();
        Assert.True(PlayerProfile.AddIngameCredits(5));
        // A subtraction that would go below zero is refused whole: 5 - 6 returns false and leaves
        // 5.
        Assert.False(PlayerProfile.AddIngameCredits(-6));
        Assert.Equal(5, PlayerProfile.Instance.ingameCredits);
        Assert.True(PlayerProfile.AddIngameCredits(-5));
        Assert.Equal(0, PlayerProfile.Instance.ingameCredits);
    }

    [Fact]
    public void ProfileSurvivesARestartAndRestartConfirmationYesResetsIt()
    {
        Host.Reset();
        Boot();
        PlayerProfile.AddIngameCredits(12);
        PlayerProfile.Instance.SetVehiclePassed(1, 2, VehicleId.Truck, false);
        PlayerProfile.Instance.SetCurrentWorld(World.Dlc1);

        // Host.Reset followed by Boot acts as a restart; only what was written under _dataPath
        // carries over.
        Host.Reset();
        Boot();
        PlayerProfile profile = PlayerProfile.Instance;
        Assert.True(PlayerProfile.IsPersistentProfileLoaded());
        Assert.Equal(12, profile.ingameCredits);
        Assert.True(profile.IsAccomplished(1, 2, false) && profile.GetLevelProfile(1, 2).IsClearedWithTrucks());
        Assert.False(profile.IsAccomplished(1, 3, true));
        Assert.Equal(World.Dlc1, profile.GetCurrentWorld());

        Make<SavegameController>("SavegameController");
        Screen<RestartConfirmationButtonHandler>("YesButton");
        Press("YesButton");
        // Yes clears the credits and progress of the profile object already held, not only the
        // saved copy.
        Assert.Equal(0, profile.ingameCredits);
        Assert.False(profile.IsAccomplished(1, 2, true));

        Host.Reset();
        Boot();
        Assert.Equal(0, PlayerProfile.Instance.ingameCredits);
        // The reset also returns the current world to Main.
        Assert.Equal(World.Main, PlayerProfile.Instance.GetCurrentWorld());

        PlayerProfile.AddIngameCredits(3);
        // Profile.dat is replaced by five bytes; the next boot still reports a loaded profile,
        // with 0 credits rather than the 3 added.
        File.WriteAllBytes(Path.Combine(_dataPath, "Profile.dat"), new byte[] { 1, 0, 0, 0, 7 });
        Host.Reset();
        Boot();
        Assert.True(PlayerProfile.IsPersistentProfileLoaded());
        Assert.Equal(0, PlayerProfile.Instance.ingameCredits);
    }

    // a world map with a child per world under both movement hooks
    internal static WorldMapMover WorldMap()
    {
        // Each hook gets one child per World value, named after it and placed 10 units apart in
        // enum order.
        return Make<WorldMapMover>("WorldMap", mover =>
        {
            foreach (string hook in new[] { "WorldMovementHook", "WorldNameMovementHook" })
            {
                var hookObject = new GameObject(hook);
                hookObject.transform.parent = mover.transform;
                foreach (World world in Enum.GetValues(typeof(World)))
                {
                    var child = new GameObject(world.ToString());
                    child.transform.parent = hookObject.transform;
                    child.transform.localPosition = new Vector3(10f * (int)world, 0f, 0f);
                }
            }
        });
    }

    [Fact]
    public void WorldMapMoverMovesToTheChosenWorld()
    {
        Host.Reset();
        Boot();
        WorldMapMover mover = WorldMap();
        Assert.Equal(World.Main, mover.world);
        mover.SetWorld(World.Dlc2Trains);
        Host.RunSeconds(1f);
        Assert.Equal(World.Dlc2Trains, PlayerProfile.Instance.GetCurrentWorld());
        // After one second the movement hook is expected to have settled at x -20 for Dlc2Trains.
        Assert.Equal(-20f, mover.transform.Find("WorldMovementHook").localPosition.x, 3);
    }

    [Fact]
    public void SeasonalWorldsFollowTheirTimeFrameCheatAndDemo()
    {
        Host.Reset();
        Boot();
        Easterworld easter = Easterworld.Instance;
        Cheat cheat = Cheat.Instance;
        WorldMapMover mover = WorldMap();
        // The period starts 100 days from now, so Easter is not offered and SetWorld leaves the
        // mover on Main.
        easter.timeFrame = Around(100, 10);
        mover.SetWorld(World.Easter);
        Assert.Equal(World.Main, mover.world);
        var visibility = Make<IsEasterworldActiveVisibility>("Visibility", v => new GameObject("Child").transform.parent = v.transform);
        Assert.False(visibility.transform.Find("Child").gameObject.activeSelf);
        // A new banner is made for each check rather than reusing the earlier one.
        var disable = Make<DisableIfEasterworldIsDisabled>("Banner");
        Host.RunFrame();
        Assert.True(disable.gameObject.activeSelf);

        // Today falls inside this period: it began two days ago and lasts five days.
        easter.timeFrame = Around(-2, 5);
        Assert.True(easter.IsWorldAvailable());
        // Cheat Off overrides a period that covers today.
        cheat.easterworld = Cheat.State.Off;
        Assert.False(easter.IsWorldAvailable());
        disable = Make<DisableIfEasterworldIsDisabled>("Banner");
        Host.RunFrame();
        Assert.False(disable.gameObject.activeSelf);

        easter.timeFrame = Around(100, 10);
        // Cheat On overrides a period that has not begun.
        cheat.easterworld = Cheat.State.On;
        mover.SetWorld(World.Easter);
        Assert.Equal(World.Easter, mover.world);

        // A demo build offers no seasonal world, even with the Easter cheat on.
        BridgeConstructorApplication.Instance.isDemoVersion = true;
        Assert.False(easter.IsWorldAvailable());
        Assert.False(Winterworld.Instance.IsWorldAvailable());
    }

    [Fact]
    public void Dlc1WorldIsOfferedOnlyWhenAcquired()
    {
        Host.Reset();
        Boot();
        WorldMapMover mover = WorldMap();
        mover.SetWorld(World.Dlc1);
        Assert.Equal(World.Main, mover.world);
        Cheat.Instance.unlockDlc1 = true;
        mover.SetWorld(World.Dlc1);
        Assert.Equal(World.Dlc1, mover.world);
    }

    [Fact]
    public void RegionMapOffersALevelOnceTheLevelBeforeIsAccomplishedAndPlaysIt()
    {
        Host.Reset();
        Boot();
        // Dlc2Trains is looked up by name like Dlc1 and kept as a manager.
        Make(typeof(Cheat).Assembly.GetType("TordeRel.Dlc2Trains"), "Dlc2Trains", null, null, true);
        RegionLoader.Instance.currentRegion = 10;
        PlayerProfile.Instance.SetVehiclePassed(10, 1, VehicleId.Car, true);
        var handler = Screen<RegionMapButtonHandler>("Level2", "PlayButton");
        // Level 1 of region 10 being passed is not enough on its own.
        Press("Level2"); // the trains' third level is not bought
        Assert.Equal(0, handler.level);

        RegionLoader.Instance.currentRegion = 1;
        Press("Level2");
        // In region 1, Level2 stays closed until level 1 is accomplished.
        Assert.Equal(0, handler.level);

        PlayerProfile.Instance.SetVehiclePassed(1, 1, VehicleId.Car, true);
        Press("Level2");
        Assert.Equal(2, handler.level);
        Press("PlayButton");
        Host.RunFrames(3);
        Assert.Equal("Region1Level2", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void NodeLinksItsPredecessors()
    {
        Host.Reset();
        var level0 = new GameObject("Level0").transform;
        level0.position = new Vector3(-4f, 0f, 0f);
        var linkPrefab = Make<Link>("LinkPrefab", l =>
        {
            l.gameObject.AddComponent<MeshFilter>();
            l.gameObject.AddComponent<MeshRenderer>();
            l.gameObject.AddComponent<tk2dSprite>();
            l.referenceLength = 1f;
        });
        var node = Make<Node>("Level1", n => { n.linkPrefab = linkPrefab; n.predecessors = new[] { level0 }; });
        Link link = node.links[0];
        // The link is named after its predecessor with "Link" appended and becomes a child of the
        // node.
        Assert.Equal("Level0Link", link.name);
        Assert.Equal(node.transform, link.transform.parent);
        Assert.Equal(1f, link.GetComponent<tk2dSprite>().scale.x, 3);
    }

    [Fact]
    public void VersionSwitchesHideTheirObjects()
    {
        Host.Reset();
        Boot(isDemo: true);
        var demoOnly = Make<DemoFreeBanner>("DemoFreeBanner");
        var fullOnly = Make<DisableInDemo>("FullOnly");
        var stress = Make<StressButton>("StressButton");
        var trains = Make<DisableIfDlc2TrainsIsDisabled>("Trains");
        var vehicle = Make<VehicleProgressVisibility>("TruckBadge", v =>
        {
            new GameObject("Badge").transform.parent = v.transform;
            // vehicleId is private and set by reflection while the object is still inactive,
            // before it awakes.
            typeof(VehicleProgressVisibility).GetField("vehicleId", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(v, VehicleId.Truck);
        });
        Host.RunFrames(2);
        Assert.True(demoOnly != null && trains.gameObject.activeSelf);
        Assert.False(fullOnly.gameObject.activeSelf);
        // On a Unity object, == null is also true once the object is destroyed, so this checks
        // that StressButton was destroyed, not only hidden.
        Assert.True(stress == null);
        Assert.False(vehicle.transform.Find("Badge").gameObject.activeSelf);

        PlayerProfile.Instance.SetVehiclePassed(0, 0, VehicleId.Truck, false);
        // The badge appears as soon as a truck passes, without another frame.
        Assert.True(vehicle.transform.Find("Badge").gameObject.activeSelf);
    }

    [Fact]
    public void RegionScreenOpensTheLoadPanelOfTheChosenLevelAndGoesBack()
    {
        Host.Reset();
        Boot();
        Make(typeof(SavegameController), "SavegameController", null, null, true);
        Make<DefaultScreenshots>("DefaultScreenshots");
        RegionLoader.Instance.currentRegion = 2;
        string slot = SavegameController.Instance.GetSavegamePath(SavegameController.GetPersistentDataPath(), 2, 0, 1);
        Directory.CreateDirectory(Path.GetDirectoryName(slot));
        // An empty file is enough for its slot to count as saved: Savegame1Button is enabled below
        // and Savegame0Button is not.
        File.WriteAllBytes(slot, new byte[0]);
        var panel = Make<LoadBridgeButtonHandler>("LoadBridgePrefab", h =>
        {
            // The panel's buttons end up at x 100 to 112, away from LoadButton at x 0.
            h.transform.position = new Vector3(100f, 0f, 0f);
            h.screenshotPane = Make<MeshRenderer>("ScreenshotPane", null, h.transform).transform;
            h.slotButtonGroup = Make<ToggleButtonGroupHandler>("Slots", null, h.transform).transform;
            for (int i = 0; i < 5; i++) AddButton("Savegame" + i + "Button", h.slotButtonGroup, i, b => b.isToggleButton = true);
            AddButton("BackButton", h.transform, 6);
        });
        SpriteButton loadButton = null;
        var region = Make<RegionGUI>("Region2", gui =>
        {
            gui.loadBridgePrefab = panel.gameObject;
            gui.regionMapPrefab = new GameObject("RegionMapPrefab");
            new GameObject("CenterCenter").transform.parent = gui.transform;
            var map = Make<ScreenEdgeLayout>("Map", layout =>
            {
                foreach (string edge in new[] { "UpperLeft", "UpperCenter", "UpperRight", "CenterLeft", "CenterCenter", "CenterRight", "LowerLeft", "LowerCenter", "LowerRight" })
                    new GameObject(edge).transform.parent = layout.transform;
                // The camera is named Camera so Press(Transform) finds this one.
                layout.GUICamera = Make<Camera>("Camera", c => c.orthographic = true, layout.transform);
                layout.GUICamera.transform.localPosition = new Vector3(0f, 0f, -10f);
                layout.gameObject.AddComponent<RegionMapButtonHandler>();
                loadButton = AddButton("LoadButton", layout.transform, 0);
            }, gui.transform);
        });
        Host.RunFrame();
        // RegionGUI builds its own copy of the panel as LoadBridge under the region.
        Transform loadBridge = region.transform.Find("LoadBridge");
        // The panel's BackButton is disabled while the panel is closed.
        Assert.False(loadBridge.Find("BackButton").GetComponent<SpriteButton>().enabled);

        Press(loadButton.transform);
        // While the panel is open, the map's load button is disabled; Back enables it again.
        Assert.False(loadButton.enabled);
        Assert.True(loadBridge.Find("Slots/Savegame1Button").GetComponent<SpriteButton>().isEnabled);
        Assert.False(loadBridge.Find("Slots/Savegame0Button").GetComponent<SpriteButton>().isEnabled);

        Press(loadBridge.Find("BackButton"));
        Assert.True(loadButton.enabled);
    }

    [Fact]
    public void NewLabelGoesAwayForGoodOnceItsButtonIsPressed()
    {
        Host.Reset();
        Boot();
        Screen<CreditsButtonHandler>("URLButton");
        Transform button = GameObject.Find("URLButton").transform;
        var label = Make<NewLabel>("NewLabel", null, button);
        Press("URLButton");
        // The label is destroyed when its button is pressed.
        Assert.True(label == null);
        label = Make<NewLabel>("NewLabel", null, button);
        Host.RunFrame();
        // The press is remembered: a new label under the same button is destroyed within a frame.
        Assert.True(label == null);
    }
}
