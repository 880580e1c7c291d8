/*
 * Checks PlayerProfile's progress rules through whole game setups. BuildGame brings up the
 * network, leaderboards, level loader and profile, then runs a frame. Finish reports a level as
 * done, and the tests read scores, region state and one-shot flags back from the profile. Progress
 * lives in a file in tempFolder. That is why a game rebuilt after Engine.Reset still sees it, and
 * why an unreadable file can be planted before BuildGame.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class PlayerProfileTests : EngineTest
{
    internal static PlayerProfile BuildGame()
    {
        var network = new GameObject("GamersNetwork");
        // GamersNetwork and LevelLoader are configured while inactive, so their startup sees the
        // debug flag and the level table.
        network.SetActive(false);
        network.AddComponent<GamersNetwork>().useDebugImplementation = true;
        network.SetActive(true);
        new GameObject("Leaderboards").AddComponent<Leaderboards>();
        var levels = new GameObject("LevelLoader");
        levels.SetActive(false);
        levels.AddComponent<LevelLoader>().levelInfoTable = Shipped("LevelInfoTable.txt");
        levels.SetActive(true);
        var game = new GameObject("Game");
        game.AddComponent<ScreenController>();
        game.AddComponent<RegionLoader>();
        game.AddComponent<PlayerProfile>();
        Engine.Frame();
        return PlayerProfile.Instance;
    }

    /// <summary>
    /// Sets the current region and level as the game would before a level ends, then reports the
    /// level done with a vehicle ID and score.
    /// </summary>
    static void Finish(int region, int level, int vehicle, int score)
    {
        RegionLoader.Instance.currentRegion = region;
        LevelLoader.Instance.LoadLevel(region, level);
        PlayerProfile.Instance.NotifyCurrentLevelAccomplished(vehicle, score);
    }

    [Fact]
    public void ProgressIsStillThereAfterARestart()
    {
        var profile = BuildGame();
        // Scores 300 and 500 add up to 800, which appears in the log.
        Assert.Contains(" at 800", Log(() => { Finish(0, 0, 1, 300); Finish(0, 1, 2, 500); }));
        profile.NotifyOverviewTutorialPassed();

        Engine.Reset();
        profile = BuildGame();
        // After the reset, the profile comes from the saved file: both levels, the 800 points, 2
        // of region 0's 6 levels and the tutorial flag survive.
        Assert.True(profile.IsAccomplished(0, 1));
        Assert.Equal(800, profile.GetGlobalScore());
        Assert.Equal(2f / 6, profile.GetCompletionPercentage(0));
        Assert.True(profile.IsOverviewTutorialPassed());
    }

    [Fact]
    public void UnreadableProfileStartsAfresh()
    {
        // These three bytes are not a valid profile, so loading logs an error and starts with
        // empty progress.
        File.WriteAllBytes(Path.Combine(tempFolder, "profile.bin"), new byte[] { 0xFF, 0xFF, 0xFF });
        PlayerProfile profile = null;
        Assert.Contains("Error: Player profile could not be read", Log(() => profile = BuildGame()));
        Assert.False(profile.IsAccomplished(0, 0));
    }

    [Fact]
    public void BestResultsAreKeptAndRegionsOpenInTurn()
    {
        var profile = BuildGame();
        // The same level is finished three times with 300, 900 and 100; only the best, 900,
        // counts. Finishing region 0's last level, level 5, opens region 1 but not region 2.
        Finish(0, 5, 2, 300);
        Finish(0, 5, 1, 900);
        Finish(0, 5, 1, 100);
        Assert.Equal(900, profile.GetGlobalScore());
        Assert.True(profile.IsActiveRegion(1));
        Assert.False(profile.IsActiveRegion(2));
        for (int level = 0; level < 5; level++)
        {
            // Finishing levels 0 to 4 completes region 0, but not with trucks, since these levels
            // were finished with vehicle 1 only.
            Finish(0, level, 1, 0);
        }
        Assert.True(profile.IsRegionAccomplished(0));
        Assert.False(profile.IsRegionTruckAccomplished(0));
        Assert.Equal(1f, profile.GetCompletionPercentage(0));
    }

    [Fact]
    public void FlagsRiseOnlyTheFirstTimeAndResetLowersThem()
    {
        var profile = BuildGame();
        for (int i = 0; i < 29; i++)
        {
            // i / 6 and i % 6 map 0..28 to region 0 level 0 up to region 4 level 4, leaving only
            // the very last level open.
            Finish(i / 6, i % 6, 2, 10);
        }
        Assert.False(profile.IsLastLevelFinishedAndReset(false));
        Finish(4, 5, 1, 10);
        // Reading with false leaves the flag raised, and reading with true lowers it, so the
        // following read gives false.
        Assert.True(profile.IsLastLevelFinishedAndReset(false));
        Assert.True(profile.IsLastLevelFinishedAndReset(true));
        Assert.False(profile.IsLastLevelFinishedAndReset(true));
        Assert.False(profile.IsGameCompletedWithTrucksAndReset(false));

        // Finishing again with vehicle 3 completes all levels by truck. The last-level flag stays
        // down, because it rises only the first time.
        Finish(4, 5, 3, 10);
        Assert.False(profile.IsLastLevelFinishedAndReset(false));
        Assert.True(profile.IsGameCompletedWithTrucks());
        Assert.True(profile.IsGameCompletedWithTrucksAndReset(true));
        Finish(4, 5, 2, 10);
        // A further truck finish does not raise the trucks flag again.
        Assert.False(profile.IsGameCompletedWithTrucksAndReset(false));
    }
}
