// The start: does the part of the Unity host. It creates the objects of the boot scene with their inspector values,
// shows the start menu through the screen controller and runs frames until the application quits. A player presses
// the start menu's DLC banner (the purchase is declined here), its exit button and then the exit confirmation's Yes
// button, so the program ends on its own.
// Usage: dotnet run --project example [maxFrames]
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using BridgeConstructor;
using TordeRel;
using TordeRel.CloudStorage;
using TordeRel.InAppStore;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

public static class Program
{
    public static int Main(string[] args)
    {
        // Without an argument the run is limited to 1200 frames. A run that has not quit by then
        // ends with exit code 1.
        int maxFrames = args.Length > 0 ? int.Parse(args[0]) : 1200;
        string data = Path.Combine(AppContext.BaseDirectory, "data");

        Host.Reset();
        Debug.Log("Persistent data path: " + Application.persistentDataPath);

        // The boot scene: the application and the persistent managers.
        Boot<BridgeConstructorApplication>("Application", app =>
        {
            app.applicationVersion = "1.0";
            app.webURL = "http://www.bridgeconstructor.com";
            app.isDebugLoggingStatus = true;
        });
        Boot<Cheat>("Cheat", null);
        Boot<ConfigurableLocalizer>("Localizer", localizer => localizer.localisations = new[]
        {
            new ConfigurableLocalizer.LanguageNameAndTextFile
            {
                name = "English",
                textFile = new TextAsset(File.ReadAllText(Path.Combine(data, "Localization.txt")))
            }
        });
        PlayerProfile profile = Boot<PlayerProfile>("PlayerProfile", null);
        Boot<RegionLoader>("RegionLoader", null);
        LevelLoader levelLoader = Boot<LevelLoader>("LevelLoader", loader =>
            loader.levelInfoTable = new TextAsset(File.ReadAllText(Path.Combine(data, "LevelInfo.txt"))));
        ScreenController screenController = Boot<BridgeScreenController>("ScreenController", controller => controller.isDebugLoggingStatus = true);
        Boot<SavegameController>("SavegameController", null);
        Boot<BridgeConstructorCloudStorageConfiguration>("CloudStorageConfiguration", null);
        Boot<CloudStorage>("CloudStorage", null);
        // The billing service's console lists the game's products (nothing can be paid here).
        string[] titles = { "Free Build Mode", "Slope Mania", "15 Credits", "50 Credits", "Trains" };
        // A product's title is taken from titles at the product's enum value, so the products must
        // be numbered 0 to 4. A sixth product would throw. The catalogue is filled before the
        // store objects below are booted.
        foreach (InAppStoreManager.Product product in Enum.GetValues(typeof(InAppStoreManager.Product)))
        {
            BillingService.catalogue[product.ToString()] = new BillingService.ProductDetails
                { productId = product.ToString(), title = titles[(int)product], price = "0,99 €" };
        }
        Boot<BridgeConstructorInAppStore>("InAppStore", null);
        Boot<InAppStoreManager>("InAppStoreManager", null);
        Boot<GoogleLVLCheck>("GoogleLVLCheck", null);
        Boot<CheckGoogleLicense>("CheckGoogleLicense", null);
        Boot<Winterworld>("Winterworld", world => world.timeFrame = new TimeFrame { startMonth = 12, startDay = 1, days = 40 });
        Boot<Easterworld>("Easterworld", world => world.timeFrame = new TimeFrame { startMonth = 3, startDay = 20, days = 30 });
        Boot<Halloweenworld>("Halloweenworld", world => world.timeFrame = new TimeFrame { startMonth = 10, startDay = 15, days = 21 });
        Boot(typeof(Cheat).Assembly.GetType("TordeRel.Dlc1"), "Dlc1");
        Boot(typeof(Cheat).Assembly.GetType("TordeRel.Dlc2Trains"), "Dlc2Trains");
        Boot<BridgeTooltip>("Tooltip", tooltip =>
        {
            tooltip.triggerTime = 1f;
            var label = new GameObject("TooltipLabel");
            label.transform.parent = tooltip.transform;
            label.AddComponent<MeshFilter>();
            label.AddComponent<MeshRenderer>();
            tooltip.label = label.AddComponent<tk2dTextMesh>();
        });
        Boot<AudioController>("AudioController", audio => audio.AudioCategories = new[]
        {
            new AudioController.AudioCategory { Name = "Default" },
            new AudioController.AudioCategory { Name = "GUI" },
            new AudioController.AudioCategory { Name = "Music" }
        });
        Boot<global::AudioSettings>("AudioSettings", null);
        Boot<Achievements>("Achievements", null);
        Boot<ShaderReferences>("ShaderReferences", shaders => shaders.shaders = new[] { "Diffuse", "Unlit/Transparent", "Particles/Additive" });
        Boot<Player>("Player", null);

        // This comes after the localizer has been booted, and before the progress indicator and
        // the screens that show localized text.
        Localizer.Instance.SetLanguage("English");
        Boot<MessageProgressIndicator>("MessageProgressIndicator", indicator =>
        {
            // The children are created while the indicator is still inactive, so they exist when
            // it awakes.
            indicator.messageLabel = Child<tk2dTextMesh>(indicator, "Label");
            indicator.largeCogWheel = Child<RotatingObject>(indicator, "LargeCogWheel");
            indicator.smallCogWheel = Child<RotatingObject>(indicator, "SmallCogWheel");
        });
        Debug.Log("Profile loaded: " + profile.ingameCredits + " credits, level " + levelLoader.GetLocalizedLevelName(0)
                  + " of region 0 accomplished: " + profile.IsAccomplished(0, 0, true));

        // Each entry builds the objects of a scene when the screen controller loads that scene.
        // The loading screen only logs its localized text.
        Host.Scenes["MenuLoadingScreen"] = () => Debug.Log(Localizer.Text("LC_Game_Load_Screen"));
        Host.Scenes["StartMenu"] = () =>
        {
            Transform menu = BuildScreen<StartMenuButtonHandler>("StartMenu");
            // The buttons lie 2 units apart at x -2, 0 and 2, so the screen point of one button's
            // centre never falls on another.
            AddButton(menu, "ExitButton", Vector3.zero);
            AddButton(menu, "CreditsButton", new Vector3(2f, 0f, 0f));
            GameObject banner = AddButton(menu, "Dlc1Banner", new Vector3(-2f, 0f, 0f));
            banner.AddComponent<Animation>();
            Dlc1Button dlc1Button = banner.AddComponent<Dlc1Button>();
            dlc1Button.getItNowText = Child<tk2dTextMesh>(banner.transform, "GetItNow").gameObject;
            dlc1Button.checkImage = Child<tk2dSprite>(banner.transform, "Check").gameObject;
            // The check image starts hidden.
            dlc1Button.checkImage.SetActive(false);
        };
        Host.Scenes["ExitConfirmation"] = () =>
        {
            Transform confirmation = BuildScreen<ExitConfirmationButtonHandler>("ExitConfirmation");
            AddButton(confirmation, "YesButton", Vector3.zero);
            AddButton(confirmation, "NoButton", new Vector3(2f, 0f, 0f));
        };

        screenController.LoadSceneWithLoadingScene("MenuLoadingScreen", "StartMenu");
        int frames = Host.RunUntilQuit(maxFrames);
        Debug.Log(Host.HasQuit ? "Quit after " + frames + " frames" : "Stopped after " + frames + " frames without quitting");
        // Exit code 0 only when the application quit within maxFrames.
        return Host.HasQuit ? 0 : 1;
    }

    /// <summary>
    /// A persistent boot object with a component whose inspector values are set before it awakes.
    /// </summary>
    private static T Boot<T>(string name, Action<T> setInspectorValues) where T : Component
    {
        return (T)Boot(typeof(T), name, c => { if (setInspectorValues != null) setInspectorValues((T)c); });
    }

    private static Component Boot(Type type, string name, Action<Component> setInspectorValues = null)
    {
        var gameObject = new GameObject(name);
        // The object stays inactive while Persistent and the component are added and the values
        // are set. Activating it last lets Awake see the values.
        gameObject.SetActive(false);
        gameObject.AddComponent<Persistent>();
        Component component = gameObject.AddComponent(type);
        if (setInspectorValues != null)
        {
            setInspectorValues(component);
        }
        gameObject.SetActive(true);
        return component;
    }

    /// <summary>
    /// A screen: its root with the button handler and a camera named "Camera", where the buttons find it.
    /// </summary>
    private static Transform BuildScreen<THandler>(string name) where THandler : ButtonHandler
    {
        // The camera is tagged MainCamera so that Camera.main finds it when the player presses a
        // button. It sits at z -10, in front of the buttons at z 0.
        Debug.Log("Building scene " + name);
        var root = new GameObject(name);
        root.AddComponent<THandler>();
        var camera = new GameObject("Camera");
        camera.tag = "MainCamera";
        camera.transform.parent = root.transform;
        camera.transform.position = new Vector3(0f, 0f, -10f);
        camera.AddComponent<Camera>().orthographic = true;
        return root.transform;
    }

    /// <summary>
    /// The child keeps its default position under the parent.
    /// </summary>
    private static T Child<T>(Component parent, string name) where T : Component
    {
        var child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child.AddComponent<T>();
    }

    private static GameObject AddButton(Transform parent, string name, Vector3 position)
    {
        var gameObject = new GameObject(name);
        // Every component is added while the button is inactive, so all of them exist when it is
        // activated.
        gameObject.SetActive(false);
        gameObject.transform.parent = parent;
        gameObject.transform.position = position;
        gameObject.AddComponent<MeshFilter>();
        gameObject.AddComponent<MeshRenderer>();
        gameObject.AddComponent<tk2dSprite>();
        gameObject.AddComponent<BoxCollider>();
        gameObject.AddComponent<PointableWidget>();
        gameObject.AddComponent<SpriteButton>().inputAxisName = string.Empty;
        gameObject.SetActive(true);
        return gameObject;
    }
}

/// <summary>
/// Plays as a person would: waits for the start menu, presses the DLC banner and Exit, then presses Yes. Logs the
/// scene changes, what the progress indicator shows and the music.
/// </summary>
public class Player : MonoBehaviour
{
    /// <summary>
    /// The value last logged for each label, so that only changes are logged.
    /// </summary>
    private readonly Dictionary<string, string> _shown = new Dictionary<string, string>();

    private void Start()
    {
        StartCoroutine(Play());
    }

    private void Update()
    {
        Show("scene", SceneManager.GetActiveScene().name);
        Show("progress indicator", MessageProgressIndicator.Instance.message);
        Show("music", AudioController.Instance.musicAudioId);
    }

    private void Show(string what, string value)
    {
        string shown;
        // A label seen for the first time is always logged, even when its value is null; null is
        // written as "none".
        if (!_shown.TryGetValue(what, out shown) || shown != value)
        {
            _shown[what] = value;
            Debug.Log("Frame " + Time.frameCount + ": " + what + " " + (value ?? "none"));
        }
    }

    private IEnumerator Play()
    {
        // The DLC banner is pressed first. The purchase is declined, so the start menu stays and
        // Exit can be pressed next.
        yield return WaitForScene("StartMenu");
        yield return Press("Dlc1Banner");
        yield return Press("ExitButton");
        yield return WaitForScene("ExitConfirmation");
        yield return Press("YesButton");
    }

    private IEnumerator WaitForScene(string scene)
    {
        while (SceneManager.GetActiveScene().name != scene)
        {
            yield return null;
        }
        // After the scene becomes active, the player waits one more second before the next step.
        yield return new WaitForSeconds(1f);
    }

    private IEnumerator Press(string buttonName)
    {
        // GameObject.Find only finds active objects, so the button must exist and be active at
        // this point.
        GameObject button = GameObject.Find(buttonName);
        Debug.Log("Player presses " + buttonName);
        Host.SetMousePosition(Camera.main.WorldToScreenPoint(button.transform.position));
        // The left button is held down across two frames, then released, with one more frame so
        // the release is seen.
        Host.SetMouseButton(0, true);
        yield return null;
        yield return null;
        Host.SetMouseButton(0, false);
        yield return null;
    }
}
