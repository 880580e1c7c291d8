/*
 * A backend with no service behind it, for testing GamersNetwork's flow. During Initialize it
 * signs the player in and reports an empty achievement load. Each report then fires its success
 * callback synchronously, so the in-flight value is confirmed before the report call returns.
 * Every other operation just returns Success.
 */
using UnityEngine;
using System.Collections.Generic;
public class GamersNetworkImplementation_Debug : IGamersNetworkReporter, IGamersNetworkImplementation
{
	GamersNetwork.Callbacks _callbacks;
	public GamersNetworkImplementation_Debug()
	{
	}
	/// <summary>
	/// Because achievementsLoadingSuccess runs before Initialize returns, _achievementsLoaded is
	/// already true when GamersNetwork marks itself initialized.
	/// </summary>
	public GamersNetworkError Initialize( GamersNetwork.Callbacks callbacks )
	{
		this._callbacks = callbacks;
		Debug.Log("GamersNetworkImplementation_Debug.Initialize()");
		callbacks.playerAuthenticated();
		List<GamersNetworkAchievement> achievements = new List<GamersNetworkAchievement>();
		callbacks.achievementsLoadingSuccess(achievements);
		return GamersNetworkError.Success;
	}
	public GamersNetworkError ReportAchievement( GamersNetworkAchievement achievement, float percent )
	{
		_callbacks.reportAchievementSuccess( GetImplementationID( achievement ) );
		return GamersNetworkError.Success;
	}
	public GamersNetworkError ReportLeaderboardScore( GamersNetworkLeaderboard leaderboard, long score )
	{
		_callbacks.reportLeaderboardSuccess( GetImplementationID( leaderboard ) );
		return GamersNetworkError.Success;
	}
	
	public bool IsPlayerAuthenticated()
	{
		return true;
	}
	/// <summary>
	/// Uses the shared gamersNetworkID as the key, so registered items must have it set.
	/// </summary>
	public string GetImplementationID( GamersNetworkImplementationIDs implementationIDs )
	{
		return implementationIDs.gamersNetworkID;
	}
	public GamersNetworkError LoadAchievements()
	{
		return GamersNetworkError.Success;
	}
	
	public GamersNetworkError ResetAchievements()
	{
		return GamersNetworkError.Success;
	}
	
	public GamersNetworkError ShowAchievements()
	{
		return GamersNetworkError.Success;
	}
	public GamersNetworkError ShowLeaderboard( GamersNetworkLeaderboard leaderboard )
	{
		return GamersNetworkError.Success;
	}
	public void DeInitialize()
	{
	}
	public void CalledEverySecond()
	{
	}
}
