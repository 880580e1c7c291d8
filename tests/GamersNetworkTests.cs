using UnityEngine;
using Xunit;

public class GamersNetworkTests : EngineTest
{
    // The service answering a report with failure, through the callbacks it was given.
    class FailingService : GamersNetwork
    {
        /// <summary>
        /// The callbacks are reached through the protected _callbacks field, so this subclass can
        /// fire failures that the facade never produces.
        /// </summary>
        public void Fail(string id) { _callbacks.reportAchievementFailed(id); }
        public void FailLoading() { _callbacks.achievementsLoadingFailed(); }
    }

    public GamersNetworkTests() { ResetService(); }

    public override void Dispose() { ResetService(); base.Dispose(); }

    static void ResetService()
    {
        OpenFeintFacade.userLoggedIn = false;
        OpenFeintFacade.initSettings = null;
        OpenFeintFacade.achievements.Clear();
        OpenFeintFacade.highScores.Clear();
    }

    static T Network<T>(bool debug) where T : GamersNetwork
    {
        var go = new GameObject("GamersNetwork");
        go.SetActive(false);
        var net = go.AddComponent<T>();
        net.useDebugImplementation = debug;
        net.OpenFeint_AppName = "App"; net.OpenFeint_Key = "Key"; net.OpenFeint_Secret = "Secret"; net.OpenFeint_ID = "42";
        go.SetActive(true);
        return net;
    }

    [Fact]
    public void DebugReportsRegisteredAchievementsAndScores()
    {
        var net = Network<GamersNetwork>(true);
        var game = new GameObject("Game");
        var achievements = game.AddComponent<Achievements>();
        var leaderboards = game.AddComponent<Leaderboards>();
        Engine.Frame();
        // One frame after the Achievements component is added, the network knows 23 achievements.
        Assert.Equal(23, net.GetAchievements().Length);
        Assert.Equal("TruckLandRegion4", achievements.GetTruckLandAchievement(4).gamersNetworkID);

        string log = Log(() =>
        {
            achievements.Score100000Reached.Report(60);
            // This report of 40 is lower than the 60 already sent, so it is skipped: the log says
            // so, and percent stays at 60.
            achievements.Score100000Reached.Report(40);
            leaderboards.Overall.Report(1500);
            Assert.Equal(GamersNetworkError.Success, net.ShowLeaderboard(leaderboards.Overall));
        });
        Assert.Contains("ReportAchievementSuccess: Score100000Reached", log);
        Assert.Contains("skipped because achievement Score100000Reached", log);
        Assert.Contains("ReportLeaderboardSuccess: Overall", log);
        Assert.DoesNotContain("Error", log);
        Assert.Equal(60, achievements.Score100000Reached.percent);

        net.ResetAchievements();
        // After ResetAchievements, percent is -1, the "never reported" value, rather than 0.
        Assert.Equal(-1, achievements.Score100000Reached.percent);
    }

    [Fact]
    public void OpenFeintSendsWaitingReportsOnceSignedIn()
    {
        // The facade is seeded so that "7" is already unlocked and "8" is part done. After
        // sign-in, b (id 7) reads as 100 and a picks up the title "Saver".
        OpenFeintFacade.achievements.Add(new OpenFeintFacade.Achievement("7", "Builder") { isUnlocked = true, percentComplete = 40 });
        OpenFeintFacade.achievements.Add(new OpenFeintFacade.Achievement("8", "Saver") { percentComplete = 30 });
        var net = Network<GamersNetwork>(false);
        var a = new GamersNetworkAchievement { openFeintID = "8" };
        var b = new GamersNetworkAchievement { openFeintID = "7" };
        var board = new GamersNetworkLeaderboard { openFeintID = "LB" };
        net.RegisterAchievement(a);
        net.RegisterAchievement(b);
        net.RegisterLeaderboard(board);
        Assert.Equal(new object[] { "App", "Key", "Secret", "42", OpenFeintOrientation.OPENFEINT_LANDSCAPE_ORIENTATION }, OpenFeintFacade.initSettings);

        a.Report(90);
        board.Report(1500);
        // While no user is logged in, three one-second frames send nothing: the leaderboard report
        // of 1500 waits.
        for (int i = 0; i < 3; i++) Engine.Frame(1);
        Assert.Empty(OpenFeintFacade.highScores);

        OpenFeintFacade.userLoggedIn = true;
        // Four one-second frames after login are enough for the waiting reports to go out. The
        // facade then holds a's 90 in place of the seeded 30, and the score of 1500 under "LB".
        for (int i = 0; i < 4; i++) Engine.Frame(1);
        Assert.True(net.isPlayerAuthenticated);
        Assert.Equal("Saver", a.title);
        Assert.Equal(100, b.percent);
        Assert.Equal(90, OpenFeintFacade.achievements.Find(x => x.resourceID() == "8").percentComplete);
        Assert.Equal(1500, OpenFeintFacade.highScores["LB"]);

        string log = Log(() => { net.ShowLeaderboard(board); net.ShowLeaderboard(); net.ShowAchievements(); });
        Assert.Contains("LaunchDashboardWithLeaderboardID LB", log);
        Assert.Contains("LaunchLeaderboards", log);
        Assert.Contains("LaunchAchievements", log);
    }

    [Fact]
    public void FailedReportWaitsAndGoesOutAgain()
    {
        OpenFeintFacade.userLoggedIn = true;
        var net = Network<FailingService>(false);
        var a = new GamersNetworkAchievement { openFeintID = "5" };
        net.RegisterAchievement(a);
        a.Report(70);
        // With the user already logged in, the report reaches the facade immediately, without a
        // frame.
        Assert.Equal(70, OpenFeintFacade.achievements[0].percentComplete);

        OpenFeintFacade.achievements.Clear();
        // The facade list is emptied first, so the 70 seen afterwards can only come from a resend.
        // The failure leaves the local percent at 70, not reset.
        net.Fail("5");
        Assert.Equal(70, a.percent);
        for (int i = 0; i < 4; i++) Engine.Frame(1);
        Assert.Equal(70, OpenFeintFacade.achievements[0].percentComplete);

        // A failed load holds reports back until the timer loads again.
        net.FailLoading();
        // After FailLoading, this report of 90 is held back and the facade keeps 70 until the
        // following frames load again.
        a.Report(90);
        Assert.Equal(70, OpenFeintFacade.achievements[0].percentComplete);
        for (int i = 0; i < 4; i++) Engine.Frame(1);
        Assert.Equal(90, OpenFeintFacade.achievements[0].percentComplete);
    }
}
