using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BridgeConstructor;
using TordeRel.CloudStorage;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class SavegameTests
{
    /// <summary>
    /// Savegames and screenshots for region 2, level 4 are written here, and the file assertions
    /// read them back from here.
    /// </summary>
    static readonly string levelFolder = Path.Combine(BridgeLevel.DataPath, "Region2", "Level4");
    static SaveBridgeButtonHandler _savePanel;
    static Texture2D _placeholder;

    // The level of BridgeLevel with the savegame managers kept across scenes and the in-game save panel
    static BridgeLevel Load(Action<BridgeLevel> set = null)
    {
        // The cached path is a private static, so it outlives a test; clearing it keeps an earlier
        // test's value from carrying over into this load.
        typeof(SavegameController).GetField("_persistentDataPath", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        return BridgeLevel.Load(2, 4, l =>
        {
            // The managers are made only once and kept across scenes, so set only takes effect if
            // this load is the one that creates them.
            if (!SavegameController.DoesInstanceExist())
            {
                BridgeLevel.Make<BridgeConstructorApplication>("Application", null, true);
                BridgeLevel.Make<CloudStorage>("CloudStorage", null, true);
                BridgeLevel.Make<SavegameController>("SavegameController", null, true);
                // Pane checks compare against this texture by reference, so it must be the same
                // object that DefaultScreenshots holds.
                _placeholder = new Texture2D(4, 3);
                BridgeLevel.Make<DefaultScreenshots>("DefaultScreenshots", d => d.slotPlaceholderScreenshot = _placeholder, true);
                if (set != null) set(l);
            }
            _savePanel = Panel<SaveBridgeButtonHandler>(l, "SaveButton");
            l.ingame.saveBridgePanel = _savePanel; // Ingame starts first and hides the panel before its Start
            l.Button("SaveButton", 8f);
        });
    }

    // a savegame panel of the in-game screen: five slot buttons in a toggle group, the screenshot pane and the given buttons
    static T Panel<T>(BridgeLevel l, params string[] buttons) where T : SavegameButtonHandler
    {
        var panel = BridgeLevel.Make<T>(typeof(T).Name, null, false, l.ingame.transform);
        // The pane needs a material of its own, because Pane reads the shown screenshot from its
        // mainTexture.
        panel.screenshotPane = BridgeLevel.Make<MeshRenderer>("ScreenshotPane", r => r.material = new Material((Shader)null), false, panel.transform).transform;
        panel.slotButtonGroup = BridgeLevel.Make<ToggleButtonGroupHandler>("Slots", null, false, panel.transform).transform;
        // Slot buttons sit at x -10, -8, -6, -4, -2 and the extra buttons at 2, 4, …, so no two
        // buttons share a position.
        for (int slot = 0; slot < 5; slot++) l.Button("Savegame" + slot + "Button", -10f + 2f * slot, true, panel.slotButtonGroup);
        for (int i = 0; i < buttons.Length; i++) l.Button(buttons[i], 2f + 2f * i, false, panel.transform);
        return panel;
    }

    static void Build(BridgeLevel l)
    {
        l.bridge.AddLink(BridgeLinkType.Wood, new Vector2(-4f, 0f), new Vector2(-2f, 0f), BuildTrackMode.Track, false, false, false);
        l.bridge.AddLink(BridgeLinkType.Steel, new Vector2(-2f, 0f), new Vector2(-1f, 1f), BuildTrackMode.NonTrack, false, false, false);
    }

    static void AssertBuilt(BridgeController bridge)
    {
        // Build makes exactly these two links, so any extra or changed link fails the check.
        var links = bridge.GetCurrentBridgeLinks().ToArray();
        Assert.Equal(2, links.Length);
        Assert.Contains(links, k => k.linkType == BridgeLinkType.Wood && k.isTrack == BuildTrackMode.Track && BridgeLevel.Same(k, -4f, 0f, -2f, 0f));
        Assert.Contains(links, k => k.linkType == BridgeLinkType.Steel && k.isTrack == BuildTrackMode.NonTrack && BridgeLevel.Same(k, -2f, 0f, -1f, 1f));
    }

    static Texture Pane(SavegameButtonHandler panel)
    {
        return panel.screenshotPane.GetComponent<Renderer>().material.mainTexture;
    }

    [Fact]
    public void SaveButtonWithSlot2SelectedWritesSavegame2AndItsScreenshotInTheLevelFolder()
    {
        Host.Reset();
        var l = Load();
        Build(l);
        l.Press("Ingame/SaveButton");
        Assert.Equal(Ingame.State.Save, l.ingame.currentState);
        // No screenshot has been saved yet, so the pane shows the placeholder.
        Assert.Same(_placeholder, Pane(_savePanel));

        l.Press("Savegame2Button");
        l.Press("SaveBridgeButtonHandler/SaveButton");

        string path = Path.Combine(levelFolder, "Savegame2.bridge");
        BridgeSaveData saved;
        bool isAdditionalSavegame;
        Assert.True(BridgeSerializer.DeserializeBridge(File.ReadAllBytes(path), out saved, out isAdditionalSavegame));
        Assert.Equal(2, saved.Links.Count);
        Assert.True(File.Exists(path + ".png"));
        // There is one flag per slot, indexed by slot number, and only slot 2 was written.
        Assert.Equal(new[] { false, false, true, false, false }, SavegameController.Instance.ScanSavegames(2, 4));
        Assert.Equal(2, l.ingame.previousSavegame);
        Assert.Equal(Ingame.State.Edit, l.ingame.currentState);

        l.Press("Ingame/SaveButton");
        // Reopening the panel shows slot 2's saved screenshot, while slot 1 has none and falls
        // back to the placeholder.
        Assert.NotSame(_placeholder, Pane(_savePanel));
        l.Press("Savegame1Button");
        Assert.Same(_placeholder, Pane(_savePanel));
    }

    [Fact]
    public void LoadSavegamePutsTheSameLinksBackIntoTheEmptiedBridge()
    {
        Host.Reset();
        var l = Load();
        Build(l);
        var built = new HashSet<BridgeLinkSaveData>(l.bridge.GetCurrentBridgeLinks(), new BridgeLinkSaveDataComparer());
        SavegameController.Instance.CreateSavegame(2, 4, 1);
        l.bridge.ClearBridge();
        Assert.Empty(l.bridge.GetCurrentBridgeLinks());

        SavegameController.Instance.LoadSavegame(2, 4, 1);

        AssertBuilt(l.bridge);
        Assert.True(built.SetEquals(l.bridge.GetCurrentBridgeLinks()));
        // This holds even with the endpoints reversed, so the comparer treats a link and its
        // reverse as equal.
        Assert.Contains(new BridgeLinkSaveData { linkType = BridgeLinkType.Steel, posFrom = new Vector2(-1f, 1f), posTo = new Vector2(-2f, 0f) }, built);
    }

    [Fact]
    public void LoadPanelInTheRegionScreenOffersTheSavedSlotsAndLoadsTheLevelSceneThenTheBridge()
    {
        Host.Reset();
        var l = Load();
        Build(l);
        SavegameController.Instance.CreateSavegame(2, 4, 3);
        // The load panel shows this screenshot once slot 3 is selected.
        l.ingame.SaveScreenshot(3);
        var panel = Panel<LoadBridgeButtonHandler>(l, "LoadButton");
        panel.isUsedInRegionScreen = true;
        // One frame lets the new panel start before OnEnter is called.
        Host.RunFrame();

        panel.OnEnter(2, 4, -1);
        Assert.Same(_placeholder, Pane(panel));
        var slots = panel.slotButtonGroup.GetComponentsInChildren<Button>();
        Assert.Equal(new[] { false, false, false, true, false }, slots.Select(b => b.isEnabled));
        l.Press("Savegame3Button");
        Assert.NotSame(_placeholder, Pane(panel));
        l.Press("LoadButton");
        // Loading opens the level scene again, which brings a new bridge; the old one is kept to
        // prove the swap happened.
        var oldBridge = l.bridge;
        Host.RunFrames(6);

        Assert.NotSame(oldBridge, l.bridge);
        AssertBuilt(l.bridge);
    }

    [Fact]
    public void SimulatingWritesTheAutosaveWhichPlayLoadsWithTheScene()
    {
        Host.Reset();
        var l = Load();
        Build(l);
        Assert.False(SavegameController.Instance.HasAutosave(2, 4));
        l.ingame.SetSimulateState();
        Assert.True(SavegameController.Instance.HasAutosave(2, 4));

        PressPlay(l);

        AssertBuilt(l.bridge);
    }

    [Fact]
    public void PlayLoadsTheDefaultSavegameOfALevelWithTheScene()
    {
        Host.Reset();
        var l = Load();
        Build(l);
        var bridge = new BridgeSaveData();
        bridge.Links.AddRange(l.bridge.GetCurrentBridgeLinks());
        // defaultSavegames is a private array of a private element type, so its single entry is
        // built through reflection; the true flag allows a non-public constructor.
        var field = typeof(SavegameController).GetField("defaultSavegames", BindingFlags.NonPublic | BindingFlags.Instance);
        var savegames = Array.CreateInstance(field.FieldType.GetElementType(), 1);
        var savegame = Activator.CreateInstance(field.FieldType.GetElementType(), true);
        Member(savegame, "region", 2);
        Member(savegame, "level", 4);
        Member(savegame, "file", new TextAsset(BridgeSerializer.SerializeBridge(bridge, false)));
        savegames.SetValue(savegame, 0);
        field.SetValue(SavegameController.Instance, savegames);
        // With the bridge emptied, the links seen after Play can only come from the default
        // savegame.
        l.bridge.ClearBridge();
        Assert.True(SavegameController.Instance.HasDefaultSavegame(2, 4));
        // Region and level must both match.
        Assert.False(SavegameController.Instance.HasDefaultSavegame(2, 5));

        PressPlay(l);

        AssertBuilt(l.bridge);
    }

    // the region map's Play button with level 4 chosen
    static void PressPlay(BridgeLevel l)
    {
        var map = BridgeLevel.Make<RegionMapButtonHandler>("Map");
        l.Button("PlayButton", 0f, false, map.transform);
        // The map gets a frame to start before its level is set and Play is pressed.
        Host.RunFrame();
        map.level = 4;
        l.Press("PlayButton");
        Host.RunFrames(6);
    }

    [Fact]
    public void DeleteAllSavegamesRemovesSavegamesAutosavesAndScreenshotsOnly()
    {
        Host.Reset();
        var l = Load();
        Build(l);
        SavegameController.Instance.CreateSavegame(2, 4, 0);
        l.ingame.SaveScreenshot(0);
        SavegameController.Instance.CreateAutosave(2, 4);
        // A savegame in a different region and level shows that deletion reaches every level
        // folder.
        SavegameController.Instance.CreateSavegame(0, 7, 4);
        PlayerProfile.Instance.ingameCredits = 1;

        SavegameController.Instance.DeleteAllSavegames();

        // The pattern covers both "*.bridge" and the "*.bridge.png" screenshots.
        Assert.Empty(Directory.GetFiles(BridgeLevel.DataPath, "*.bridge*", SearchOption.AllDirectories));
        Assert.True(File.Exists(Path.Combine(BridgeLevel.DataPath, PlayerProfile.profileFileName)));
        // Only files are removed; the level folder stays in place.
        Assert.True(Directory.Exists(levelFolder));
    }

    [Fact]
    public void CorruptSavegameIsReportedAndLeavesTheBridgeAsItIs()
    {
        Host.Reset();
        var l = Load();
        Build(l);
        File.WriteAllText(Path.Combine(levelFolder, "Savegame4.bridge"), "not a bridge");
        var log = new StringWriter();
        var console = Console.Out;
        // The error is read from the console output, which is restored in finally even if the load
        // throws.
        Console.SetOut(log);
        try
        {
            SavegameController.Instance.LoadSavegame(2, 4, 4);
        }
        finally
        {
            Console.SetOut(console);
        }

        Assert.Contains("Could not read the savegame", log.ToString());
        // A savegame that cannot be read must leave the built links untouched.
        AssertBuilt(l.bridge);
    }

    [Fact]
    public void SavingWaitsUntilTheCloudSynchronisationHasEnded()
    {
        Host.Reset();
        var l = Load(s => BridgeLevel.Make<BridgeConstructorCloudStorageConfiguration>("CloudConfiguration", c => Member(c, "retries", 20), true));
        Build(l);
        SavegameController.Instance.CreateSavegame(2, 4, 0);
        // The sync is still running, so the first save writes nothing.
        Assert.False(BridgeConstructorApplication.Instance.IsSynchronizedWithCloud);
        Assert.False(File.Exists(Path.Combine(levelFolder, "Savegame0.bridge")));

        // 21 frames outlast the 20 configured retries, so the sync has ended before the second
        // save.
        Host.RunFrames(21);
        SavegameController.Instance.CreateSavegame(2, 4, 0);
        Assert.True(BridgeConstructorApplication.Instance.IsSynchronizedWithCloud);
        Assert.True(File.Exists(Path.Combine(levelFolder, "Savegame0.bridge")));
    }

    // a field or method of a component as its scene or caller would reach it
    static object Member(object target, string name, params object[] args)
    {
        // This walks from the runtime type up through each base type; DeclaredOnly finds each
        // level's own private members. At each level a field is tried before a method, a field
        // takes args[0], and an overloaded method name makes GetMethod throw.
        for (var type = target.GetType(); type != null; type = type.BaseType)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            var field = type.GetField(name, flags);
            if (field != null) { field.SetValue(target, args[0]); return null; }
            var method = type.GetMethod(name, flags);
            if (method != null) return method.Invoke(target, args);
        }
        throw new MissingMemberException(name);
    }

    static MessageProgressIndicator AddIndicator()
    {
        var label = new GameObject("Label").AddComponent<tk2dTextMesh>();
        var cogWheel = new GameObject("CogWheel").AddComponent<RotatingObject>();
        // Both cog wheel slots share one RotatingObject.
        return BridgeLevel.Make<MessageProgressIndicator>("Indicator", m => { m.messageLabel = label; m.largeCogWheel = cogWheel; m.smallCogWheel = cogWheel; });
    }

    [Fact]
    public void ProgressIndicator_FollowsTheShaderLoadingTheApplicationStartsAfterTheCloudSynchronisation()
    {
        Host.Reset();
        BridgeLevel.Make<BridgeConstructorCloudStorageConfiguration>("CloudConfiguration", c => { c.enableCloud = true; Member(c, "retries", 1); });
        BridgeLevel.Make<CloudStorage>("CloudStorage");
        BridgeLevel.Make<ShaderReferences>("Shaders", s => s.shaders = new[] { "Diffuse", "Unlit" });
        var indicator = AddIndicator();
        BridgeLevel.Make<BridgeConstructorApplication>("Application");

        var messages = new List<string>();
        for (int frame = 0; frame < 3; frame++)
        {
            Host.RunFrame();
            messages.Add(indicator.message);
        }
        // The first two frames show the cloud sync; by the third, the sync and shader loading have
        // ended.
        Assert.Equal("cloud_sync_in_progress 0%|cloud_sync_in_progress 25%|100%", string.Join("|", messages));
    }

    [Theory]
    [InlineData(true, "cloud_sync_in_progress 0%|cloud_sync_in_progress 25%|cloud_sync_in_progress 50%|cloud_sync_in_progress 50%")]
    [InlineData(false, "|||")]
    public void CloudSynchronisation_TriesEachAttemptThenEndsAndShowsOnlyWhenCloudIsEnabled(bool enableCloud, string expected)
    {
        Host.Reset();
        BridgeLevel.Make<BridgeConstructorCloudStorageConfiguration>("CloudConfiguration", c => { c.enableCloud = enableCloud; Member(c, "retries", 1); });
        var progress = new List<float>();
        BridgeLevel.Make<CloudStorage>("CloudStorage").SynchronizationProgressChanged += progress.Add;
        var indicator = AddIndicator();
        // Starting from an empty message lets the disabled case compare empty strings.
        indicator.message = "";

        var messages = new List<string>();
        for (int frame = 0; frame < 4; frame++)
        {
            Host.RunFrame();
            messages.Add(indicator.message);
        }

        // Progress 0, 0.5 and 1 shows as 0%, 25% and 50%, so the message reports half of the sync
        // progress. When the cloud is disabled, nothing is shown even though the progress events
        // still fire.
        Assert.Equal(expected, string.Join("|", messages));
        Assert.Equal(new[] { 0f, 0.5f, 1f }, progress);
    }

    [Fact]
    public void CloudBecameAvailableDialog_ButtonsSetResultAndDoneWhenShown()
    {
        Host.Reset();
        var dialog = new GameObject("Dialog").AddComponent<CloudBecameAvailableDialog>();
        var result = new CloudBecameAvailableDialogResult();
        var isDone = new StructReference<bool>();
        // Before Show, the dialog draws no buttons.
        Assert.False(Host.ClickGuiButton("cloud_became_available_with_local_changes_local_button"));

        Member(dialog, "Show", result, isDone);
        Assert.True(Host.ClickGuiButton("cloud_became_available_with_local_changes_cloud_button"));
        Assert.Equal(CloudBecameAvailableDialogResult.Value.Action1, result.value);
        Assert.True(isDone.value);

        // isDone is reset so that the local button alone must set it again.
        isDone.value = false;
        Member(dialog, "Show", result, isDone);
        Assert.True(Host.ClickGuiButton("cloud_became_available_with_local_changes_local_button"));
        Assert.Equal(CloudBecameAvailableDialogResult.Value.Action0, result.value);
        Assert.True(isDone.value);
        Host.RunFrame();
        Assert.Empty(Host.GuiText);
    }

    [Fact]
    public void ExternalChangeDetectedDialog_IsDoneAfterButtonAndDelay()
    {
        Host.Reset();
        var dialog = new GameObject("Dialog").AddComponent<ExternalChangeDetectedDialog>();
        var isDone = new StructReference<bool>();
        Member(dialog, "Show", isDone);
        // The delay is shortened to 50 ms; the 60 ms sleep below outlasts it.
        Member(dialog, "delay", TimeSpan.FromMilliseconds(50));

        Assert.True(Host.ClickGuiButton("cloud_change_detected_button"));
        Host.RunFrame();
        Assert.False(isDone.value);
        Assert.Contains(Host.GuiText, text => text.StartsWith("LC_Game_Load_Screen"));
        System.Threading.Thread.Sleep(60);
        Host.RunFrame();
        Assert.True(isDone.value);
        Host.RunFrame();
        Assert.Empty(Host.GuiText);
    }
}
