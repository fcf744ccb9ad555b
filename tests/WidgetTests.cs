using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Widget tests: pointer and key input go through Host, one frame per change, and a ButtonHandler
/// on the menu root records the notifications.
/// </summary>
public class WidgetTests
{
    // Screen 1024x768 under an orthographic camera of size 384: one pixel is one world unit, the screen centre is (0, 0).
    static readonly Vector3 Centre = new Vector3(512, 384, 0);
    /// <summary>
    /// Pixel (10, 10) is world (-502, -374), outside every widget below.
    /// </summary>
    static readonly Vector3 Outside = new Vector3(10, 10, 0);

    /// <summary>
    /// Records each notification as pressed, entered or exited followed by the button's name, in
    /// order.
    /// </summary>
    class RecordingHandler : ButtonHandler
    {
        public List<string> events = new List<string>();
        public override void OnButtonPressed(Button button) { events.Add("pressed " + button.name); }
        public override void OnButtonEntered(Button button) { events.Add("entered " + button.name); }
        public override void OnButtonExited(Button button) { events.Add("exited " + button.name); }
    }

    /// <summary>
    /// The menu root stays inactive so its widgets start together when the caller activates it.
    /// </summary>
    static RecordingHandler Scene(out GameObject root)
    {
        var camera = new GameObject("MainCamera");
        camera.tag = "MainCamera";
        var cam = camera.AddComponent<Camera>();
        cam.orthographic = true;
        cam.orthographicSize = 384;
        camera.transform.position = new Vector3(0, 0, -10);
        root = new GameObject("Menu");
        root.SetActive(false);
        return root.AddComponent<RecordingHandler>();
    }

    // An inactive widget 100 x 50 wide at (x, 0): the caller adds its components, then activates it.
    static GameObject Widget(Transform parent, string name, float x)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        go.transform.parent = parent;
        go.transform.position = new Vector3(x, 0, 0);
        go.AddComponent<PointableWidget>();
        // The collider spans 100 x 50 around x, so widgets at 0 and 200 cover -50..50 and 150..250
        // and never overlap.
        go.AddComponent<BoxCollider>().size = new Vector3(100, 50, 1);
        return go;
    }

    static SpriteButton AddButton(Transform parent, string name, float x, KeyCode key = KeyCode.None, bool toggle = false)
    {
        var go = Widget(parent, name, x);
        var collection = go.AddComponent<tk2dSpriteCollectionData>();
        // Sprite ids follow this order: 0 up, 1 down, 2 disabled.
        collection.spriteDefinitions = new[] { Sprite("button_up"), Sprite("button_down"), Sprite("button_disabled") };
        go.AddComponent<tk2dSprite>().collection = collection;
        var button = go.AddComponent<SpriteButton>();
        button.inputAxisName = "";
        button.key = key;
        button.isToggleButton = toggle;
        go.SetActive(true);
        return button;
    }

    static tk2dSpriteDefinition Sprite(string name) { return new tk2dSpriteDefinition { name = name }; }

    static int SpriteId(Button button) { return button.GetComponent<tk2dSprite>().spriteId; }

    static void Mouse(Vector3 position) { Host.SetMousePosition(position); Host.RunFrame(); }

    static void MouseButton(bool down) { Host.SetMouseButton(0, down); Host.RunFrame(); }

    [Fact]
    public void ClickOnSpriteButtonShowsDownThenUpAndNotifiesHandler()
    {
        Host.Reset();
        GameObject root;
        var handler = Scene(out root);
        var button = AddButton(root.transform, "Play", 0);
        root.SetActive(true);
        // Starting outside makes the move to Centre an enter.
        Mouse(Outside);

        Mouse(Centre);
        MouseButton(true);
        Assert.Equal(1, SpriteId(button));
        Assert.DoesNotContain("pressed Play", handler.events);

        MouseButton(false);
        Assert.Equal(0, SpriteId(button));
        // Entered is recorded twice over one hover and click, and pressed only on release.
        Assert.Equal(new[] { "entered Play", "entered Play", "pressed Play" }, handler.events);
    }

    [Fact]
    public void ToggleGroupKeepsExactlyOneButtonOnForClicksAndKeys()
    {
        Host.Reset();
        GameObject root;
        var handler = Scene(out root);
        var group = new GameObject("Materials");
        group.transform.parent = root.transform;
        var buttons = new[]
        {
            AddButton(group.transform, "Wood", -200, KeyCode.Return, true),
            AddButton(group.transform, "Steel", 0, KeyCode.Escape, true),
            AddButton(group.transform, "Cable", 200, KeyCode.Space, true)
        };
        group.AddComponent<ToggleButtonGroupHandler>();
        root.SetActive(true);
        Mouse(Outside);

        Mouse(Centre);
        MouseButton(true);
        MouseButton(false);
        // Clicking Steel turns it on and the others off; its on state shows the down sprite.
        Assert.Equal(new[] { false, true, false }, System.Array.ConvertAll(buttons, b => b.IsToggledOn()));
        Assert.Equal(1, SpriteId(buttons[1]));
        // A second click on the button already on leaves it on.
        MouseButton(true);
        MouseButton(false);
        Assert.True(buttons[1].IsToggledOn());

        // Space belongs to Cable: the key moves the on state there and Steel back to the up
        // sprite.
        Host.SetKey(KeyCode.Space, true);
        Host.RunFrame();
        Assert.Equal(new[] { false, false, true }, System.Array.ConvertAll(buttons, b => b.IsToggledOn()));
        Assert.Equal(0, SpriteId(buttons[1]));
        Assert.Equal(1, SpriteId(buttons[2]));
        // Two clicks and one key make three presses.
        Assert.Equal(3, handler.events.FindAll(e => e.StartsWith("pressed")).Count);
        Assert.Equal("pressed Cable", handler.events[handler.events.Count - 1]);
    }

    [Fact]
    public void PressStartedOutsideOrReleasedOutsideIsNoClick()
    {
        Host.Reset();
        GameObject root;
        var handler = Scene(out root);
        var button = AddButton(root.transform, "Play", 0);
        root.SetActive(true);
        Mouse(Outside);

        // A press begun outside does not press the button when the pointer moves in.
        MouseButton(true);
        Mouse(Centre);
        Assert.Equal(0, SpriteId(button));
        MouseButton(false);

        MouseButton(true);
        Assert.Equal(1, SpriteId(button));
        // Leaving while held returns the button to up, and the release then is no click.
        Mouse(Outside);
        Assert.Equal(0, SpriteId(button));
        MouseButton(false);

        Assert.DoesNotContain("pressed Play", handler.events);
        Assert.Contains("exited Play", handler.events);
    }

    [Fact]
    public void InstantClickFiresOnPressOnlyAndDisabledButtonIgnoresClicks()
    {
        Host.Reset();
        GameObject root;
        var handler = Scene(out root);
        var instant = AddButton(root.transform, "Instant", 0);
        instant.instantClick = true;
        var disabled = AddButton(root.transform, "Disabled", 200, KeyCode.Return);
        root.SetActive(true);
        disabled.isEnabled = false;
        Mouse(Outside);

        Mouse(Centre);
        MouseButton(true);
        // With instantClick the press fires as the button goes down, and not again on release.
        Assert.Equal(new[] { "entered Instant", "pressed Instant" }, handler.events);
        MouseButton(false);
        Assert.Single(handler.events.FindAll(e => e == "pressed Instant"));

        // A disabled button shows sprite 2 and ignores both clicks and its Return key.
        Assert.Equal(2, SpriteId(disabled));
        Mouse(Centre + new Vector3(200, 0, 0));
        MouseButton(true);
        MouseButton(false);
        Host.SetKey(KeyCode.Return, true);
        Host.RunFrame();
        Assert.DoesNotContain("pressed Disabled", handler.events);
        Assert.Equal(2, SpriteId(disabled));
    }

    [Fact]
    public void AnimatedButtonsPlayTheirDownThenUpClips()
    {
        Host.Reset();
        GameObject root;
        var handler = Scene(out root);
        var spriteButton = Widget(root.transform, "Sprite", 0);
        var sprite = spriteButton.AddComponent<tk2dAnimatedSprite>();
        sprite.clipNames = new[] { "button_up", "button_down" };
        spriteButton.AddComponent<AnimatedSpriteButton>().inputAxisName = "";
        spriteButton.SetActive(true);
        var meshButton = Widget(root.transform, "Mesh", 200);
        var animation = meshButton.AddComponent<Animation>();
        new GameObject("On").AddComponent<TordeRel.ActiveElement>().transform.parent = meshButton.transform;
        new GameObject("Off").AddComponent<TordeRel.InactiveElement>().transform.parent = meshButton.transform;
        var mesh = meshButton.AddComponent<AnimatedMeshButton>();
        mesh.inputAxisName = "";
        mesh.upAnimation = new AnimationClip { name = "up" };
        mesh.downAnimation = new AnimationClip { name = "down" };
        meshButton.SetActive(true);
        root.SetActive(true);
        Mouse(Outside);

        Mouse(Centre);
        MouseButton(true);
        Assert.Equal("button_down", sprite.CurrentClipName);
        MouseButton(false);
        Assert.Equal("button_up", sprite.CurrentClipName);

        // The mesh button at x 200 plays its down clip on press and its up clip on release.
        Mouse(Centre + new Vector3(200, 0, 0));
        MouseButton(true);
        Assert.True(animation.IsPlaying("down"));
        MouseButton(false);
        Assert.True(animation.IsPlaying("up"));
        Assert.Equal(new[] { "pressed Sprite", "pressed Mesh" }, handler.events.FindAll(e => e.StartsWith("pressed")));
    }

    [Fact]
    public void SliderFollowsDragWithinItsWidthAndReportsValues()
    {
        Host.Reset();
        GameObject root;
        Scene(out root);
        var go = new GameObject("Volume");
        go.SetActive(false);
        var handle = new GameObject("Handle").transform;
        handle.parent = go.transform;
        go.AddComponent<PointableWidget>();
        go.AddComponent<BoxCollider>().size = new Vector3(1, 20, 1);
        var slider = go.AddComponent<Slider>();
        // The width of 200 spans x -100 to 100: x 50 gives 0.75, x 300 clamps to 1 with the handle
        // at 100, and SetValue(0.25) puts it at -50.
        slider.width = 200;
        slider.handle = handle;
        var reported = new List<float>();
        slider.valueChanged += (sender, e) => reported.Add(e.value);
        go.SetActive(true);
        Mouse(Outside);

        Mouse(Centre + new Vector3(50, 0, 0));
        MouseButton(true);
        Assert.Equal(0.75f, slider.value, 3);
        Assert.Equal(50f, handle.position.x, 3);
        Mouse(Centre + new Vector3(300, 0, 0));
        Assert.Equal(1f, slider.value, 3);
        Assert.Equal(100f, handle.position.x, 3);
        MouseButton(false);
        // After release, moving the pointer reports nothing; the last report is the clamped 1.
        int count = reported.Count;
        Mouse(Centre + new Vector3(-50, 0, 0));
        Assert.Equal(count, reported.Count);
        Assert.Equal(1f, reported[count - 1], 3);

        slider.SetValue(0.25f);
        Assert.Equal(-50f, handle.position.x, 3);
    }

    [Fact]
    public void TooltipShowsAfterTriggerTimeOverWidgetAndResetsOnExit()
    {
        Host.Reset();
        GameObject root;
        Scene(out root);
        LocalizationTests.MakeLocalizer();
        var tooltipObject = new GameObject("Tooltip");
        tooltipObject.SetActive(false);
        var tooltip = tooltipObject.AddComponent<BridgeTooltip>();
        // With a trigger time of 0.5 s the label is still hidden after 0.4 s and shown by 0.6 s.
        tooltip.triggerTime = 0.5f;
        tooltip.label = tooltipObject.AddComponent<tk2dTextMesh>();
        var label = tooltip.label.GetComponent<Renderer>();
        tooltipObject.SetActive(true);
        var widget = Widget(null, "SteelButton", 0);
        widget.AddComponent<BridgeTooltipWidget>().tip = BridgeTooltip.Tip.Steel;
        widget.SetActive(true);
        Mouse(Outside);
        Assert.False(label.enabled);

        Mouse(Centre);
        Host.RunSeconds(0.4f);
        Assert.False(label.enabled);
        Host.RunSeconds(0.2f);
        Assert.True(label.enabled);
        Assert.Equal("Steel: strong and flexible", tooltip.label.text);

        // Leaving hides the label at once; 0.3 s over the widget, then leaving, never shows it.
        Mouse(Outside);
        Assert.False(label.enabled);
        Mouse(Centre);
        Host.RunSeconds(0.3f);
        Mouse(Outside);
        Host.RunSeconds(1f);
        Assert.False(label.enabled);
    }
}
