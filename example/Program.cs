// The start: does the engine's part and no more. It builds in code the objects that the game's scenes
// hold, with the data files that the game ships, runs frames, and prints what the game shows.
// Usage: dotnet run --project example [vehicleIndex]   (1 = car, 2 and up = trucks; 1 when none)
using System;
using System.IO;
using UnityEngine;

static class Program
{
    /// <summary>
    /// Reads the whole named file from the folder the program runs from and wraps its text, so the
    /// data files must sit beside the built program.
    /// </summary>
    static TextAsset Shipped(string fileName)
    {
        return new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, fileName)));
    }

    /// <summary>An object whose inspector fields are set before the engine wakes it.</summary>
    static GameObject Inactive(string name)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.SetActive(false);
        return gameObject;
    }

    /// <summary>
    /// Parenting makes the child reachable through transform.Find by name and through
    /// GetComponentsInChildren, which the overview checks rely on.
    /// </summary>
    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    static tk2dTextMesh Label(GameObject parent, string name, string text = "")
    {
        tk2dTextMesh label = Child(parent, name).AddComponent<tk2dTextMesh>();
        label.maxChars = 64;
        label.text = text;
        // Commit fills committedText, the value the printed lines read later.
        label.Commit();
        return label;
    }

    static SpriteButton Button(GameObject parent, string name)
    {
        return Child(parent, name).AddComponent<SpriteButton>();
    }

    /// <summary>
    /// Each box prefab has a text mesh below it for MessageBox to find, and one button with the
    /// given name; the overview loop presses OKButton by that name.
    /// </summary>
    static GameObject BoxPrefab(string name, string buttonName)
    {
        GameObject box = new GameObject(name);
        Engine.MakePrefab(box);
        Label(box, "Text");
        Button(box, buttonName);
        box.AddComponent<MessageBox>();
        return box;
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            // Each frame moves engine time on by a tenth of a second, so Frames(30) covers three
            // seconds.
            Engine.Frame(0.1f);
        }
    }

    static void Main(string[] args)
    {
        // int.Parse throws on a non-numeric first argument; any further arguments are ignored.
        int vehicleIndex = args.Length > 0 ? int.Parse(args[0]) : 1;

        // The objects that live through every scene.
        GameObject game = Inactive("Game");
        ConfigurableLocalizer localizer = game.AddComponent<ConfigurableLocalizer>();
        ConfigurableLocalizer.LanguageNameAndTextFile english = new ConfigurableLocalizer.LanguageNameAndTextFile();
        english.name = "English";
        english.textFile = Shipped("English.txt");
        localizer.localisations = new[] { english };
        game.AddComponent<LanguageSelector>();
        game.AddComponent<PlayerProfile>();
        game.AddComponent<ScreenController>();
        game.AddComponent<RegionLoader>();
        game.AddComponent<LevelLoader>().levelInfoTable = Shipped("LevelInfoTable.txt");
        GamersNetwork network = game.AddComponent<GamersNetwork>();
        network.useDebugImplementation = true;
        network.logMessages = false;
        game.AddComponent<Achievements>();
        game.AddComponent<Leaderboards>();
        game.SetActive(true);
        // The frame after activation gives these components their first update; Achievements and
        // Leaderboards register with GamersNetwork in Start, so GamersNetwork is added before
        // them.
        Frames(1);

        // The region is loaded first, then the level within it, each followed by a frame before
        // the next step reads the loaded scene.
        RegionLoader.Instance.LoadRegion(0);
        Frames(1);
        LevelLoader.Instance.LoadLevel(0, 0);
        Frames(1);
        Console.WriteLine("Scene: " + Application.loadedLevelName + " (" + LevelLoader.Instance.GetLocalizedCurrentLevelName()
            + ", " + LevelLoader.Instance.GetLocalizedLevelInfoLength(0, 0) + ")");

        // The first level of the first region.
        GameObject popup = new GameObject("AchievementPopup");
        Engine.MakePrefab(popup);
        Label(popup, "Text_AchievementTitle");
        Label(popup, "Text_AchievementSubtitle");

        GameObject level = Inactive("Level");
        BridgeController bridge = level.AddComponent<BridgeController>();
        bridge.achievementPopupGUIPrefab = popup;
        LevelController levelController = level.AddComponent<LevelController>();
        levelController.MoneyTotalAvailable = 10000;
        tk2dTextMesh moneyLabel = Label(level, "MoneyLabel");
        moneyLabel.gameObject.AddComponent<MoneyLabel>();
        level.SetActive(true);
        Frames(1);

        // Each row is from x, from y, to x, to y. At the default WoodPrice of 100, the three links
        // of length 4 cost 400 each and the four of length about 3.606 round to 361 each, 2644 in
        // all, well inside the 10000 budget.
        int[,] links = { { -4, 0, 0, 0 }, { -4, 0, -2, 3 }, { -2, 3, 0, 0 }, { 4, 0, 0, 0 }, { 4, 0, 2, 3 }, { 2, 3, 0, 0 }, { -2, 3, 2, 3 } };
        for (int i = 0; i < links.GetLength(0); i++)
        {
            // Every added link marks LevelController's money left as needing an update.
            bridge.AddBuildingUILink(new BridgeLinkSaveData(BridgeLinkType.eWood,
                new Vector2(links[i, 0], links[i, 1]), new Vector2(links[i, 2], links[i, 3])));
        }
        // False means the level refused the pieces, which then stay in the building UI.
        Console.WriteLine("Seven links in the building UI, built: " + bridge.CommitBuildingUI());
        Frames(2);
        // Any colour other than exact red is printed as black.
        Console.WriteLine("Label: " + moneyLabel.committedText + " (" + (moneyLabel.committedColor == Color.red ? "red" : "black") + ")");
        Console.WriteLine("Money left: " + levelController.MoneyLeft + ", wood links: " + levelController.GetLinkCount(BridgeLinkType.eWood)
            + " of " + levelController.GetLinkAvailableCount(BridgeLinkType.eWood));

        levelController.NotifyLevelAccomplished(vehicleIndex);
        Console.WriteLine("Vehicle " + vehicleIndex + ": base score " + levelController.GetBaseScore() + ", truck bonus " + levelController.GetBonusScore()
            + ", total " + levelController.GetTotalScore());
        // Thirty frames, three seconds of engine time, pass before the achievements are read.
        Frames(30);
        foreach (GamersNetworkAchievement achievement in network.GetAchievements())
        {
            // 100 percent is the reached mark, the same threshold BridgeAchievements.Report uses.
            if (achievement.percent >= 100)
            {
                Console.WriteLine("Achievement reported: " + achievement.gamersNetworkID);
            }
        }
        Console.WriteLine("Sounds: " + string.Join(", ", AudioController.played));
        // profile.bin in persistentDataPath is the file PlayerProfile writes on every save;
        // File.OpenRead throws if it was never written.
        using (FileStream saved = File.OpenRead(Path.Combine(Application.persistentDataPath, "profile.bin")))
        {
            Console.Write("Profile saved in " + Application.persistentDataPath + ":\n" + ProtoBuf.Serializer.Deserialize<PersistentProfile>(saved));
        }
        Console.WriteLine("Global score: " + PlayerProfile.Instance.GetGlobalScore());

        // The overview map.
        UnityEngine.Object.Destroy(level);
        Frames(1);
        GameObject overview = Inactive("Overview");
        OverviewMapButtonHandler handler = overview.AddComponent<OverviewMapButtonHandler>();
        handler.region0Label = Label(overview, "Region0Label", "Region 1");
        handler.region1Label = Label(overview, "Region1Label", "Region 2");
        handler.region2Label = Label(overview, "Region2Label", "Region 3");
        handler.region3Label = Label(overview, "Region3Label", "Region 4");
        handler.region4Label = Label(overview, "Region4Label", "Region 5");
        handler.region0PercentageLabel = Label(overview, "Region0Percentage");
        handler.region1PercentageLabel = Label(overview, "Region1Percentage");
        handler.region2PercentageLabel = Label(overview, "Region2Percentage");
        handler.region3PercentageLabel = Label(overview, "Region3Percentage");
        handler.region4PercentageLabel = Label(overview, "Region4Percentage");
        handler.globalScoreLabel = Label(overview, "GlobalScore");
        handler.messageBoxPrefab = BoxPrefab("MessageBox", "OKButton");
        handler.finishedMessageBoxPrefab = BoxPrefab("FinishedMessageBox", "OKButton");
        handler.facebookDialogPrefab = BoxPrefab("FacebookDialog", "CancelButton");
        // FacebookBox needs a MessageBox, which BoxPrefab has already added.
        handler.facebookDialogPrefab.AddComponent<FacebookBox>();
        handler.backButton = Button(overview, "BackButton");
        handler.facebookButton = Button(overview, "FacebookButton");
        handler.regionButtons = new[] { Button(overview, "Region0Button"), Button(overview, "Region1Button"),
            Button(overview, "Region2Button"), Button(overview, "Region3Button"), Button(overview, "Region4Button") };
        // ScoreButton is made but assigned to no handler field.
        Button(overview, "ScoreButton");
        overview.SetActive(true);
        Frames(1);

        Console.WriteLine("Overview:");
        // Five regions, 0 to 4, one per set of labelled fields assigned above.
        for (int region = 0; region < 5; region++)
        {
            tk2dTextMesh name = overview.transform.Find("Region" + region + "Label").GetComponent<tk2dTextMesh>();
            tk2dTextMesh percentage = overview.transform.Find("Region" + region + "Percentage").GetComponent<tk2dTextMesh>();
            // A name label whose renderer is off is printed as locked instead of its percentage; a
            // disabled region button adds a note.
            Console.WriteLine("  " + name.committedText + ": " + (name.GetComponent<Renderer>().enabled ? percentage.committedText : "locked")
                + (handler.regionButtons[region].isEnabled ? "" : " (button off)"));
        }
        Console.WriteLine("  Score: " + handler.globalScoreLabel.committedText);
        // Only boxes placed under overview are found; SendMessage runs OnMouseUpAsButton on every
        // component of OKButton, as a click would.
        foreach (MessageBox box in overview.GetComponentsInChildren<MessageBox>())
        {
            Console.WriteLine("  Message: " + box.text);
            box.transform.Find("OKButton").SendMessage("OnMouseUpAsButton");
        }
        Frames(1);
        // The first region button is pressed, then a frame passes before the scene name is read.
        overview.transform.Find("Region0Button").SendMessage("OnMouseUpAsButton");
        Frames(1);
        Console.WriteLine("Region 0 pressed: scene " + Application.loadedLevelName);
    }
}
