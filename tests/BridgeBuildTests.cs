using System;
using System.IO;
using System.Linq;
using TordeRel;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// A level as its scene would hold it: the persistent managers, a camera, the construction plane, the bridge with its
// link and joint prefabs and two anchors, the level rules, the in-game screen and the input. Loaded through LevelLoader.
internal class BridgeLevel
{
    /// <summary>
    /// These fields are filled by Build when the level scene loads, not by Load itself.
    /// </summary>
    public BridgeController bridge;
    public LevelController level;
    public Ingame ingame;
    public Camera camera;
    public ConstructionPlane plane;

    // one folder per test run: other runs may use the temp folder at the same time
    public static readonly string DataPath = Path.Combine(Path.GetTempPath(), "BridgeTests" + Guid.NewGuid().ToString("N"));

    /// <summary>
    /// Region 2 level 4 unless given; set runs last in the level scene, after every level object
    /// has been made and activated.
    /// </summary>
    public static BridgeLevel Load(int region = 2, int level = 4, Action<BridgeLevel> set = null)
    {
        Host.Reset();
        // Cleared on each Load, so each test starts with no saved profile or savegames.
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
        if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
        Make<LevelLoader>("LevelLoader", l => l.levelInfoTable = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", "LevelInfo.txt"))), true);
        foreach (Type type in new[] { typeof(RegionLoader), typeof(PlayerProfile), typeof(ScreenController),
            typeof(Cheat).Assembly.GetType("TordeRel.Dlc1"), typeof(Cheat).Assembly.GetType("TordeRel.Dlc2Trains") })
        {
            Make(type, type.Name, null, true);
        }
        var scene = new BridgeLevel();
        // The loading screen builds nothing; only the level scene has content.
        Host.Scenes["LevelLoadingScreen"] = () => { };
        Host.Scenes[LevelLoader.GetLevelSceneName(region, level)] = () => scene.Build(set);
        Host.RunFrame();
        LevelLoader.Instance.LoadLevel(region, level);
        // Four frames carry the load through the loading screen into the level scene and let its
        // objects start.
        Host.RunFrames(4);
        return scene;
    }

    void Build(Action<BridgeLevel> set)
    {
        // The MainCamera tag lets Camera.main find it. An orthographic size of 10 shows y from -10
        // to 10, so buttons at y 9 are in view.
        camera = Make<Camera>("Camera", c => { c.orthographic = true; c.orthographicSize = 10f; c.gameObject.tag = "MainCamera"; });
        camera.transform.position = new Vector3(0f, 0f, -10f);
        plane = Make<ConstructionPlane>("ConstructionPlane", p =>
        {
            p.gameObject.AddComponent<MeshRenderer>();
            // 100 by 100 units covers the whole view, so every drag point hits the plane.
            p.gameObject.AddComponent<BoxCollider>().size = new Vector3(100f, 100f, 0.1f);
            p.grid4x4 = new Material((Shader)null);
            p.grid8x8 = new Material((Shader)null);
        });
        var materials = new BridgeLinkMaterialSet { VertexColor = new Material((Shader)null), MaterialColor = new Material((Shader)null) };
        bridge = Make<BridgeController>("Bridge", b =>
        {
            b.BridgeLinkPrefab_Wood = Prefab<BridgeLink>("WoodLink");
            b.BridgeLinkPrefab_Steel = Prefab<BridgeLink>("SteelLink");
            b.BridgeJointPrefab = Prefab<BridgeJoint>("Joint");
            // All four material slots share one set.
            b.Wood_Materials = b.Wood_Materials_Track = b.Steel_Materials = b.Steel_Materials_Track = materials;
            // The anchors are 8 units apart; tests build from the one at (-4, 0).
            b.anchorPoints = new[] { new Vector2(-4f, 0f), new Vector2(4f, 0f) };
        });
        // A budget of 2000 leaves room for every build the tests make unless they lower it.
        level = Make<LevelController>("Level", l => l.budget = 2000);
        ingame = Make<Ingame>("Ingame", i => i.gameObject.AddComponent<Ingame.ScreenButtonHandler>());
        var input = Make<GameInputController>("Input");
        input.gameObject.AddComponent<JointSelector>();
        if (set != null) set(this);
    }

    public static T Make<T>(string name, Action<T> set = null, bool keep = false, Transform parent = null) where T : Component
    {
        return (T)Make(typeof(T), name, c => { if (set != null) set((T)c); }, keep, parent);
    }

    /// <summary>
    /// The object stays inactive until set has run, so Awake and OnEnable already see the set
    /// values. Persistent is added before the component when keep is set.
    /// </summary>
    public static Component Make(Type type, string name, Action<Component> set, bool keep, Transform parent = null)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        go.transform.parent = parent;
        if (keep) go.AddComponent<Persistent>();
        var c = go.AddComponent(type);
        if (set != null) set(c);
        go.SetActive(true);
        return c;
    }

    // an inactive object with a renderer, a rigidbody and the component, as a prefab
    public static GameObject Prefab<T>(string name) where T : Component
    {
        // Inactive, so the prefab never awakes itself.
        var go = new GameObject(name);
        go.SetActive(false);
        go.AddComponent<MeshFilter>();
        go.AddComponent<MeshRenderer>().material = new Material((Shader)null);
        go.AddComponent<Rigidbody>();
        go.AddComponent<T>();
        return go;
    }

    // a toggle or push button of the in-game screen (on the given parent) at a world position above the bridge
    public SpriteButton Button(string name, float x, bool isToggle = false, Transform parent = null)
    {
        // At z -1 the button lies between the camera at -10 and the plane at 0.
        return Make<SpriteButton>(name, b =>
        {
            b.gameObject.AddComponent<MeshFilter>();
            b.gameObject.AddComponent<MeshRenderer>();
            b.gameObject.AddComponent<tk2dSprite>();
            b.gameObject.AddComponent<BoxCollider>();
            b.gameObject.AddComponent<PointableWidget>();
            b.inputAxisName = "";
            b.isToggleButton = isToggle;
            b.transform.position = new Vector3(x, 9f, -1f);
        }, false, parent != null ? parent : ingame.transform);
    }

    public Vector3 Screen(Vector3 world)
    {
        return camera.WorldToScreenPoint(world);
    }

    public void Press(string button)
    {
        Host.SetMousePosition(Screen(GameObject.Find(button).transform.position));
        Host.SetMouseButton(0, true);
        Host.RunFrames(2);
        Host.SetMouseButton(0, false);
        Host.RunFrame();
    }

    // the player's drag on the construction plane from one plane position to another
    public void Drag(Vector2 from, Vector2 to)
    {
        // Press at from for one frame, move to to for one frame, then release; equal points make a
        // tap.
        Host.SetMousePosition(Screen(BridgeController.CoordWorld(from)));
        Host.SetMouseButton(0, true);
        Host.RunFrame();
        Host.SetMousePosition(Screen(BridgeController.CoordWorld(to)));
        Host.RunFrame();
        Host.SetMouseButton(0, false);
        Host.RunFrame();
    }

    public BridgeLinkSaveData[] Links()
    {
        return bridge.GetCurrentBridgeLinks().ToArray();
    }

    public static bool Same(BridgeLinkSaveData link, float x0, float y0, float x1, float y1)
    {
        // Endpoints are compared in the given order, so a reversed link does not count as the
        // same.
        return BridgeController.AreJointPositionsTheSame(link.posFrom, new Vector2(x0, y0)) &&
               BridgeController.AreJointPositionsTheSame(link.posTo, new Vector2(x1, y1));
    }
}

public class BridgeBuildTests
{
    static readonly Vector2 anchor = new Vector2(-4f, 0f);

    [Fact]
    public void DraggingOnTheBuildAreaAddsALinkBetweenTheGridPointsUnderThePointer()
    {
        Host.Reset();
        var l = BridgeLevel.Load();
        l.bridge.SetCurrentBuildType(BridgeLinkType.Wood);

        // Each end snaps to the nearest grid point: (-4.2, 0.3) to (-4, 0) and (-2.1, -0.2) to
        // (-2, 0).
        l.Drag(new Vector2(-4.2f, 0.3f), new Vector2(-2.1f, -0.2f));

        var link = Assert.Single(l.Links());
        Assert.True(BridgeLevel.Same(link, -4f, 0f, -2f, 0f));
        Assert.Equal(BridgeLinkType.Wood, link.linkType);
        Assert.True(l.bridge.GetJointAt(anchor).Grounded);
        // The preview link is gone after release, and only the built link is left as a BridgeLink.
        Assert.Null(l.bridge.buildingUILink);
        Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(BridgeLink)));
    }

    [Fact]
    public void TappingALinkRemovesItAndUndoPutsItBack()
    {
        Host.Reset();
        var l = BridgeLevel.Load();
        l.bridge.AddLink(BridgeLinkType.Steel, new Vector2(-2f, 0f), new Vector2(-3f, 1f), BuildTrackMode.NonTrack, false, true, true);
        l.bridge.AddLink(BridgeLinkType.Steel, anchor, new Vector2(-3f, 1f), BuildTrackMode.NonTrack, false, true, true);

        // The point is on the line from the anchor to (-3, 1), since -3.45 + 4 = 0.55.
        l.Drag(new Vector2(-3.45f, 0.55f), new Vector2(-3.45f, 0.55f)); // on the diagonal, off the grid points
        Assert.True(BridgeLevel.Same(Assert.Single(l.Links()), -2f, 0f, -3f, 1f));

        l.Button("UndoButton", 0f);
        l.Press("UndoButton");
        // Undo adds the removed link back at the end of the list.
        Assert.True(BridgeLevel.Same(l.Links()[1], -4f, 0f, -3f, 1f));
        Assert.Equal(BridgeLinkType.Steel, l.Links()[1].linkType);
    }

    [Fact]
    public void LinksShareJointsOverlapsAreRefusedAndRemovalFreesOnlyUnheldJoints()
    {
        Host.Reset();
        var l = BridgeLevel.Load();
        var b = l.bridge;
        int linksAdded = 0;
        b.LinkAdded += () => linksAdded++;

        Assert.NotNull(b.AddLink(BridgeLinkType.Wood, anchor, new Vector2(-2f, 0f), BuildTrackMode.Track, false, true, true));
        Assert.NotNull(b.AddLink(BridgeLinkType.Wood, new Vector2(-2f, 0f), new Vector2(0f, 0f), BuildTrackMode.Track, false, true, true));
        Assert.NotNull(b.AddLink(BridgeLinkType.Steel, new Vector2(-2f, 0f), new Vector2(-1f, 1f), BuildTrackMode.NonTrack, false, true, false));
        Assert.Equal(5, b.GetJointCount()); // two anchors, three new joints: (-2,0) is shared
        // The steel link was added with the last argument false and raised no LinkAdded.
        Assert.Equal(2, linksAdded);

        // This one runs along the existing wood links.
        Assert.Null(b.AddLink(BridgeLinkType.Wood, new Vector2(-3f, 0f), new Vector2(-1f, 0f), BuildTrackMode.Track, false, true, true));
        // The same span as an existing link, in reverse direction.
        Assert.Null(b.AddLink(BridgeLinkType.Steel, new Vector2(0f, 0f), new Vector2(-2f, 0f), BuildTrackMode.Track, false, true, true));
        Assert.Null(b.AddLink(BridgeLinkType.Wood, new Vector2(0f, 0f), new Vector2(3f, 0f), BuildTrackMode.Track, false, true, true));
        Assert.Equal(3, b.GetTotalLinkCount());

        // wood 100 and steel 200 per unit, rounded down to 50: (2+1)*100 twice and (1.414+1)*200
        Assert.Equal(300 + 300 + 450, b.GetSpentMoney());

        // (0, 0) loses its only link and goes; (-2, 0) is still held by two links and stays.
        b.RemoveLink(new Vector2(0f, 0f), new Vector2(-2f, 0f), true);
        Assert.Equal(4, b.GetJointCount());
        Assert.NotNull(b.GetJointAt(new Vector2(-2f, 0f)));
        Assert.Null(b.GetJointAt(new Vector2(0f, 0f)));

        b.RemoveLink(anchor, new Vector2(-2f, 0f), true);
        b.RemoveLink(new Vector2(-2f, 0f), new Vector2(-1f, 1f), true);
        // Anchors are never removed, so two joints remain.
        Assert.Equal(2, b.GetJointCount());
        Assert.True(b.IsEmptyBridge());
    }

    [Fact]
    public void UndoRemovesAGroupOfAdditionsAtOnceAndRestoresRemovals()
    {
        Host.Reset();
        var l = BridgeLevel.Load();
        var b = l.bridge;
        b.SetCurrentBuildType(BridgeLinkType.Wood);

        Assert.Equal(2, b.BuildLinks(anchor, new Vector2(0f, 0f))); // longer than one link: two links, one group
        // A removal after the group is undone first.
        b.RemoveLink(anchor, new Vector2(-2f, 0f), true);
        Assert.Single(l.Links());

        Assert.True(b.Undo());
        Assert.Equal(2, l.Links().Length);
        // One Undo removes both links of the group together.
        Assert.True(b.Undo());
        Assert.Empty(l.Links());
        Assert.Equal(2, b.GetJointCount());
        // With nothing left to undo, Undo returns false.
        Assert.False(b.Undo());
    }

    [Fact]
    public void BuildingStopsAtTheBudgetExceptInFreeBuildModeWhereTheLinkCountLimits()
    {
        Host.Reset();
        var l = BridgeLevel.Load(set: s => s.level.budget = 700);
        var b = l.bridge;
        b.SetCurrentBuildType(BridgeLinkType.Wood);

        Assert.Equal(2, b.BuildLinks(anchor, new Vector2(2f, 0f))); // the third link (300) would pass 700
        Assert.Equal(600, b.GetSpentMoney());

        // Free-build mode ignores the budget, but the limit of 3 leaves room for only one of the
        // two links.
        LevelLoader.Instance.GetCurrentLevelProfile().freeBuildModeUnlocked.Set(1);
        b.MaximumAllowedLinks = 3;
        Assert.Equal(1, b.BuildLinks(new Vector2(0f, 0f), new Vector2(4f, 0f)));
        Assert.Equal(3, b.GetTotalLinkCount());
    }

    [Fact]
    public void MaterialButtonsFollowTheLevelAndFreeBuildMode()
    {
        Host.Reset();
        MaterialButtonsEnabler enabler = null;
        var l = BridgeLevel.Load(0, 0, s =>
        {
            enabler = BridgeLevel.Make<MaterialButtonsEnabler>("Materials", m =>
            {
                string[] names = { "WoodButton", "SteelButton", "ConcreteButton", "CableButton" };
                // The buttons sit at x -6, -3, 0 and 3.
                for (int i = 0; i < names.Length; i++) s.Button(names[i], 3f * i - 6f, true, m.transform);
            }, false, s.ingame.transform);
        });
        // One frame so the enabler's start sets the buttons up for level (0, 0), where only wood
        // is available.
        Host.RunFrame();
        SpriteButton Find(string name) { return GameObject.Find(name).GetComponent<SpriteButton>(); }

        Assert.True(Find("WoodButton").isEnabled && Find("WoodButton").IsToggledOn());
        Assert.False(Find("SteelButton").isEnabled || Find("ConcreteButton").isEnabled || Find("CableButton").isEnabled);
        Assert.Equal(BridgeLinkType.Wood, l.bridge.GetCurrentBuildType());

        LevelLoader.Instance.GetCurrentLevelProfile().freeBuildModeUnlocked.Set(1);
        // The enabler does not notice the unlock by itself; it has to be updated.
        enabler.UpdateMaterialButtonsEnableState();
        Assert.True(Find("SteelButton").isEnabled && Find("ConcreteButton").isEnabled && Find("CableButton").isEnabled);

        l.Press("SteelButton");
        Assert.Equal(BridgeLinkType.Steel, l.bridge.GetCurrentBuildType());
        // The buttons act as a group: turning steel on turns wood off.
        Assert.True(Find("SteelButton").IsToggledOn() && !Find("WoodButton").IsToggledOn());
    }

    [Fact]
    public void MoneyLabelIsBlackWithinTheBudgetRedOverItAndGreyOverItInFreeBuildMode()
    {
        Host.Reset();
        var l = BridgeLevel.Load(set: s => s.level.budget = 500);
        var label = BridgeLevel.Make<MoneyLabel>("MoneyLabel", m => m.gameObject.AddComponent<tk2dTextMesh>()).GetComponent<tk2dTextMesh>();
        var b = l.bridge;

        b.AddLink(BridgeLinkType.Wood, anchor, new Vector2(-2f, 0f), BuildTrackMode.Track, false, false, false);
        Host.RunFrame();
        // The text ends with spent/budget: one 300 wood link against 500.
        Assert.EndsWith(": 300/500", label.text);
        Assert.Equal(Color.black, label.color);

        b.AddLink(BridgeLinkType.Wood, new Vector2(-2f, 0f), new Vector2(0f, 0f), BuildTrackMode.Track, false, false, false);
        Host.RunFrame();
        Assert.EndsWith(": 600/500", label.text);
        Assert.Equal(Color.red, label.color);

        LevelLoader.Instance.GetCurrentLevelProfile().freeBuildModeUnlocked.Set(1);
        b.AddLink(BridgeLinkType.Wood, new Vector2(0f, 0f), new Vector2(2f, 0f), BuildTrackMode.Track, false, false, false);
        Host.RunFrame();
        // In free-build mode, spending over the budget (900 against 500) shows grey, not red.
        Assert.Equal(Color.gray, label.color);
    }

    [Fact]
    public void GridPressSwitchesBetweenTheGridsAndGridButtonFollows()
    {
        Host.Reset();
        var l = BridgeLevel.Load();
        var gridButton = l.Button("GridButton", 0f, true);
        gridButton.gameObject.AddComponent<GridButton>();
        l.bridge.SetCurrentBuildType(BridgeLinkType.Wood);

        l.Press("GridButton");
        Assert.Equal(ConstructionPlane.Grid.Grid8x8, l.plane.GetCurrentGrid());
        // The grid switch also swaps the plane's material.
        Assert.Same(l.plane.grid8x8, l.plane.GetComponent<Renderer>().sharedMaterial);
        Assert.True(gridButton.IsToggledOn());

        l.Drag(new Vector2(-4f, 0f), new Vector2(-3.4f, 0.6f)); // half units now
        // On the finer grid, (-3.4, 0.6) snaps to (-3.5, 0.5).
        Assert.True(BridgeLevel.Same(Assert.Single(l.Links()), -4f, 0f, -3.5f, 0.5f));

        l.Press("GridButton");
        Assert.Equal(ConstructionPlane.Grid.Grid4x4, l.plane.GetCurrentGrid());
        Assert.False(gridButton.IsToggledOn());
    }

    [Fact]
    public void BuildTutorialStepIsConfirmedByTheNextLinkTheTutorialAsksFor()
    {
        Host.Reset();
        TutorialButtonHandler tutorial = null;
        var l = BridgeLevel.Load(set: s =>
        {
            var finger = new GameObject("tutorial_build");
            finger.transform.parent = new GameObject("Entities").transform;
            var page0 = new GameObject("Page0");
            var page1 = new GameObject("Page1");
            tutorial = BridgeLevel.Make<TutorialButtonHandler>("Tutorial", t =>
            {
                // Only the first step names the build action; the second has only a page.
                t.steps = new[] { new TutorialButtonHandler.Step { page = page0, customActionId = "BuildTutorial" },
                                  new TutorialButtonHandler.Step { page = page1 } };
                t.gameObject.AddComponent<BuildTutorial>();
            });
            s.Button("NextButton", 0f, false, tutorial.transform);
        });
        l.bridge.SetCurrentBuildType(BridgeLinkType.Wood);

        l.Press("NextButton");
        Assert.True(BuildTutorial.Instance.isInProgress);
        // The tutorial's pointer is found by its name, tutorial_build.
        Assert.True(GameObject.Find("tutorial_build") != null);

        l.Drag(anchor, new Vector2(-2f, 0f));
        Assert.False(BuildTutorial.Instance.isInProgress);
        // Building the link the tutorial asks for ends it and advances to step 1.
        Assert.Equal(1, tutorial.currentStep);
    }

    [Fact]
    public void FreeBuildPanelLocksBuildingUntilItsUnlockPressFreesTheLevelForCreditsWithAMessage()
    {
        Host.Reset();
        MessageBox box = null;
        var l = BridgeLevel.Load(set: s =>
        {
            BridgeLevel.Make<BridgeConstructorApplication>("Application", null, true);
            BridgeLevel.Make<InAppStoreManager>("InAppStoreManager", null, true);
            var label = BridgeLevel.Make<tk2dTextMesh>("Label");
            box = BridgeLevel.Make<MessageBox>("MessageBox", m => { m.label = label; m.backgroundSprite = label.transform; }, false, s.ingame.transform);
            s.ingame.messageBox = box;
            var panel = BridgeLevel.Make<FreeBuildModeButtonHandler>("FreeBuildModePanel", p => p.gameObject.tag = "FreeBuildModePanel");
            s.Button("UnlockButton", 0f, false, panel.transform);
        });
        PlayerProfile.AddIngameCredits(5); // what free-build mode of a level costs
        l.bridge.SetCurrentBuildType(BridgeLinkType.Wood);

        l.Drag(anchor, new Vector2(-2f, 0f));
        // While the panel is shown, dragging builds nothing.
        Assert.Empty(l.Links());

        l.Press("UnlockButton");
        Assert.True(l.level.isFreeBuildModeEnabledInCurrentLevel);
        Assert.Equal(0, PlayerProfile.Instance.ingameCredits);
        Assert.Equal(l.ingame.messageFreeBuildModeUnlocked, box.text.Trim());
        // Unlocking spends the 5 credits, shows the message and removes the panel.
        Assert.Null(GameObject.Find("FreeBuildModePanel"));

        l.Drag(anchor, new Vector2(-2f, 0f));
        Assert.Single(l.Links());
    }
}
