/// <summary>
/// The report and show calls shared by GamersNetwork and its implementations.
/// </summary>
public interface IGamersNetworkReporter {
	GamersNetworkError ReportAchievement( GamersNetworkAchievement achievement, float percent );
	GamersNetworkError ReportLeaderboardScore( GamersNetworkLeaderboard leaderboard, long score );
	GamersNetworkError ResetAchievements();
	GamersNetworkError ShowAchievements();
	GamersNetworkError ShowLeaderboard( GamersNetworkLeaderboard leaderboard );
}
