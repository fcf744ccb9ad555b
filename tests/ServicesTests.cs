using TordeRel.UnlockCode;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

public class ServicesTests
{
    static AudioController Audio(float fx, float gui, float music)
    {
        var audio = new GameObject("Audio").AddComponent<AudioController>();
        audio.AudioCategories = new[]
        {
            new AudioController.AudioCategory { Name = "Default", Volume = fx },
            new AudioController.AudioCategory { Name = "GUI", Volume = gui },
            new AudioController.AudioCategory { Name = "Music", Volume = music }
        };
        return audio;
    }

    static BridgeConstructorApplication App(bool demo, string version = "1.0")
    {
        var go = new GameObject("App");
        // The object is inactive while the fields are set, so BridgeConstructorApplication's Awake
        // sees the demo flag and version when it is activated.
        go.SetActive(false);
        var app = go.AddComponent<BridgeConstructorApplication>();
        app.isDemoVersion = demo;
        app.applicationVersion = version;
        go.SetActive(true);
        return app;
    }

    [Fact]
    public void AdProviderTestsButtons_ReachTheAdNetwork_WithTheirLocation()
    {
        Host.Reset();
        AdNetwork.Requests.Clear();
        new GameObject("AdTest").AddComponent<AdProviderTest>();
        Assert.True(Host.ClickGuiButton("Ad: GameStart"));
        // Without an ad provider implementation, the buttons send no requests.
        Assert.Empty(AdNetwork.Requests);

        var admob = new GameObject("AdMob").AddComponent<AdProviderImplementation_AdMob_FULL>();
        admob.interstitialAdUnitID = "unit-1";
        admob.houseAdUnitID = "house-1";
        Host.ClickGuiButton("Ad: LevelStart");
        Host.ClickGuiButton("Ad: LevelFinished");
        Host.ClickGuiButton("Promo: Default");
        Host.ClickGuiButton("Promo: GameStart");
        Host.ClickGuiButton("More Games");
        Host.RunFrame();

        Assert.Equal(new[]
        {
            "Interstitial unit-1 LevelStart", "Interstitial unit-1 LevelFinished",
            "HouseAd house-1 LocationDefault", "HouseAd house-1 GameStart", "MoreApps house-1"
        }, AdNetwork.Requests);
    }

    [Fact]
    public void SfxOff_SilencesTheEffectCategoriesAndIsRemembered_OnRestoresTheVolumesReadAtInitialize()
    {
        Host.Reset();
        Audio(0.8f, 0.5f, 1f);
        // Initialize reads the category volumes that switching effects back on restores.
        SFXVolume.Initialize();

        SFXVolume.SetSFXEnabled(false);
        Assert.Equal(new[] { 0f, 0f }, new[] { AudioController.GetCategoryVolume("Default"), AudioController.GetCategoryVolume("GUI") });
        // The setting is stored under "SFXEnabled" as 0 when off.
        Assert.Equal(0, PlayerPrefs.GetInt("SFXEnabled", 1));

        SFXVolume.SetSFXEnabled(true);
        Assert.Equal(new[] { 0.8f, 0.5f }, new[] { AudioController.GetCategoryVolume("Default"), AudioController.GetCategoryVolume("GUI") });
        Assert.True(SFXVolume.IsSFXEnabled());
    }

    [Fact]
    public void MenuMusic_PlaysOnlyWhenEnabled_AndIsNotRestartedWhilePlaying()
    {
        Host.Reset();
        var audio = Audio(1f, 1f, 1f);
        PlayerPrefs.SetInt("MusicEnabled", 0);
        Music.PlayMusicIfEnabled();
        Assert.Null(audio.musicAudioId);

        PlayerPrefs.SetInt("MusicEnabled", 1);
        AudioController.PlayMusic("Menu_Music", 0.5f, 0f, 0f);
        // Menu music already playing is left alone, so its volume stays at 0.5.
        Music.PlayMusicIfEnabled();
        Assert.Equal(0.5f, audio.musicVolume);
        AudioController.PlayMusic("Level_Music", 0.5f, 0f, 0f);
        // A different track is replaced with Menu_Music at volume 1.
        Music.PlayMusicIfEnabled();
        Assert.Equal("Menu_Music 1", audio.musicAudioId + " " + audio.musicVolume);
    }

    [Fact]
    public void TheVolumeSlider_StartsAtTheSetting_AndDraggingItChangesTheVolume()
    {
        Host.Reset();
        var camera = new GameObject("MainCamera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        var cam = camera.AddComponent<Camera>();
        cam.orthographic = true;
        cam.orthographicSize = 384; // one pixel is one world unit
        Audio(1f, 1f, 0.25f);
        var settings = new GameObject("AudioSettings").AddComponent<AudioSettings>();
        var go = new GameObject("MusicSlider");
        // The object stays inactive until the slider, its handle and the audio setting are wired.
        go.SetActive(false);
        var handle = new GameObject("Handle").transform;
        handle.parent = go.transform;
        go.AddComponent<PointableWidget>();
        go.AddComponent<BoxCollider>().size = new Vector3(200, 40, 1);
        var slider = go.AddComponent<Slider>();
        slider.handle = handle;
        slider.width = 200;
        go.AddComponent<SetAudioSettings>().type = SetAudioSettings.AudioSettingType.Music;
        go.SetActive(true);
        Host.RunFrame();

        Assert.Equal(-50f, handle.position.x, 3); // value 0.25 on a slider from x = -100 to 100

        // screen centre (512, 384) is world (0, 0): press on the slider, drag to x = 60
        Host.SetMousePosition(new Vector3(512, 384, 0));
        Host.SetMouseButton(0, true);
        Host.RunFrames(2);
        Host.SetMousePosition(new Vector3(572, 384, 0));
        Host.RunFrames(2);
        Host.SetMouseButton(0, false);
        Host.RunFrame();

        // The drag ends at world x 60, and (60 + 100) / 200 = 0.8 on the slider.
        Assert.Equal(0.8f, slider.value, 3);
        Assert.Equal(0.8f, AudioController.GetCategoryVolume("Music"), 3);
        // Dragging the music slider leaves the effects volume untouched.
        Assert.Equal(1f, settings.FxVolume);
    }

    [Fact]
    public void TheUnlockCodeSystem_GetsTheVersionsNumbers_AndTheAppIdOfTheVersion()
    {
        Host.Reset();
        // "1.2.3 beta" gives major 1 and minor 2, and the demo version uses the FREE app id.
        App(true, "1.2.3 beta");
        var setter = new GameObject("UnlockCodes").AddComponent<SetAppIDForUnlockCodeSystem>();
        setter.appId_FREE = 11;
        setter.appId_FULL = 22;
        Host.RunFrame();
        Assert.Equal(11, ServiceCodeHandling.appID);
        Assert.Equal(1, ServiceCodeHandling.appVersionMajor);
        Assert.Equal(2, ServiceCodeHandling.appVersionMinor);

        Host.Reset();
        // "v2.10" gives minor 10, so the leading "v" and the two-digit minor are both handled.
        App(false, "v2.10");
        setter = new GameObject("UnlockCodes").AddComponent<SetAppIDForUnlockCodeSystem>();
        setter.appId_FULL = 22;
        Host.RunFrame();
        Assert.Equal(22, ServiceCodeHandling.appID);
        Assert.Equal(2, ServiceCodeHandling.appVersionMajor);
        Assert.Equal(10, ServiceCodeHandling.appVersionMinor);
    }

    [Fact]
    public void FivePressesWithinFiveSeconds_OpenTheUnlockCodeScene_AndRememberTheSceneToReturnTo()
    {
        Host.Reset();
        // An empty UnlockCode scene is registered so that the scene load can find it.
        Host.Scenes["UnlockCode"] = () => { };
        SceneManager.LoadScene("StartMenu");
        Host.RunFrame();
        var handler = new GameObject("Logo").AddComponent<OpenUnlockCodeGuiButtonHandler>();
        typeof(OpenUnlockCodeGuiButtonHandler).GetField("sceneName", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(handler, "UnlockCode");

        for (int i = 0; i < 4; i++) { handler.OnButtonPressed(null); Host.RunFrame(); }
        // The six seconds outlast the window, so the four earlier presses no longer count and the
        // single press after them opens nothing.
        Host.RunSeconds(6f);
        handler.OnButtonPressed(null);
        Host.RunFrame();
        Assert.Equal("StartMenu", SceneManager.GetActiveScene().name);

        // with the press before, these make five within five seconds
        for (int i = 0; i < 4; i++) { handler.OnButtonPressed(null); Host.RunSeconds(1f); }
        Assert.Equal("UnlockCode", SceneManager.GetActiveScene().name);
        // The scene that was active is remembered as the one to return to on exit.
        Assert.Equal("StartMenu", ServiceCodeHandling.sceneToLoadOnExit);
    }

    [Fact]
    public void AchievementsAreShownByThePopupButton_AndResetWithTheGame()
    {
        Host.Reset();
        GameNetwork.Calls.Clear();
        new GameObject("Popup").AddComponent<PopupGUIButtonHandler>().OnButtonPressed(null);
        Assert.Equal(new[] { "ShowAchievementsUI" }, GameNetwork.Calls);

        App(false);
        // These are the components the restart handler works with; passing the yes button confirms
        // the restart.
        var boot = new GameObject("Boot");
        var profile = boot.AddComponent<PlayerProfile>();
        profile.ingameCredits = 9;
        boot.AddComponent<SavegameController>();
        boot.AddComponent<BridgeScreenController>();
        boot.AddComponent<BridgeTooltip>();
        var yes = new GameObject("YesButton").AddComponent<SpriteButton>();
        new GameObject("Restart").AddComponent<RestartConfirmationButtonHandler>().OnButtonPressed(yes);
        Assert.Equal(new[] { "ShowAchievementsUI", "ResetAllAchievements" }, GameNetwork.Calls);
        Assert.Equal(0, profile.ingameCredits);
    }

    [Fact]
    public void TheSocialPlugins_GetTheSettingsOfTheFreeVersion()
    {
        Host.Reset();
        App(true);
        var social = new GameObject("Social");
        // All components are added before any of them wakes, so each finds the others.
        social.SetActive(false);
        var facebook = social.AddComponent<FacebookAuthorizerController>();
        var getSocial = social.AddComponent<GetSocialButtonHandler>();
        social.AddComponent<SetFacebookSuffix>();
        social.AddComponent<GetSocialButtonHandlerMenuMappingNameProvider>();
        social.AddComponent<IsGetSocialAvailableOnDevice>();
        var child = new GameObject("Icon");
        child.transform.parent = social.transform;
        social.SetActive(true);
        Host.RunFrame();
        // The demo version gets the free suffix and mapping name, and the icon child is hidden in
        // this host.
        Assert.Equal("free", facebook.urlSchemeSuffix);
        Assert.Equal("Main_Menu_FREE_Android", getSocial.OptMappingName);
        Assert.False(child.activeSelf);
    }

    [Fact]
    public void TheWalkAnimationsFootstepEvent_PlaysTheInspectorsSound_AndNothingElseDoes()
    {
        Host.Reset();
        var audio = Audio(1f, 1f, 1f);
        var walker = new GameObject("Walker");
        walker.AddComponent<Animation>();
        var footsteps = walker.AddComponent<FootstepSound>();
        const System.Reflection.BindingFlags member = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
        typeof(FootstepSound).GetField("soundName", member).SetValue(footsteps, "Footstep");
        Host.RunFrames(2);
        Assert.Empty(audio.playedAudioIds);

        // an animation event calls its function by name on the animated object, as the engine does
        typeof(FootstepSound).GetMethod("OnFootstepped", member).Invoke(footsteps, null);
        Assert.Equal(new[] { "Footstep" }, audio.playedAudioIds);
    }

    [Fact]
    public void FlurryTestErrorsButton_LogsAnError_BelowTheTime()
    {
        Host.Reset();
        new GameObject("FlurryTest").AddComponent<FlurryTestError>();
        var console = System.Console.Out;
        var log = new System.IO.StringWriter();
        System.Console.SetOut(log);
        try
        {
            Host.RunFrame();
            // Nothing is logged before the button is pressed.
            Assert.DoesNotContain("Flurry TestError", log.ToString());
            Assert.True(Host.ClickGuiButton("LogError"));
        }
        finally
        {
            System.Console.SetOut(console);
        }
        Assert.Contains("Error: Flurry TestError", log.ToString());
        Assert.Contains("T:" + Time.time, Host.GuiText);
    }

    [Fact]
    public void SmallScreens_GetTheFastestQualityAndLowWater()
    {
        Host.Reset();
        // Starting at level 5 shows that a small screen lowers the quality all the way to 0.
        QualitySettings.SetQualityLevel(5);
        Host.SetScreen(320, 240); // the smallest screens are Fast, as SetQualityLevel asks
        new GameObject("Quality").AddComponent<SetQualityLevel>();
        var water = new GameObject("Water");
        var waterBase = water.AddComponent<WaterBase>();
        water.AddComponent<GerstnerDisplace>();
        water.AddComponent<AdjustWaterQuality>();
        Host.RunFrame();
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        Assert.True(waterBase.waterQuality == WaterQuality.Low && !waterBase.edgeBlend);
        Assert.True(water.GetComponent<GerstnerDisplace>() == null);
        Assert.True(Shader.IsKeywordEnabled("WATER_VERTEX_DISPLACEMENT_OFF"));
    }

    [Fact]
    public void ANotchOnOneSide_SwapsThatSidesFoldoutToTheSafeAreaClip()
    {
        Host.Reset();
        // 44 + 980 = 1024, so the safe area is inset on the left only.
        Host.SetSafeArea(new Rect(44, 0, 980, 768));
        var left = Foldout(SafeAreaFoldoutAnimationSwap.Side.Left);
        var right = Foldout(SafeAreaFoldoutAnimationSwap.Side.Right);
        Host.RunFrame();
        Assert.Same(left.safeAreaClip, left.currentPlayingAnimationClip);
        Assert.Same(right.normalClip, right.currentPlayingAnimationClip);
        Assert.True(left.GetComponent<Animation>().IsPlaying("safe"));

        // turning the device moves the notch to the other side
        Host.SetSafeArea(new Rect(0, 0, 980, 768));
        Screen.orientation = ScreenOrientation.LandscapeRight;
        Host.RunFrame();
        Assert.Same(left.normalClip, left.currentPlayingAnimationClip);
        Assert.Same(right.safeAreaClip, right.currentPlayingAnimationClip);
    }

    static SafeAreaFoldoutAnimationSwap Foldout(SafeAreaFoldoutAnimationSwap.Side side)
    {
        var go = new GameObject("Foldout" + side);
        go.SetActive(false);
        var animation = go.AddComponent<Animation>();
        var normal = new AnimationClip { name = "normal" };
        var safe = new AnimationClip { name = "safe" };
        animation.AddClip(normal, "normal");
        animation.AddClip(safe, "safe");
        var swap = go.AddComponent<SafeAreaFoldoutAnimationSwap>();
        swap.side = side;
        swap.normalClip = normal;
        swap.safeAreaClip = safe;
        go.SetActive(true);
        return swap;
    }

    [Fact]
    public void CfgParser_ReadsAFloatWrittenWithADot_UnderACommaCulture()
    {
        // The culture is restored in finally so that other tests keep theirs; de-DE uses a decimal
        // comma, so a culture-bound parse would misread "1.5".
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try
        {
            float value = 0f;
            Assert.True(new CfgParser("scale = 1.5").Get("scale", ref value));
            Assert.Equal(1.5f, value);
        }
        finally
        {
            System.Globalization.CultureInfo.CurrentCulture = culture;
        }
    }
}
