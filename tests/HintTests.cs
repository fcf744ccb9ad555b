using System;
using System.Linq;
using TordeRel;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// The tests rebuild the scene through BridgeLevel and check the hint buttons and ghost objects by
/// their names, so those names must match what the game creates.
/// </summary>
public class HintTests
{
    // two truck hints: a wood and a steel link on the grid, and a wood link to a joint between the grid points
    static readonly byte[] hint0 = Hint(Link(BridgeLinkType.Wood, -4f, 0f, -2f, 0f), Link(BridgeLinkType.Steel, -2f, 0f, -1f, 1f));
    /// <summary>
    /// The half-unit end point lies between the whole-unit grid points, so showing this hint has to
    /// switch the plane to the 8x8 grid. Hint 0, with only whole-unit points, uses the 4x4 grid.
    /// </summary>
    static readonly byte[] hint1 = Hint(Link(BridgeLinkType.Wood, -4f, 0f, -3.5f, 0.5f));

    static BridgeLinkSaveData Link(BridgeLinkType type, float x0, float y0, float x1, float y1)
    {
        return new BridgeLinkSaveData { linkType = type, posFrom = new Vector2(x0, y0), posTo = new Vector2(x1, y1), isTrack = BuildTrackMode.NonTrack };
    }

    static byte[] Hint(params BridgeLinkSaveData[] links)
    {
        var bridge = new BridgeSaveData();
        bridge.Links.AddRange(links);
        return BridgeSerializer.SerializeBridge(bridge, false);
    }

    // The level of BridgeLevel with its hint bridges, the hint viewer on the bridge, the kept selection and a hint panel
    // with two truck hint buttons and a juggernaut hint button
    static BridgeLevel Load(int region = 2, Action<Cheat> cheat = null, int unlockedTruckHints = 0)
    {
        // Level 4 together with the region makes the "R2L4" level key that the analytics event
        // carries.
        return BridgeLevel.Load(region, 4, l =>
        {
            // On a reload within the same test the cheats, profile and store already exist, so
            // they are not made again. The unlocked count is therefore set only once and survives
            // LoadLevel.
            if (!Cheat.DoesInstanceExist())
            {
                BridgeLevel.Make<Cheat>("Cheat", cheat, true);
                BridgeLevel.Make<BridgeConstructorApplication>("Application", null, true);
                BridgeLevel.Make<InAppStoreManager>("InAppStoreManager", null, true);
                // This is set before the hint buttons awake, so they start in the unlocked or
                // locked state it gives.
                PlayerProfile.Instance.GetLevelProfile(region, 4).unlockedTruckHintCount.Set(unlockedTruckHints);
            }
            BridgeLevel.Make<HintBridges>("HintBridges", h =>
            {
                h.truckHints = new SerializedHintBridges { hintBridge0 = hint0, hintBridge1 = hint1 };
                // Only one juggernaut hint is given, so only index 0 of the juggernaut button is
                // backed by a bridge.
                h.juggernautHints = new SerializedHintBridges { hintBridge0 = hint1 };
            });
            var viewer = l.bridge.gameObject.AddComponent<HintBridgeViewer>();
            viewer.woodLinkPrefab = BridgeLevel.Prefab<GhostlineUV>("GhostWood");
            viewer.steelLinkPrefab = BridgeLevel.Prefab<GhostlineUV>("GhostSteel");
            viewer.builtWoodLinkPrefab = BridgeLevel.Prefab<GhostlineUV>("BuiltWood");
            viewer.jointPrefab = new GameObject("HintJoint");
            BridgeLevel.Make<PersistentHintSelection>("HintSelection");
            var panel = BridgeLevel.Make<HintButtonHandler>("HintPanel", null, false, l.ingame.transform);
            HintButton(l, BridgeLevel.Make<TruckHintButton>("TruckHint0", null, false, panel.transform), -10f);
            // The first truck button keeps the default index 0.
            HintButton(l, BridgeLevel.Make<TruckHintButton>("TruckHint1", b => b.hintIndex = 1, false, panel.transform), -6f);
            HintButton(l, BridgeLevel.Make<JuggernautHintButton>("JuggernautHint0", null, false, panel.transform), -2f);
        });
    }

    /// <summary>
    /// Each button sits 4 units from the next, and its select button 2 units to the right of its
    /// purchase button, so no two buttons overlap where they are pressed.
    /// </summary>
    static void HintButton(BridgeLevel l, HintButton hint, float x)
    {
        hint.purchaseButton = l.Button("Purchase", x, false, hint.transform).gameObject;
        hint.selectionButton = l.Button("Selection", x + 2f, false, hint.transform).gameObject;
    }

    static string[] Ghosts(BridgeLevel l)
    {
        // "(Clone)" is cut and the names are sorted, so the assertions do not depend on the order
        // the viewer creates the ghosts.
        return l.bridge.GetComponentsInChildren<GhostlineUV>(true).Select(g => g.name.Replace("(Clone)", "")).OrderBy(n => n).ToArray();
    }

    static int Joints(BridgeLevel l)
    {
        // Instantiated joints carry "(Clone)" after the prefab name, so they are matched by
        // prefix.
        return l.bridge.GetComponentsInChildren<Transform>(true).Count(t => t.name.StartsWith("HintJoint"));
    }

    static bool Shown(string button)
    {
        // GameObject.Find returns only active objects, so this tells whether the button is
        // currently shown.
        return GameObject.Find(button) != null;
    }

    [Fact]
    public void TruckHintShowsGhostLinksAndJointsWithBuiltLinksApartHidesAgainAndRefinesTheGrid()
    {
        Host.Reset();
        var l = Load();
        var viewer = HintBridgeViewer.Instance;
        Assert.Equal(2, viewer.truckHintCount);
        // This built link matches the hint's wood link. The hint is then expected to show it as
        // BuiltWood, not as a ghost, and the steel link stays a ghost.
        l.bridge.AddLink(BridgeLinkType.Wood, new Vector2(-4f, 0f), new Vector2(-2f, 0f), BuildTrackMode.NonTrack, false, false, false);

        viewer.ShowTruckHint(0);

        Assert.Equal(new[] { "BuiltWood", "GhostSteel" }, Ghosts(l));
        // The two links share (-2, 0), so the hint has three distinct joints.
        Assert.Equal(3, Joints(l));
        var steel = l.bridge.GetComponentsInChildren<GhostlineUV>(true).Single(g => g.name.StartsWith("GhostSteel")).transform;
        // The ghost line runs along its local x axis, stretched by localScale.x, so this gives its
        // far end.
        Vector3 end = steel.position + steel.rotation * new Vector3(steel.localScale.x, 0f, 0f);
        Assert.True((steel.position - BridgeController.CoordWorld(new Vector2(-2f, 0f))).magnitude < 0.001f);
        Assert.True((end - BridgeController.CoordWorld(new Vector2(-1f, 1f))).magnitude < 0.001f);
        Assert.Equal(ConstructionPlane.Grid.Grid4x4, l.plane.GetCurrentGrid());

        viewer.HideCurrentHint();
        // The hint objects are only gone one frame after hiding.
        Host.RunFrame();
        Assert.Empty(Ghosts(l));
        Assert.Equal(0, Joints(l));

        viewer.ShowTruckHint(1);
        Assert.Equal(new[] { "GhostWood" }, Ghosts(l));
        Assert.Equal(ConstructionPlane.Grid.Grid8x8, l.plane.GetCurrentGrid());
    }

    [Fact]
    public void UnlockingATruckHintTakesItsCostFromTheCreditsAndIsRefusedWithoutThem()
    {
        Host.Reset();
        var l = Load();
        var levelProfile = LevelLoader.Instance.GetCurrentLevelProfile();
        Assert.True(Shown("UnlockTruckHintButton0") && Shown("UnlockTruckHintButton1"));

        l.Press("UnlockTruckHintButton0");
        // With no credits the press is refused: nothing is charged, nothing is unlocked and the
        // purchase button stays.
        Assert.Equal(0, PlayerProfile.Instance.ingameCredits);
        Assert.Equal(0, (int)levelProfile.unlockedTruckHintCount);
        Assert.True(Shown("UnlockTruckHintButton0"));

        PlayerProfile.Instance.ingameCredits = 3;
        int logged = Flurry.LoggedEvents.Count;
        l.Press("UnlockTruckHintButton0");
        // One truck hint costs one credit, so 3 credits leave 2.
        Assert.Equal(2, PlayerProfile.Instance.ingameCredits);
        // Exactly one event must be logged by this press. That makes Last() below the same event.
        var unlocked = Flurry.LoggedEvents.Skip(logged).Single().Value;
        Assert.Equal("HintUnlocked R2L4 Truck 0", Flurry.LoggedEvents.Last().Key + " " + unlocked["level"] + " " + unlocked["type"] + " " + unlocked["index"]);
        Assert.Equal(1, (int)levelProfile.unlockedTruckHintCount);
        Assert.False(Shown("UnlockTruckHintButton0"));
        // The unlocked hint swaps its purchase button for a select button, while hint 1 stays
        // locked.
        Assert.True(Shown("SelectTruckHintButton0") && Shown("UnlockTruckHintButton1"));
    }

    [Fact]
    public void SelectedHintIsShownAgainWhenTheLevelStartsAnewAndASecondPressHidesIt()
    {
        Host.Reset();
        var l = Load(unlockedTruckHints: 2);
        var levelProfile = LevelLoader.Instance.GetCurrentLevelProfile();

        l.Press("SelectTruckHintButton1");
        Assert.Equal(new[] { "GhostWood" }, Ghosts(l));
        Assert.True(levelProfile.isHintSelected && levelProfile.isTruckHintSelected);
        Assert.Equal(1, levelProfile.selectedHintInternalIndex);

        LevelLoader.Instance.LoadLevel(2, 4);
        // The selection is expected to come back without any press once the reloaded level has run
        // a few frames.
        Host.RunFrames(6);
        Assert.Equal(new[] { "GhostWood" }, Ghosts(l));

        // Pressing the selected hint's button again toggles it off and clears the selection.
        l.Press("SelectTruckHintButton1");
        Assert.Empty(Ghosts(l));
        Assert.False(levelProfile.isHintSelected);
    }

    [Theory]
    [InlineData(2, false, false)]
    [InlineData(2, true, true)]
    [InlineData(12, true, false)]
    public void JuggernautHintButtonsFollowTheJuggernautsEnablementAndStayHiddenInTheTrainsRegions(int region, bool unlockJuggernaut, bool isShown)
    {
        Host.Reset();
        Load(region, c => c.unlockJuggernaut = unlockJuggernaut);

        Assert.Equal(isShown, Shown("UnlockJuggernautHintButton0"));
        // No juggernaut hint is unlocked, so its select button never shows.
        Assert.False(Shown("SelectJuggernautHintButton0"));
        Assert.True(Shown("UnlockTruckHintButton0"));
    }
}
