/*
 * Drives the overview map screen end to end. Build writes a profile file with a given number of
 * passed levels and starts the game components. It can also finish the last level, then assembles
 * the overview with its labels, buttons and message box prefabs. Tests press buttons by name
 * through Click, which runs a frame after each press, and read the result through BoxText and
 * RegionsOn. AudioController.played and FacebookService.posts are static, so the tests that read
 * them clear them first.
 */
using System.IO;
using System.Linq;
using ProtoBuf;
using UnityEngine;
using Xunit;
using State = FacebookService.State;

public class OverviewTests : EngineTest
{
    OverviewMapButtonHandler _map;

    internal static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }

    /// <summary>
    /// Builds a message box prefab with a Text child that holds up to 100 characters, a MessageBox,
    /// optionally a FacebookBox, and one button whose name the tests later click, "OKButton" or
    /// "CancelButton".
    /// </summary>
    internal static GameObject Box(string buttonName, bool facebook)
    {
        var box = new GameObject("Box");
        Engine.MakePrefab(box);
        Child(box, "Text").AddComponent<tk2dTextMesh>().maxChars = 100;
        box.AddComponent<MessageBox>();
        if (facebook) box.AddComponent<FacebookBox>();
        Child(box, buttonName).AddComponent<SpriteButton>();
        return box;
    }

    void Build(int passed, bool tutorialPassed, int finishWithVehicle = 0)
    {
        var profile = new PersistentProfile();
        // Five regions of six levels each. A level's index is region × 6 + level, so passed = 7
        // covers all of region 0 and level 0 of region 1.
        profile.Initialize(5, 6);
        for (int i = 0; i < passed; i++)
        {
            profile.levelProfiles[i].vehiclePassedID = 2;
            profile.levelProfiles[i].maxScore = 10;
        }
        profile.hasPassedOverviewTutorial = tutorialPassed;
        // The profile file is written before PlayerProfile is added, so it is already in place
        // when the profile starts.
        using (var file = File.Create(Path.Combine(tempFolder, "profile.bin"))) Serializer.Serialize(file, profile);

        var game = new GameObject("Game");
        game.SetActive(false);
        game.AddComponent<ConfigurableLocalizer>().localisations = new[] { new ConfigurableLocalizer.LanguageNameAndTextFile { name = "English", textFile = Shipped("English.txt") } };
        game.AddComponent<GamersNetwork>().useDebugImplementation = true;
        game.AddComponent<Leaderboards>();
        game.AddComponent<ScreenController>();
        game.AddComponent<RegionLoader>().currentRegion = 4;
        game.AddComponent<LevelLoader>().levelInfoTable = Shipped("LevelInfoTable.txt");
        game.AddComponent<PlayerProfile>();
        game.SetActive(true);
        // A frame lets the game components finish starting before a level is loaded or the
        // overview is built.
        Engine.Frame();
        // This plays the last level, region 4 level 5 (index 29), so Build(29, …) plus a vehicle
        // completes all 30 levels.
        if (finishWithVehicle > 0)
        {
            LevelLoader.Instance.LoadLevel(4, 5);
            PlayerProfile.Instance.NotifyCurrentLevelAccomplished(finishWithVehicle, 10);
        }

        var go = new GameObject("Overview");
        go.SetActive(false);
        _map = go.AddComponent<OverviewMapButtonHandler>();
        // Every public tk2dTextMesh field of the handler gets a child of the same name, so labels
        // such as region1PercentageLabel exist without being listed.
        foreach (var field in typeof(OverviewMapButtonHandler).GetFields().Where(f => f.FieldType == typeof(tk2dTextMesh)))
            field.SetValue(_map, Child(go, field.Name).AddComponent<tk2dTextMesh>());
        var regions = Child(go, "Regions");
        _map.regionButtons = Enumerable.Range(0, 5).Select(i => Child(regions, "Region" + i + "Button").AddComponent<SpriteButton>()).ToArray();
        _map.backButton = Child(go, "BackButton").AddComponent<SpriteButton>();
        _map.facebookButton = Child(go, "FacebookButton").AddComponent<SpriteButton>();
        // These buttons have no field on the handler; the tests reach them only by name.
        foreach (string name in new[] { "ScoreButton", "URLButton", "HelpButton" }) Child(go, name).AddComponent<SpriteButton>();
        _map.messageBoxPrefab = _map.finishedMessageBoxPrefab = Box("OKButton", false);
        _map.facebookDialogPrefab = Box("CancelButton", true);
        go.SetActive(true);
        Engine.Frame();
    }

    static void Click(string name)
    {
        // Presses the first Button on an object with the given name, then runs a frame so the
        // handler's reaction takes effect.
        Object.FindObjectsOfType<Button>().First(b => b.name == name).SendMessage("OnMouseUpAsButton");
        Engine.Frame();
    }

    string BoxText()
    {
        // Gives null once no MessageBox is left under the overview, which is how the tests see a
        // box dismissed.
        var box = _map.GetComponentInChildren<MessageBox>();
        return box == null ? null : box.text;
    }

    bool[] RegionsOn()
    {
        return _map.regionButtons.Select(b => b.isEnabled).ToArray();
    }

    [Fact]
    public void OverviewShowsProgressAndTheTutorialUntilOK()
    {
        Build(7, false);

        // With seven passed levels, the completed region 0 opens region 1. Region 1 shows 1 of 6
        // levels as 16%, and the total score is 7 × 10 = 70.
        Assert.Equal(new[] { true, true, false, false, false }, RegionsOn());
        Assert.Equal("16%", _map.region1PercentageLabel.text);
        Assert.False(_map.region2Label.GetComponent<MeshRenderer>().enabled);
        Assert.Equal("70", _map.globalScoreLabel.committedText);
        // tutorialPassed is false, so the tutorial box is showing.
        Assert.Equal("Build a bridge that carries the vehicle across.", BoxText());

        // While the tutorial box is open, Back loads nothing.
        Click("BackButton");
        Assert.Null(Application.loadedLevelName);
        Click("OKButton");
        Assert.Null(BoxText());
        Assert.True(PlayerProfile.Instance.IsOverviewTutorialPassed());
        Click("BackButton");
        // The loaded level name appears only after this further frame.
        Engine.Frame();
        Assert.Equal("StartMenu", Application.loadedLevelName);
    }

    [Theory]
    [InlineData(1, "You have finished every level. Now try them with the trucks.")]
    [InlineData(2, "You have finished every level with the trucks.")]
    public void FinishingTheGameShowsItsBox(int vehicle, string text)
    {
        // The list is static, so it is cleared to count only this test's sounds.
        AudioController.played.Clear();
        // The first 29 levels are passed with vehicle 2, and the last is finished with vehicle 1
        // or 2. Only vehicle 2 makes all 30 done by truck, which picks the second message.
        Build(29, true, vehicle);

        Assert.Equal(text, BoxText());
        // The finishing sound plays exactly once.
        Assert.Equal(new[] { "GameFinished" }, AudioController.played);
        Assert.Equal(Enumerable.Repeat(true, 5), RegionsOn());
    }

    [Fact]
    public void EachButtonDoesWhatItSays()
    {
        // Six passed levels complete region 0 only, so Region2Button is disabled and does nothing,
        // while Region1Button is open.
        Build(6, true);

        Click("Region2Button");
        Assert.Null(Application.loadedLevelName);
        Click("Region1Button");
        Assert.Equal("demoSplashScreen", Application.loadedLevelName);
        Click("Region0Button");
        // Region0 needs a further frame before its name appears.
        Engine.Frame();
        Assert.Equal("Region0", Application.loadedLevelName);
        Assert.Contains("ShowLeaderboard( Overall )", Log(() => Click("ScoreButton")));
        Click("URLButton");
        Assert.Equal("http://www.example.com", Application.openedURL);
        // HelpButton has no action and is reported as unhandled.
        Assert.Contains("Error: Overview:ButtonHandler: Unhandled button press 'HelpButton'", Log(() => Click("HelpButton")));
    }

    [Theory]
    [InlineData(false, false)]
    [InlineData(true, false)]
    [InlineData(false, true)]
    public void SharingTheScore(bool fails, bool cancels)
    {
        // One passed level gives a total of 10, the value in the post's description.
        Build(1, true);
        FacebookService.posts.Clear();
        FacebookService.failing = fails;

        // The press is sent without a frame, to check the state the moment posting starts: the
        // posting box shows and navigation is locked.
        _map.facebookButton.SendMessage("OnMouseUpAsButton");
        Assert.Equal("Posting your score...", BoxText());
        Assert.False(_map.backButton.isEnabled || _map.regionButtons[0].isEnabled);
        var post = FacebookService.posts.Single();
        Assert.Equal(new[] { "My bridges", "My total score: 10" }, new[] { post.name, post.description });
        // Cancel is pressed on the posting box before the post completes.
        if (cancels) Click("CancelButton");
        // This frame lets the post succeed, fail or register the cancel.
        Engine.Frame();

        if (fails)
        {
            Assert.Equal("Your score could not be posted.", BoxText());
            // A failed post leaves an error box, which is closed with its own Cancel button.
            Click("CancelButton");
        }
        Assert.Equal(cancels ? State.Cancelled : fails ? State.Failed : State.Succeeded, post.state);
        Assert.Null(BoxText());
        // Afterwards the screen is back to normal: only region 0 is open, as one passed level
        // allows, and Back and Facebook work again.
        Assert.Equal(new[] { true, false, false, false, false }, RegionsOn());
        Assert.True(_map.backButton.isEnabled && _map.facebookButton.isEnabled);
    }
}
