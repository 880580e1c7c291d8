/*
 * A serializable leaderboard with pending, in-flight and confirmed scores, where -1 means none;
 * Report forwards to the GamersNetwork singleton, which sends or queues.
 */
using System;

[Serializable]
public class GamersNetworkLeaderboard : GamersNetworkImplementationIDs, IMemberName {
	internal long _reportScoreLater = -1;
	internal long _currentlyReportingScore = -1;
	internal long _successfullyReportedScore = -1;

	string IMemberName.MemberName {
		set {
			this.gamersNetworkID = value;
		}
	}

	public void Report( long score )
	{
		SingletonMonoBehaviour<GamersNetwork>.Instance.ReportLeaderboardScore( this, score );
	}
}
