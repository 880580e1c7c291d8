/*
 * An Android backend built on an OpenFeintFacade. It sets up the service with the settings held by
 * the GamersNetwork component. Sign-in is found either at Initialize or by polling in
 * CalledEverySecond, and it raises the playerAuthenticated callback. Achievements are read from
 * Java objects and passed back through achievementsLoadingSuccess. Reports submit to the service
 * and return Success without raising a success or failure callback here.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GamersNetworkImplementation_OpenFeint : IGamersNetworkReporter, IGamersNetworkImplementation {
	private GamersNetwork _gamersNetwork;
	private GamersNetwork.Callbacks _callbacks;
	private OpenFeintFacade openFeint;
	/// <summary>
	/// Remembers whether login was already signaled, so CalledEverySecond raises
	/// playerAuthenticated only on a change from false to true.
	/// </summary>
	private bool _lastLoggedInState;
	
	public GamersNetworkImplementation_OpenFeint( GamersNetwork gamersNetwork )
	{
		this._gamersNetwork = gamersNetwork;
		this._lastLoggedInState = false;
	}
	
	/// <summary>
	/// Every branch returns Success, so GamersNetwork counts itself initialized even before the
	/// user logs in; login is found later by polling.
	/// </summary>
	public GamersNetworkError Initialize( GamersNetwork.Callbacks callbacks )
	{
		_callbacks = callbacks;
		
		openFeint = new OpenFeintFacade();
		
		if( !openFeint.isUserLoggedIn() )
		{
			_lastLoggedInState = false;
			if( !openFeint.isInitialized() )
			{
				if( _gamersNetwork.logMessages ) Debug.Log("GamersNetwork_OpenFeint: Init");
				openFeint.Init(
					_gamersNetwork.OpenFeint_AppName,
					_gamersNetwork.OpenFeint_Key,
					_gamersNetwork.OpenFeint_Secret,
					_gamersNetwork.OpenFeint_ID,
					OpenFeintOrientation.OPENFEINT_LANDSCAPE_ORIENTATION
					);
			}
		}
		else
		{
			_OnUserLoggedIn();
		}
		
		return GamersNetworkError.Success;
	}
	
	private void _OnUserLoggedIn()
	{
		if( _gamersNetwork.logMessages ) Debug.Log("GamersNetwork_OpenFeint: _OnUserLoggedIn");
		_lastLoggedInState = true;
		_callbacks.playerAuthenticated();
	}
	
	public GamersNetworkError ReportAchievement( GamersNetworkAchievement achievement, float percent )
	{
		// No report callback fires, so the in-flight value stays set, and percent keeps returning
		// it until another report is sent.
		openFeint.UpdateAchievement( _GetAchievementID(achievement), percent, false );
		return GamersNetworkError.Success;
	}
	public GamersNetworkError ReportLeaderboardScore( GamersNetworkLeaderboard leaderboard, long score )
	{
		openFeint.SubmitHighScore( score, String.Format( "{0}", score ), GetImplementationID( leaderboard ), true );
		return GamersNetworkError.Success;
	}
	
	public string GetImplementationID( GamersNetworkImplementationIDs implementationIDs )
	{
		return implementationIDs.openFeintID;
	}
	
	/// <summary>
	/// A numeric ID string such as "12" gives 12; an ID that does not parse gives 0.
	/// </summary>
	private int _GetAchievementID( GamersNetworkAchievement achievement )
	{
		string cleanID = GetImplementationID(achievement);
		
		int resID;
		if( int.TryParse( cleanID, out resID) )
		{
			return resID;
		}
		return 0;
	}
	
	public bool IsPlayerAuthenticated()
	{
		return openFeint.isUserLoggedIn();
	}
	
	public GamersNetworkError LoadAchievements()
	{
		_LoadAchievementInfos();
		return GamersNetworkError.Success;
	}
	
	/// <summary>
	/// If GetAchievements returns null no callback fires, so GamersNetwork keeps queuing
	/// achievement reports and loads again on its timer.
	/// </summary>
	private void _LoadAchievementInfos()
	{
		AndroidJavaObject achievements = openFeint.GetAchievements();
		List< GamersNetworkAchievement > resultList = new List<GamersNetworkAchievement>();
		
		if( achievements != null )
		{
			// The Java list is read by calling size and get through JNI; each element is disposed
			// after its fields are copied.
			int count = achievements.Call< int >( "size" );
			for( int i = 0; i < count; ++i )
			{
				AndroidJavaObject curAchievement = achievements.Call< AndroidJavaObject >( "get", i );
				GamersNetworkAchievement loadedAchievement = new GamersNetworkAchievement();
				loadedAchievement.title = curAchievement.Get<string>("title");
				if( _gamersNetwork.logMessages )
				{
					Debug.Log( "GamersNetwork_OpenFeint: Achievement loaded: " + loadedAchievement.title );
				}
				// An unlocked achievement counts as 100, whatever its percentComplete holds.
				if( curAchievement.Get<bool>("isUnlocked") )
				{
					loadedAchievement._successfullyReportedPercentValue = 100;
				}
				else
				{
					loadedAchievement._successfullyReportedPercentValue = curAchievement.Get<float>("percentComplete");
				}
				// Setting openFeintID makes GetImplementationID return the same key that
				// registered achievements use.
				loadedAchievement.openFeintID = curAchievement.Call< String >( "resourceID" );
				resultList.Add( loadedAchievement );
				curAchievement.Dispose();
			}
			achievements.Dispose();
			_callbacks.achievementsLoadingSuccess( resultList );
		}
	}
	
	public GamersNetworkError ResetAchievements()
	{
		return GamersNetworkError.Success;
	}
	
	public GamersNetworkError ShowAchievements()
	{
		openFeint.LaunchAchievements();
		return GamersNetworkError.Success;
	}
	public GamersNetworkError ShowLeaderboard( GamersNetworkLeaderboard leaderboard )
	{
		if( leaderboard != null )
		{
			openFeint.LaunchDashboardWithLeaderboardID( GetImplementationID(leaderboard) );
		}
		else
		{
			openFeint.LaunchLeaderboards();
		}
		return GamersNetworkError.Success;
	}
	public void DeInitialize()
	{
		openFeint.Dispose();
	}
	/// <summary>
	/// Only a change from false to true triggers the callback; this class sets the flag back to
	/// false only in Initialize.
	/// </summary>
	public void CalledEverySecond()
	{
		// check login state
		if( !_lastLoggedInState && openFeint.isUserLoggedIn() )
		{
			_OnUserLoggedIn();
		}
	}
}
