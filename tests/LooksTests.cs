using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using TordeRel;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static BridgeLevel;

public class LooksTests
{
    /// <summary>
    /// These three arrays are indexed together: the entry at i is the sprite, the button and the
    /// region of one world.
    /// </summary>
    static readonly Type[] ThemedSprites = { typeof(SantaClausSprite), typeof(EasterBunnySprite), typeof(TrainSprite), typeof(HalloweenCartSprite) };
    static readonly Type[] SimulateButtons = { typeof(SantaClausSimulateButton), typeof(EasterBunnySimulateButton), typeof(TrainSimulateButton), typeof(HalloweenCartSimulateButton) };
    static readonly int[] WorldRegions = { 8, 9, 11, 13 }; // winter, easter, a train region, halloween

    static void Set(object target, string field, object value)
    {
        // The inspector fields may be private. A wrong field name makes GetField return null and
        // the call throw.
        target.GetType().GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
    }

    static tk2dSpriteCollectionData Collection(params string[] names)
    {
        var collection = new GameObject("Collection").AddComponent<tk2dSpriteCollectionData>();
        // Sprite ids follow the order of the names, so "button_up" is 0 and "button_down" is 1 in
        // the default collection.
        collection.spriteDefinitions = Array.ConvertAll(names, n => new tk2dSpriteDefinition { name = n });
        return collection;
    }

    // the managers the looks ask: the application, the cheats, the region loader in the given region and the worlds
    static void Worlds(int region)
    {
        Make<BridgeConstructorApplication>("Application");
        // Dlc2Trains is fetched by name from the game's assembly.
        foreach (Type type in new[] { typeof(Cheat), typeof(RegionLoader), typeof(Winterworld), typeof(Easterworld), typeof(Halloweenworld), typeof(Cheat).Assembly.GetType("TordeRel.Dlc2Trains") })
        {
            new GameObject(type.Name).AddComponent(type);
        }
        RegionLoader.Instance.currentRegion = region;
    }

    // an object whose look component awakes with the given inspector values after the sprite (and button) it swaps
    static GameObject Look(Type look, float x, Action<GameObject> add, params object[] fields)
    {
        var go = new GameObject(look.Name);
        // The object stays inactive until every component and field is in place, so the look
        // awakes with them.
        go.SetActive(false);
        go.transform.position = new Vector3(x, 0f, 0f);
        go.AddComponent<tk2dSprite>().collection = Collection("button_up", "button_down");
        if (add != null) add(go);
        var component = go.AddComponent(look);
        // The field list is read as name and value pairs. An odd count throws.
        for (int i = 0; i < fields.Length; i += 2) Set(component, (string)fields[i], fields[i + 1]);
        go.SetActive(true);
        return go;
    }

    // whether the visibility component leaves its child shown when it awakes
    static bool Shown<T>(Action<T> set) where T : Component
    {
        // The child exists before the visibility component's setup, so the result is the child's
        // own active flag.
        return Make<T>("Visibility", v => { new GameObject("Child").transform.parent = v.transform; if (set != null) set(v); }).transform.GetChild(0).gameObject.activeSelf;
    }

    static void Widget(GameObject go)
    {
        go.AddComponent<PointableWidget>();
        go.AddComponent<BoxCollider>().size = new Vector3(100f, 50f, 1f);
    }

    static Camera GuiCamera()
    {
        // An orthographic size of 384 on a screen 768 pixels high makes one world unit one pixel.
        var camera = Make<Camera>("Camera", c => { c.orthographic = true; c.orthographicSize = 384f; c.tag = "MainCamera"; });
        camera.transform.position = new Vector3(0f, 0f, -10f);
        return camera;
    }

    // the pointer over world point (x, 0) of the 1024 x 768 screen, one pixel a unit
    static void Mouse(float x, bool? down = null)
    {
        // The screen centre (512, 384) is the world origin.
        Host.SetMousePosition(new Vector3(512f + x, 384f, 0f));
        if (down.HasValue) Host.SetMouseButton(0, down.Value);
        Host.RunFrame();
    }

    [Fact]
    public void PauseAndQuitReachTheApplicationsListeners()
    {
        Host.Reset();
        var app = Make<BridgeConstructorApplication>("Application");
        var events = new List<string>();
        app.ApplicationPauseEvent += paused => events.Add("pause " + paused);
        app.ApplicationQuitEvent += () => events.Add("quit");
        Host.RunFrame();
        Host.Pause(true);
        Host.Pause(false);
        TordeRelApplication.Quit();
        Host.RunFrame();
        Assert.True(Host.HasQuit);
        Assert.Equal(new[] { "pause True", "pause False", "quit" }, events);
    }

    [Fact]
    public void AnimationSpriteButtonPlaysItsClipsAndTheDebugHandlerLogsThePointer()
    {
        Host.Reset();
        GuiCamera();
        var menu = Make<DebugButtonHandler>("Menu");
        GameObject go = Look(typeof(AnimationSpriteButton), 0f, g => { g.transform.parent = menu.transform; Widget(g); g.AddComponent<Animation>(); },
            "inputAxisName", "", "downAnimation", new AnimationClip { name = "down" }, "upAnimation", new AnimationClip { name = "up" });
        Animation animation = go.GetComponent<Animation>();
        tk2dSprite sprite = go.GetComponent<tk2dSprite>();
        // The debug handler writes to the console. It is captured here and restored in finally, so
        // later tests keep their output.
        TextWriter console = Console.Out, log = new StringWriter();
        Console.SetOut(log);
        try
        {
            // The pointer starts outside the 100-unit-wide collider, so moving onto it raises
            // "entered".
            Mouse(-300f);
            Mouse(0f);
            Mouse(0f, true);
            Assert.True(animation.IsPlaying("down"));
            Assert.Equal(1, sprite.spriteId);
            Mouse(0f, false);
            Assert.True(animation.IsPlaying("up"));
            Assert.Equal(0, sprite.spriteId);

            new GameObject("BadgeMenu"); // the badge menu is shown over the button: its looks stay
            Mouse(0f, true);
            Assert.True(animation.IsPlaying("up"));
            Assert.Equal(0, sprite.spriteId);
            Mouse(0f, false);
            Mouse(-300f);
        }
        finally { Console.SetOut(console); }
        string[] lines = log.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
        // The press made while the badge menu is open is still logged, so two presses are counted.
        Assert.Equal(2, lines.Count(line => line == "Button 'AnimationSpriteButton' pressed"));
        Assert.Contains("Button 'AnimationSpriteButton' entered", lines);
        // The final move away from the button must log "exited" last.
        Assert.Equal("Button 'AnimationSpriteButton' exited", lines.Last());
    }

    [Fact]
    public void PopupPlaysItsBarBackwardsBeforeItsTimeEndsAndThenGoes()
    {
        Host.Reset();
        var popup = Make<PopupGUI>("AchievementPopup", p => p.popupTime = 3f);
        var bar = Make<Animation>("Bar", a => a.clip = new AnimationClip { name = "achievement_bar", length = 1f }, false, popup.transform);
        Host.RunSeconds(1.5f);
        Assert.False(bar.isPlaying);
        Host.RunSeconds(1f);
        // With a 3 s popup and a 1 s bar, the bar starts backwards from its end at 2 s.
        Assert.True(bar.IsPlaying("achievement_bar"));
        Assert.Equal(-1f, bar["achievement_bar"].speed);
        Assert.Equal(1f, bar["achievement_bar"].normalizedTime);
        Assert.True(popup != null);
        Host.RunSeconds(0.6f);
        // By 3.1 s the popup is destroyed, and Unity's equality reports a destroyed object as
        // null.
        Assert.True(popup == null);
    }

    [Fact]
    public void ThemedSpritesAndTheCartVisibilityFollowTheCurrentRegionsWorld()
    {
        // Region 0 belongs to no world, so nothing is swapped there.
        foreach (int region in new[] { 0, 8, 9, 11, 13 })
        {
            Host.Reset();
            Worlds(region);
            var themed = Collection("other", "themed");
            for (int i = 0; i < ThemedSprites.Length; i++)
            {
                var sprite = Look(ThemedSprites[i], 0f, null, "spriteCollectionData", themed, "spriteName", "themed").GetComponent<tk2dSprite>();
                bool swapped = WorldRegions[i] == region;
                Assert.Equal(swapped, sprite.collection == themed);
                // In the themed collection, "themed" has id 1.
                Assert.Equal(swapped ? 1 : 0, sprite.spriteId);
            }
            Assert.Equal(region == 13, Shown<IsHalloweenCartActiveVisibility>(null));
        }
    }

    [Fact]
    public void HalloweenWorldVisibilityShowsItsChildrenWhileTheWorldIsAvailable()
    {
        Host.Reset();
        Worlds(0);
        Cheat.Instance.halloweenworld = Cheat.State.On;
        Func<bool, bool> shown = invert => Shown<IsHalloweenWorldActiveVisibility>(v => Set(v, "invert", invert));
        Assert.True(shown(false) && !shown(true));
        Cheat.Instance.halloweenworld = Cheat.State.Off;
        Assert.True(!shown(false) && shown(true));
    }

    [Fact]
    public void SimulateButtonsTakeTheirWorldsSpritesInItsRegionsOnly()
    {
        string[] ups = { "buttons_small_santaclaus_normal", "BunnySimulateButton_normal", "train_up", "HalloweenSimulateButton_normal" };
        string[] downs = { "buttons_small_santaclaus_active", "BunnySimulateButton_pressed", "train_down", "HalloweenSimulateButton_pressed" };
        foreach (int region in new[] { 0, 8, 9, 11, 13 })
        {
            Host.Reset();
            Worlds(region);
            GuiCamera();
            var themed = Collection(ups.Concat(downs).Concat(new[] { "buttons_small_santaclaus_deactivated", "HalloweenSimulateButton_deactivated" }).ToArray());
            for (int i = 0; i < SimulateButtons.Length; i++)
            {
                // Only the train button takes all five pairs. The others take just the collection
                // pair.
                object[] fields = { "spriteCollectionData", themed, "up", "train_up", "down", "train_down", "over", "train_up", "disabled", "train_up" };
                // Each button is 200 units from the next, so a press at its x hits only that
                // button.
                GameObject go = Look(SimulateButtons[i], 200f * i, g => { Widget(g); g.AddComponent<SpriteButton>().inputAxisName = ""; },
                    fields.Take(SimulateButtons[i] == typeof(TrainSimulateButton) ? 10 : 2).ToArray());
                var sprite = go.GetComponent<tk2dSprite>();
                bool swapped = WorldRegions[i] == region;
                Assert.Equal(swapped ? ups[i] : "button_up", go.GetComponent<SpriteButton>().up);
                Assert.Equal(swapped ? themed.GetSpriteIdByName(ups[i]) : 0, sprite.spriteId);
                Mouse(200f * i, true);
                // An unswapped button keeps the default collection, where 1 is "button_down".
                Assert.Equal(swapped ? themed.GetSpriteIdByName(downs[i]) : 1, sprite.spriteId);
                Mouse(200f * i, false);
            }
            // the juggernaut level's simulate button stays deactivated in its world's looks
            foreach (int i in new[] { 0, 3 })
            {
                // The juggernaut's deactivated down sprite marks the button as a juggernaut
                // level's. Only the santa and halloween buttons are checked with it.
                GameObject juggernaut = Look(SimulateButtons[i], 0f, g => { Widget(g); g.AddComponent<SpriteButton>().down = "buttons_small_juggernaut_deactivated"; },
                    "spriteCollectionData", themed);
                string deactivated = i == 0 ? "buttons_small_santaclaus_deactivated" : "HalloweenSimulateButton_deactivated";
                Assert.Equal(region == WorldRegions[i] ? deactivated : "button_up", juggernaut.GetComponent<SpriteButton>().up);
            }
        }
    }

    [Fact]
    public void ATruckAccomplishingAnEasterLevelBringsTheEasterPrefabOnly()
    {
        Host.Reset();
        var looks = new List<Transform>();
        var l = BridgeLevel.Load(9, 0, s =>
        {
            s.level.gameObject.AddComponent<Easterworld>();
            s.level.gameObject.AddComponent<Halloweenworld>();
            var truck = new GameObject("Truck");
            truck.SetActive(false);
            truck.AddComponent<Rigidbody>();
            truck.AddComponent<Vehicle>();
            s.level.vehicles = new[] { new LevelController.LevelVehicle { vehicleId = VehicleId.Truck, prefab = truck } };
            s.level.currentVehicleId = VehicleId.Truck;
            // The truck starts beyond goalPositionX, and one frame after simulating, the easter
            // look is expected to have spawned its prefab.
            s.level.vehicleStartPosition = new Vector2(5f, 0f);
            s.level.goalPositionX = 3f;
            foreach (Type type in new[] { typeof(InstantiateOnEasterBunnyAccomplished), typeof(InstantiateOnHalloweenCartAccomplished) })
                looks.Add(Look(type, 0f, null, "prefab", new GameObject("Prefab")).transform);
        });
        l.Button("SimulateButton", -3f);
        l.Press("SimulateButton");
        Host.RunFrame();
        Assert.Equal("Prefab(Clone)", Assert.Single(looks[0].Cast<Transform>()).name);
        Assert.Empty(looks[1].Cast<Transform>());
        // Deactivating the look removes what it spawned.
        looks[0].gameObject.SetActive(false);
        Assert.Equal(0, looks[0].childCount);
    }

    [Fact]
    public void LayoutHelpersFitAWideScreen()
    {
        Host.Reset();
        Host.SetScreen(2048, 768); // half as wide again as 16:9
        Camera camera = GuiCamera();
        var layout = Make<ScreenEdgeLayout>("Layout", e =>
        {
            e.GUICamera = camera;
            foreach (string row in new[] { "Upper", "Center", "Lower" })
                foreach (string column in new[] { "Left", "Center", "Right" }) new GameObject(row + column).transform.parent = e.transform;
        });
        var background = Make<ScaleForWidescreen>("Background", w => { w.scaleX = true; w.transform.localScale = new Vector3(2f, 2f, 1f); });
        var label = Make<ScaleTextMeshToScreen>("Label", t => t.gameObject.AddComponent<tk2dTextMesh>().scale = new Vector3(2f, 2f, 2f)).GetComponent<tk2dTextMesh>();
        var foldout = Make<EnsureFoldoutColliderProtrusion>("Foldout", f =>
        {
            f.gameObject.AddComponent<BoxCollider>().size = new Vector3(100f, 50f, 1f);
            f.guiCamera = camera;
        });
        var badge = Make<RestoreInitialScale>("Badge", r => r.transform.localScale = new Vector3(3f, 3f, 3f));
        Host.RunFrame();

        Assert.Equal(new Vector3(-1000f, 0f, 0f), layout.transform.position);
        // half the screen is 1024 units wide at 384 units a half height; the left column one pixel further
        Assert.Equal(new Vector3(1025f, 384f, 0f), layout.transform.Find("UpperLeft").localPosition);
        Assert.Equal(new Vector3(-1024f, -384f, 0f), layout.transform.Find("LowerRight").localPosition);
        // Only x is widened, by the factor 1.5: 2 becomes 3.
        Assert.Equal(new Vector3(3f, 2f, 1f), background.transform.localScale);
        Assert.Equal(2f * 1050f / 768f, label.scale.x, 4);
        // half a centimetre on each side at 96 dpi, one unit a pixel
        Assert.Equal(100f + 2f * 0.5f / 2.54f * 96f, foldout.GetComponent<BoxCollider>().size.x, 3);
        // After one more frame the badge is back to the scale it started with.
        badge.transform.localScale = Vector3.one;
        Host.RunFrame();
        Assert.Equal(new Vector3(3f, 3f, 3f), badge.transform.localScale);
    }
}
