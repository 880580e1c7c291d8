/*
 * Tests building, budget, scoring and achievements on a level scene built by hand. The scene uses
 * the shipped level table and English text, loads level 0 of region 0, and prices wood at 100 and
 * steel at 200 per unit of link length. The network and loader objects are filled in while
 * inactive, so the table and localisations exist when they go active. One frame runs before
 * LoadLevel so the components have started. Links enter through the building UI, which commits
 * them only when the money and the per-type link limits allow. The score factors are overwritten
 * so the expected scores can be worked by hand.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : EngineTest
{
    readonly LevelController level;
    readonly BridgeController bridge;

    // A level scene as the engine loads it, on level 0 of region 0.
    public LevelTests()
    {
        // AudioController.played is static, so sounds from earlier tests are cleared.
        AudioController.played.Clear();
        new GameObject("Screen").AddComponent<ScreenController>();
        var net = new GameObject("Net");
        net.SetActive(false);
        net.AddComponent<GamersNetwork>().useDebugImplementation = true;
        net.SetActive(true);
        var loader = new GameObject("Loader");
        loader.SetActive(false);
        loader.AddComponent<LevelLoader>().levelInfoTable = Shipped("LevelInfoTable.txt");
        loader.AddComponent<ConfigurableLocalizer>().localisations = new[] { new ConfigurableLocalizer.LanguageNameAndTextFile { name = "EN", textFile = Shipped("English.txt") } };
        loader.SetActive(true);
        var game = new GameObject("Level");
        game.AddComponent<PlayerProfile>();
        game.AddComponent<RegionLoader>();
        game.AddComponent<Achievements>();
        game.AddComponent<Leaderboards>();
        bridge = game.AddComponent<BridgeController>();
        level = game.AddComponent<LevelController>();
        var popup = new GameObject("Popup");
        Engine.MakePrefab(popup);
        foreach (string name in new[] { "Text_Subtitle", "Text_AchievementTitle" })
            new GameObject(name).AddComponent<tk2dTextMesh>().transform.parent = popup.transform;
        bridge.achievementPopupGUIPrefab = popup;
        Engine.Frame();
        LevelLoader.Instance.LoadLevel(0, 0);
        bridge.WoodPrice = 100;
        bridge.SteelPrice = 200;
    }

    static BridgeLinkSaveData Link(BridgeLinkType type, float x1, float y1, float x2, float y2)
    {
        return new BridgeLinkSaveData(type, new Vector2(x1, y1), new Vector2(x2, y2));
    }

    // Links go in as the player builds them: through the building UI, which the level guards.
    void Build(params BridgeLinkSaveData[] links)
    {
        foreach (var link in links)
            bridge.AddBuildingUILink(link);
        Assert.True(bridge.CommitBuildingUI());
    }

    /// <summary>
    /// The per-total-money factors are zeroed, so a score depends only on the base and on the money
    /// left.
    /// </summary>
    void ScoreFactors(float levelBase, float perMoneyLeft, float truckBase, float truckPerMoneyLeft)
    {
        bridge.Score_LevelBase = levelBase; bridge.Score_PerMoneyLeft = perMoneyLeft; bridge.Score_LevelPerTotalMoney = 0;
        bridge.Score_LevelBase_Truck = truckBase; bridge.Score_PerMoneyLeft_Truck = truckPerMoneyLeft; bridge.Score_LevelPerTotalMoney_Truck = 0;
    }

    [Fact]
    public void MoneyAndLimitsFollowTheBridge()
    {
        level.MoneyTotalAvailable = 1000;
        level.WoodLinksAvailable = 2;
        // This link is 5 long (a 3-4-5 triangle), so at 100 per unit it costs 500.
        Build(Link(BridgeLinkType.eWood, 0, 0, 3, 4));
        Assert.Equal(500, level.MoneyLeft);
        Assert.Equal(1, level.GetLinkCount(BridgeLinkType.eWood));

        bridge.AddBuildingUILink(Link(BridgeLinkType.eWood, 0, 0, 0, 1));
        bridge.AddBuildingUILink(Link(BridgeLinkType.eWood, 0, 0, 1, 0));
        // The two pending links of length 1 cost 200 and show in the UI total, but not yet in
        // MoneyLeft.
        Assert.Equal(300, level.MoneyLeftIncludingBuildingUI);
        // A third wood link breaks the limit of 2, so the commit fails and changes nothing. The
        // pending links stay and commit once the limit is 3.
        Assert.False(bridge.CommitBuildingUI());
        Assert.Equal(500, level.MoneyLeft);
        level.WoodLinksAvailable = 3;
        Assert.True(bridge.CommitBuildingUI());
        Assert.Equal(300, level.MoneyLeft);
        Assert.Equal(3, level.GetLinkCount(BridgeLinkType.eWood));

        bridge.AddBuildingUILink(Link(BridgeLinkType.eSteel, 0, 0, 0, 1.5f));
        // A steel link of 1.5 at 200 per unit costs 300, which spends the budget exactly; zero
        // left is still buildable.
        Assert.Equal(0, level.MoneyLeftIncludingBuildingUI);
        Assert.True(level.CanBuildCurrentBuildingUI());
        bridge.AddBuildingUILink(Link(BridgeLinkType.eSteel, 0, 0, 0, 0.01f));
        // The extra 0.01 of steel costs 2 more, putting the bridge over budget.
        Assert.False(bridge.CommitBuildingUI());
    }

    [Fact]
    public void ScoresRoundToFiftyAndTruckBonusCountsOnlyForTrucks()
    {
        level.MoneyTotalAvailable = 1000;
        ScoreFactors(975, 0.25f, 984, 0.25f);
        // 975 + 0.25 × 1000 = 1225, which rounds to fifties as 24.5 × 50. The half goes to the
        // even 24, giving 1200.
        Assert.Equal(1200, level.GetBaseScore());
        Assert.Equal(0, level.GetBonusScore());
        level.NotifyLevelAccomplished(2);
        // Only after accomplishing with 2 does the truck bonus count: 984 + 250 = 1234, which
        // rounds to 25 × 50 = 1250. The global score is 1200 + 1250 = 2450.
        Assert.Equal(1250, level.GetBonusScore());
        Assert.Equal(2450, PlayerProfile.Instance.GetGlobalScore());
    }

    [Fact]
    public void AccomplishedLevelReportsItsAchievements()
    {
        var t = BridgeLinkType.eWood;
        level.MoneyTotalAvailable = 14644;
        // The seven wood links total 12 + 4 × √13, about 26.42, costing about 2642 and leaving
        // about 12002: at least 10000.
        Build(Link(t, -4, 0, 0, 0), Link(t, -2, 3, -4, 0), Link(t, -2, 3, 0, 0), Link(t, 4, 0, 0, 0), Link(t, 4, 0, 2, 3), Link(t, 2, 3, 0, 0), Link(t, -2, 3, 2, 3));
        bridge.isBridgeIntact = false;
        ScoreFactors(150000, 0, 0, 0);
        level.NotifyLevelAccomplished(2);
        var achievements = Achievements.Instance;
        // Every public field of Achievements is read as a BridgeAchievements, and the names of
        // those at 100 are kept in GetFields order.
        var reached = typeof(Achievements).GetFields().Where(f => ((BridgeAchievements)f.GetValue(achievements)).percent == 100).Select(f => f.Name);
        Assert.Equal(new[] { "Score100000Reached", "LevelBuiltCompletlyOutOfWoodTruckDone", "LevelDoneWith10000Left", "LevelDoneButAtLeastOneElementBroke" }, reached);

        // Accomplishing every level of region 0 this way completes both the truck and car
        // achievements for the region.
        for (int i = 1; i < LevelLoader.LEVEL_COUNT; i++)
        {
            LevelLoader.Instance.LoadLevel(0, i);
            level.NotifyLevelAccomplished(2);
        }
        Assert.Equal(100, achievements.TruckLandRegion0.percent);
        Assert.Equal(100, achievements.CarLandRegion0.percent);

        LevelLoader.Instance.LoadLevel(0, 0);
        // The table gives level 0 only wood (see LevelInfoMatchesTheTable), yet a steel link is
        // built here, and that earns FirstLevelNotBuiltForRequirements.
        Build(Link(BridgeLinkType.eSteel, 0, 0, 1, 1));
        level.NotifyLevelAccomplished(1);
        Assert.Equal(100, achievements.FirstLevelNotBuiltForRequirements.percent);
    }

    [Fact]
    public void PopupShowsOnceWithSound()
    {
        Achievements.Instance.AllOptionalLevelsDone.Report(100);
        Achievements.Instance.AllOptionalLevelsDone.Report(100);
        Achievements.Instance.AllLevelsWithTruckDone.Report(100);
        Engine.Frame();
        // The second report of AllOptionalLevelsDone plays no sound, so two reports of distinct
        // achievements give exactly two sounds.
        Assert.Equal(new[] { "AchievementUnlocked", "AchievementUnlocked" }, AudioController.played);
        var texts = Object.FindObjectsOfType<tk2dTextMesh>().Select(m => m.committedText).OrderBy(s => s);
        // Only one popup's two texts are found, and its title is that of the last achievement
        // reported.
        Assert.Equal(new[] { "Achievement unlocked", "AllLevelsWithTruckDone" }, texts);
        Assert.True(level.IsAchievementPopupShowing());
    }

    [Fact]
    public void BudgetLabelTurnsRedOverBudget()
    {
        var label = new GameObject("MoneyLabel");
        var mesh = label.AddComponent<tk2dTextMesh>();
        // At the default of 16 characters, Commit would cut "Budget: 1000/1000", which is 17.
        mesh.maxChars = 32;
        label.AddComponent<MoneyLabel>();
        level.MoneyTotalAvailable = 1000;
        Build(Link(BridgeLinkType.eWood, 0, 0, 0, 10));
        Engine.Frame();
        Assert.Equal("Budget: 1000/1000", mesh.committedText);
        Assert.Equal(Color.black, mesh.committedColor);
        bridge.AddBuildingUILink(Link(BridgeLinkType.eWood, 0, 0, 0, 1));
        Engine.Frame();
        // The pending link of length 1 adds 100, taking the total over the 1000 budget, and the
        // colour turns from black to red.
        Assert.Equal("Budget: 1100/1000", mesh.committedText);
        Assert.Equal(Color.red, mesh.committedColor);
    }
}
