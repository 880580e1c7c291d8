/*
 * A Unity singleton component that stands in front of a game-service backend for achievements and
 * leaderboards. It builds either the debug backend or the OpenFeint backend and gives it a
 * Callbacks object of delegates, through which the backend sends results back. Each registered
 * item keeps three values: pending, in flight and confirmed. Report calls send at once when the
 * system is ready; otherwise they store the value as pending. A coroutine flushes pending values
 * every third second. The success callbacks move the in-flight value to confirmed, and the failure
 * callbacks move it back to pending so the next flush sends it again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[AddComponentMenu("TordeRel/GamersNetwork")]
public class GamersNetwork : SingletonMonoBehaviour<GamersNetwork>, IGamersNetworkReporter {
	/// <summary>
	/// When true, GetImplementation builds the debug backend, which signs the player in and reports
	/// success for every call.
	/// </summary>
	public bool				useDebugImplementation = false;
	
	/// <summary>
	/// These four values are read only by the OpenFeint backend, which passes them to its Init
	/// call.
	/// </summary>
	public string OpenFeint_AppName;
	public string OpenFeint_Key;
	public string OpenFeint_Secret;
	public string OpenFeint_ID;
	
	/// <summary>
	/// Set only when the backend's Initialize returns Success.
	/// </summary>
	private bool _isInitialized;
	/// <summary>
	/// Set only on NotAvailable; after that _IsSystemAvailable stops trying to initialize again.
	/// </summary>
	private bool _noSystemAvailable = false;
	/// <summary>
	/// Achievement reports are queued, not sent, until this is true, because a report is compared
	/// against the loaded progress.
	/// </summary>
	private bool _achievementsLoaded = false;
	/// <summary>
	/// Ends the loop in _CheckEverySecond at its next check.
	/// </summary>
	private bool _isDestroying = false;
	
	/// <summary>
	/// Every public method checks this for null first and returns UnsupportedPlatform if it is.
	/// </summary>
	private IGamersNetworkImplementation _implementation;
	
	/// <summary>
	/// Both dictionaries are keyed by the backend's GetImplementationID, which is the same string
	/// the backend passes back in its callbacks.
	/// </summary>
	private Dictionary<string, GamersNetworkLeaderboard> _leaderboards;
	private Dictionary<string, GamersNetworkAchievement> _achievements;
	
	
	protected Callbacks _callbacks;
	
	/// <summary>
	/// Set by _OnPlayerAuthenticated and never cleared in this class.
	/// </summary>
	private bool _isPlayerAuthenticated = false;
	
	public bool logMessages = true;

	/// <summary>
	/// Initializing in Awake means the dictionaries and backend exist before Start launches the
	/// coroutine that reads them.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		_Initialize();
	}
	
	void Start()
	{
		StartCoroutine(_CheckEverySecond());
	}
	
	protected override void OnDestroy()
	{
		this._implementation = null;
		this._leaderboards = null;
		this._achievements = null;
		this._callbacks = null;
		
		_isDestroying = true;

		base.OnDestroy();
	}
	

	/// <summary>
	/// Every pass waits one second first, so flushes happen when count is 0, 3, 6 and so on: at
	/// about 1s, 4s and 7s. The backend is polled on every pass.
	/// </summary>
	private IEnumerator _CheckEverySecond()
	{
		int count = 0;
		while( !_isDestroying )
		{
			yield return new WaitForSeconds( 1 );
			if( (count%3) == 0 )
			{
				_ReportWaitingAchievements();
				_ReportWaitingLeaderboards();
			}
			if( _implementation != null )
			{
				_implementation.CalledEverySecond();
			}
			++count;
		}
	}
	
	/// <summary>
	/// If the player is signed in but achievements are not loaded, loading is requested again
	/// before the pending values are sent.
	/// </summary>
	private void _ReportWaitingAchievements()
	{
		// A failed load is tried again, since achievement reports wait for it.
		if( _isPlayerAuthenticated && !_achievementsLoaded )
		{
			_implementation.LoadAchievements();
		}
		// Only item fields change inside the loop, not the dictionary, so the enumeration stays
		// valid.
		foreach( KeyValuePair<string, GamersNetworkAchievement> pair in _achievements )
		{
			if( pair.Value._reportPercentValueLater >= 0 )
			{
				// Taken off first, so it is compared with the in-flight or confirmed value, not with itself.
				float percent = pair.Value._reportPercentValueLater;
				pair.Value._reportPercentValueLater = -1;
				ReportAchievement( pair.Value, percent );
			}
		}
	}
	
	private void _ReportWaitingLeaderboards()
	{
		foreach( KeyValuePair<string, GamersNetworkLeaderboard> pair in _leaderboards )
		{
			// A pending score of 0 still counts, because -1 is the marker for "nothing pending".
			if( pair.Value._reportScoreLater >= 0 )
			{
				// No clearing is needed here, because ReportLeaderboardScore either clears the
				// pending score when it sends or stores it again.
				ReportLeaderboardScore( pair.Value, pair.Value._reportScoreLater );
			}
		}
	}
	
	private GamersNetworkError _Initialize()
	{
		// Once initialization has succeeded, later calls do nothing, so _IsSystemAvailable can
		// call this freely.
		if( _isInitialized )
		{
			return GamersNetworkError.Success;
		}
		
		// A retry keeps what was registered and queued before.
		if( this._leaderboards == null )
		{
			this._leaderboards = new Dictionary<string, GamersNetworkLeaderboard>();
			this._achievements = new Dictionary<string, GamersNetworkAchievement>();
		}
		// Every call that gets this far creates a fresh backend, which replaces any earlier one.
		this._implementation = GetImplementation();
		if( this._implementation == null )
		{
			return GamersNetworkError.UnsupportedPlatform;
		}
	
		// The callbacks must exist before Initialize, because the debug backend calls them
		// synchronously from inside it.
		_SetCallbacks();
	
		// Any error other than Success or NotAvailable leaves both flags false, so the next
		// availability check tries again.
		GamersNetworkError error = _implementation.Initialize( this._callbacks );
		if( error == GamersNetworkError.Success )
			_isInitialized = true;
		if( error == GamersNetworkError.NotAvailable )
			_noSystemAvailable = true;
		return error;
	}
	
	
	private void _SetCallbacks()
	{
		_callbacks = new Callbacks();
		_callbacks.playerAuthenticated = _OnPlayerAuthenticated;
		_callbacks.reportLeaderboardSuccess = _OnReportLeaderboardSuccess;
		_callbacks.reportLeaderboardFailed = _OnReportLeaderboardFailed;
		_callbacks.reportAchievementSuccess = _OnReportAchievementSuccess;
		_callbacks.reportAchievementFailed = _OnReportAchievementFailed;
		_callbacks.achievementsLoadingFailed = _OnAchievementsLoadingFailed;
		_callbacks.achievementsLoadingSuccess = _OnAchievementsLoadingSuccess;
	}
	
	private IGamersNetworkImplementation GetImplementation()
	{
		if( useDebugImplementation )
			return new GamersNetworkImplementation_Debug();
		return new GamersNetworkImplementation_OpenFeint( this );
	}
	
	
	
	/// <summary>
	/// The order is: backend check, log, availability (which may start initialization), then send
	/// or queue. A queued score returns Success.
	/// </summary>
	public GamersNetworkError ReportLeaderboardScore( GamersNetworkLeaderboard leaderboard, long score )
	{
		if( _implementation == null )
		{
			return GamersNetworkError.UnsupportedPlatform;
		}
		if( logMessages )
		{
			Debug.Log( String.Format( "GamersNetwork: ReportLeaderboardScore {0} at {1}", leaderboard.gamersNetworkID, score ) );
		}
		if( !_IsSystemAvailable() )
		{
			return GamersNetworkError.NotAvailable;
		}
		if( _CanReportNow() )
		{
			leaderboard._reportScoreLater = -1;
			// Remembered so the success callback can mark it confirmed, or the failure callback
			// can put it back as pending.
			leaderboard._currentlyReportingScore = score;
			return _implementation.ReportLeaderboardScore( leaderboard, score );
		}
		else
		{
			leaderboard._reportScoreLater = score;
		}
		return GamersNetworkError.Success;
	}
	
	private void _CheckIsRegisteredLeaderboard( GamersNetworkLeaderboard leaderboard )
	{
		// ContainsValue scans every stored value, so this costs time in proportion to the number
		// of registered items.
		if( this._leaderboards == null || !this._leaderboards.ContainsValue( leaderboard ) )
		{
			Debug.LogError( "GamersNetwork: unregistered leaderboard " + leaderboard.gamersNetworkID );
		}
	}
	
	private void _CheckIsRegisteredAchievement( GamersNetworkAchievement achievement )
	{
		if( this._achievements == null || !this._achievements.ContainsValue( achievement ) )
		{
			Debug.LogError( "GamersNetwork: unregistered achievement " + achievement.gamersNetworkID );
		}
	}
	
	/// <summary>
	/// Registering the same backend ID again replaces the stored object but keeps its confirmed
	/// percent. For example, if loading set 40 on an object and the game then registers its own
	/// object with that ID, the new object starts at 40. Pending and in-flight values of the
	/// replaced object are not carried over.
	/// </summary>
	public void RegisterAchievement( GamersNetworkAchievement achievement )
	{
		if( this._implementation == null )
		{
			return;
		}
		string cleanID = this._implementation.GetImplementationID( achievement );
		
		GamersNetworkAchievement registeredAchievement;
		if( _achievements.TryGetValue( cleanID, out registeredAchievement ) )
		{
			_achievements.Remove( cleanID );
			achievement._successfullyReportedPercentValue = registeredAchievement._successfullyReportedPercentValue;
		}
		
		_achievements.Add( cleanID, achievement );
	}
	public GamersNetworkAchievement[] GetAchievements()
	{
		// Returns a snapshot copy in dictionary enumeration order; later registrations do not
		// change it.
		GamersNetworkAchievement[] result = new GamersNetworkAchievement[this._achievements.Count];
		this._achievements.Values.CopyTo( result, 0 );
		return result;
	}
	public void RegisterLeaderboard( GamersNetworkLeaderboard leaderboard )
	{
		if( this._implementation == null )
		{
			return;
		}
		// Dictionary.Add throws on a duplicate key, so unlike achievements a leaderboard ID can be
		// registered only once.
		_leaderboards.Add( this._implementation.GetImplementationID( leaderboard ), leaderboard );
	}
	
	/// <summary>
	/// Percent is on a 0–100 scale, as the log divides it by 100 for the P format. For example,
	/// with 50 confirmed, reporting 40 is skipped and reporting 75 is sent, with 75 put in flight.
	/// While the system is not ready, each call overwrites the pending value, even with a lower
	/// number.
	/// </summary>
	public GamersNetworkError ReportAchievement( GamersNetworkAchievement achievement, float percent )
	{
		if( this._implementation == null )
		{
			return GamersNetworkError.UnsupportedPlatform;
		}
		if( logMessages )
		{
			Debug.Log( String.Format( "GamersNetwork: ReportAchievement {0} at {1:P}", achievement.gamersNetworkID, percent / 100 ) );
		}
		if( !_IsSystemAvailable() )
		{
			return GamersNetworkError.NotAvailable;
		}
		if( _CanReportNow() && _achievementsLoaded )
		{
			// achievement.percent gives the pending value, else the in-flight value, else the
			// confirmed value, so only a strictly higher value is sent.
			if( percent > achievement.percent )
			{
				achievement._currentlyReportingPercentValue = percent;
				achievement._reportPercentValueLater = -1;
				return _implementation.ReportAchievement( achievement, percent );
			}
			else
			{
				if( logMessages )
				{
					Debug.Log( String.Format( "GamersNetwork: skipped because achievement {0} is already at {1:P}"
						, achievement.gamersNetworkID, achievement.percent / 100 ) );
				}
			}
		}
		else
		{
			achievement._reportPercentValueLater = percent;
		}
		return GamersNetworkError.Success;
	}
	
	public GamersNetworkError ResetAchievements()
	{
		if( this._implementation == null )
		{
			return GamersNetworkError.UnsupportedPlatform;
		}
		if( logMessages )
		{
			Debug.Log( "GamersNetwork: ResetAchievements()" );
		}
		if( !_IsSystemAvailable() )
		{
			return GamersNetworkError.NotAvailable;
		}
		// Local progress is cleared only if the backend reports success.
		GamersNetworkError error = _implementation.ResetAchievements();
		if( error == GamersNetworkError.Success )
		{
			foreach( KeyValuePair< string, GamersNetworkAchievement > pair in _achievements )
			{
				pair.Value._Reset();
			}
		}
		return error;
	}
	
	/// <summary>
	/// When _Initialize fails with an error other than NotAvailable, this returns true while
	/// _isInitialized stays false, so callers then queue their reports through _CanReportNow.
	/// </summary>
	private bool _IsSystemAvailable()
	{
		if( _isInitialized )
		{
			return true;
		}
		if( _noSystemAvailable )
		{
			return false;
		}
		_Initialize();
		return !_noSystemAvailable;
	}
	
	/// <summary>
	/// Postpones until initialization has succeeded and the player is signed in.
	/// </summary>
	private bool _CanReportNow()
	{
		if( !_isInitialized || !isPlayerAuthenticated )
		{
			if( logMessages )
			{
				Debug.Log( "GamersNetwork: player not authenticated, postponing report" );
			}
			return false;
		}
		return true;
	}
	
	public bool isPlayerAuthenticated
	{
		get
		{
			return _isPlayerAuthenticated;
		}
	}
	
	protected GamersNetworkLeaderboard _GetLeaderboard( string implementationID )
	{
		GamersNetworkLeaderboard result;
		// For an unknown ID this logs an error and returns null, and every callback checks for
		// null before using the result.
		if( !_leaderboards.TryGetValue( implementationID, out result ) )
		{
			Debug.LogError( "GamersNetwork: Unknown leaderboard with implementation ID: " + implementationID );
		}
		return result;
	}
	
	protected GamersNetworkAchievement _GetAchievement( string implementationID )
	{
		GamersNetworkAchievement result;
		if( !_achievements.TryGetValue( implementationID, out result ) )
		{
			Debug.LogError( "GamersNetwork: Unknown achievement with implementation ID: " + implementationID );
		}
		return result;
	}
	
	public GamersNetworkError ShowAchievements()
	{
		if( this._implementation == null )
		{
			return GamersNetworkError.UnsupportedPlatform;
		}
		if( logMessages )
		{
			Debug.Log( "GamersNetwork: ShowAchievements()" );
		}
		if( !_IsSystemAvailable() )
		{
			return GamersNetworkError.NotAvailable;
		}
		return _implementation.ShowAchievements();
	}
	public GamersNetworkError ShowLeaderboard( GamersNetworkLeaderboard leaderboard = null )
	{
		if( this._implementation == null )
		{
			return GamersNetworkError.UnsupportedPlatform;
		}
		if( logMessages )
		{
			Debug.Log( "GamersNetwork: ShowLeaderboard( " + (leaderboard!=null?leaderboard.gamersNetworkID:null) + " ) " );
		}
		if( !_IsSystemAvailable() )
		{
			return GamersNetworkError.NotAvailable;
		}
		return _implementation.ShowLeaderboard( leaderboard );
	}
	
	
	// Callbacks
	
	private void _OnPlayerAuthenticated()
	{
		if( logMessages )
		{
			Debug.Log( "GamersNetwork: PlayerAuthenticated" );
		}
		// Only the first authentication starts loading achievements; the OpenFeint backend may
		// call this again on each login, and those calls are ignored.
		if( !_isPlayerAuthenticated )
		{
			_isPlayerAuthenticated = true;
				this._implementation.LoadAchievements();
		}
	}
	
	private void _OnReportLeaderboardFailed( String leaderboardID )
	{
		GamersNetworkLeaderboard leaderboard = _GetLeaderboard( leaderboardID );
		if( leaderboard != null )
		{
			Debug.LogError( "GamersNetwork: ReportLeaderboardFailed: " + leaderboard.gamersNetworkID );
			// The in-flight score becomes pending, so the next flush three seconds later sends it
			// again.
			leaderboard._reportScoreLater = leaderboard._currentlyReportingScore;
			leaderboard._currentlyReportingScore = -1;
		}
	}
	private void _OnReportLeaderboardSuccess( String leaderboardID )
	{
		GamersNetworkLeaderboard leaderboard = _GetLeaderboard( leaderboardID );
		if( leaderboard != null )
		{
			if( logMessages )
				Debug.Log( "GamersNetwork: ReportLeaderboardSuccess: " + leaderboard.gamersNetworkID );
			// Nothing here compares scores, so the last score confirmed is kept even if it is
			// lower than an earlier one.
			leaderboard._successfullyReportedScore = leaderboard._currentlyReportingScore;
			leaderboard._currentlyReportingScore = -1;
		}
	}
	
	private void _OnReportAchievementFailed( String achievementID )
	{
		GamersNetworkAchievement achievement = _GetAchievement( achievementID );
		if( achievement != null )
		{
			Debug.LogError( "GamersNetwork: ReportAchievementFailed: " + achievement.gamersNetworkID );
			// The in-flight percent goes back to pending, and the next flush sends it only if it
			// is still higher than the confirmed value.
			achievement._reportPercentValueLater = achievement._currentlyReportingPercentValue;
			achievement._currentlyReportingPercentValue = -1;
		}
	}
	private void _OnReportAchievementSuccess( String achievementID )
	{
		GamersNetworkAchievement achievement = _GetAchievement( achievementID );
		if( achievement != null )
		{
			if( logMessages )
			{
				Debug.Log( "GamersNetwork: ReportAchievementSuccess: " + achievement.gamersNetworkID );
			}
			achievement._successfullyReportedPercentValue = achievement._currentlyReportingPercentValue;
			achievement._currentlyReportingPercentValue = -1;
			// Clearing pending here drops any value queued while this report was in flight.
			achievement._reportPercentValueLater = -1;
		}
	}
	
	private void _OnAchievementsLoadingFailed()
	{
		Debug.LogError( "GamersNetwork: Failed to load achievements" );
		// Leaves reports queued, since ReportAchievement waits for this flag; the timer loads again.
		_achievementsLoaded = false;
	}
	
	private void _OnAchievementsLoadingSuccess( List< GamersNetworkAchievement > achievements )
	{
		// Items the game already registered get the loaded confirmed percent and title; unknown
		// IDs are registered as new items, so GetAchievements also lists them.
		foreach( GamersNetworkAchievement loadedAchievement in achievements )
		{
			string cleanID = this._implementation.GetImplementationID( loadedAchievement );
			GamersNetworkAchievement definedAchievement = _GetAchievement( cleanID );
			if( logMessages )
			{
				Debug.Log( "Achievement loaded: " + cleanID + " title: " + loadedAchievement.title + " percent: " + loadedAchievement._successfullyReportedPercentValue );
			}
			if( definedAchievement != null )
			{
				definedAchievement._successfullyReportedPercentValue = loadedAchievement._successfullyReportedPercentValue;
				definedAchievement.title = loadedAchievement.title;
			}
			else
			{
				RegisterAchievement( loadedAchievement );
			}
		}
		// Set only after the merge, so reports that run afterwards are compared against the loaded
		// progress.
		_achievementsLoaded = true;
	}
	
	/// <summary>
	/// A backend holds this object and calls these delegates, passing its own ID for the item
	/// concerned.
	/// </summary>
	public class Callbacks
	{
		public Action playerAuthenticated;
		public Action< String > reportLeaderboardSuccess;
		public Action< String > reportLeaderboardFailed;
		public Action< String > reportAchievementSuccess;
		public Action< String > reportAchievementFailed;
		public Action< List< GamersNetworkAchievement > > achievementsLoadingSuccess;
		public Action achievementsLoadingFailed;
	}
}
