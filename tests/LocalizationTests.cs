using System;
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// The table's header row names a column per language, so English and German can share one file.
/// </summary>
public class LocalizationTests
{
    // As a scene holds it: the localizer with the data/ table handed in for each language.
    public static ConfigurableLocalizer MakeLocalizer(string table = null)
    {
        // When no table is given, the data/Localization.txt copied beside the test binaries is
        // used.
        table = table ?? File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", "Localization.txt"));
        var go = new GameObject("Localizer");
        // The object stays inactive until localisations is filled, so the localizer awakes with
        // both languages.
        go.SetActive(false);
        var localizer = go.AddComponent<ConfigurableLocalizer>();
        localizer.localisations = new[]
        {
            new ConfigurableLocalizer.LanguageNameAndTextFile { name = "English", textFile = new TextAsset(table) },
            new ConfigurableLocalizer.LanguageNameAndTextFile { name = "German", textFile = new TextAsset(table) }
        };
        go.SetActive(true);
        return localizer;
    }

    static tk2dTextMesh Label(string text, int wrapWidth)
    {
        var go = new GameObject("Label");
        go.SetActive(false);
        var mesh = go.AddComponent<tk2dTextMesh>();
        mesh.text = text;
        var label = go.AddComponent<LocalizedLabel>();
        // Wrapping only happens with a positive width. Zero leaves the text unwrapped.
        label.isWordWrappingWithExplicitLinebreaks = wrapWidth > 0;
        label.wordWrappingLineWidth = wrapWidth;
        go.SetActive(true);
        return mesh;
    }

    [Fact]
    public void LocalizerLoadsDataTableAndSwitchesLanguage()
    {
        Host.Reset();
        var localizer = MakeLocalizer();
        Assert.True(localizer.IsInitialized());
        Assert.True(localizer.SetLanguage("English"));

        Assert.Equal("English", Localizer.Instance.currentLanguage);
        Assert.Equal("Budget", Localizer.Text("LC_Level_Budget"));
        Assert.Equal("Synchronizing with the cloud...", Localizer.Text("cloud_sync_in_progress"));

        Assert.True(localizer.SetLanguage("German"));
        Assert.Equal("German", localizer.currentLanguage);
        Assert.Equal("Lade...", Localizer.Text("LC_Game_Load_Screen"));

        // An unknown language is refused and the current one is kept.
        Assert.False(localizer.SetLanguage("Klingon"));
        Assert.Equal("German", localizer.currentLanguage);
    }

    [Fact]
    public void LocalizedLabelShowsWordWrappedTextAfterStart()
    {
        Host.Reset();
        MakeLocalizer().SetLanguage("English");
        // The trailing spaces must not stop the lookup. The result is wrapped at 16 characters,
        // with every line, the last included, ending in a newline.
        var mesh = Label("LC_Tooltip_Concrete  ", 16);
        Assert.Equal("LC_Tooltip_Concrete  ", mesh.text);

        // The label only replaces its text once Start has run.
        Host.RunFrame();
        Assert.Equal("Concrete: heavy\npillars that\ncarry a lot\n", mesh.text);
        Assert.Equal(mesh.text, mesh.shownText);
    }

    [Fact]
    public void UnknownIdentifierShowsItselfAndPlainTextIsLeftAlone()
    {
        Host.Reset();
        MakeLocalizer();
        var unknown = Label("LC_No_Such_Text", 0);
        var plain = Label("Level 3", 0);
        Host.RunFrame();

        // An identifier missing from the table comes back unchanged.
        Assert.Equal("LC_No_Such_Text", Localizer.Text("LC_No_Such_Text"));
        Assert.Equal("LC_No_Such_Text", unknown.text);
        Assert.Equal("Level 3", plain.text);
    }

    [Fact]
    public void TableSavedWithWindowsLineEndsLoadsTheSameTexts()
    {
        Host.Reset();
        // Carriage returns and the blank line must not change the keys or the values.
        var localizer = MakeLocalizer("Identifier\tEnglish\tGerman\r\n\r\nLC_Yes\tYes\tJa\r\n");
        localizer.SetLanguage("German");
        Assert.Equal("Ja", Localizer.Text("LC_Yes"));
    }

    [Fact]
    public void MessageBoxWrapsItsTextAtExplicitBreaksAndCentresIt()
    {
        Host.Reset();
        MakeLocalizer().SetLanguage("English");
        var go = new GameObject("MessageBox");
        go.SetActive(false);
        var background = new GameObject("Background").transform;
        background.position = new Vector3(10, 20, 0);
        var box = go.AddComponent<TordeRel.MessageBox>();
        box.label = new GameObject("Text").AddComponent<tk2dTextMesh>();
        box.backgroundSprite = background;
        box.lineWidth = 30;
        box.isUsingScaleWorkaround = false;
        box.messageLabelOffset = new Vector3(0, 5, 0);
        go.SetActive(true);

        box.text = Localizer.Text("cloud_became_available_with_local_changes");
        Assert.Equal("The cloud is available again,\nbut there are local changes.\nWhich savegames do you want\nto keep?\n", box.text);
        // The label goes to the background's position plus the offset: (10, 20, 0) + (0, 5, 0).
        Assert.Equal(new Vector3(10, 25, 0), box.label.transform.position);
        Assert.Equal(TextAnchor.MiddleCenter, box.label.anchor);
    }
}
