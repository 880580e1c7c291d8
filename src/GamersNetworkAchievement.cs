/*
 * A serializable achievement that keeps its progress on a 0–100 scale in three fields: pending, in
 * flight and confirmed, with -1 meaning none. percent returns the most recent of these. Report
 * forwards to the GamersNetwork singleton, which sends the value or queues it.
 */
using UnityEngine;

[System.Serializable]
public class GamersNetworkAchievement : GamersNetworkImplementationIDs, IMemberName {
	internal float _reportPercentValueLater = -1;
	internal float _currentlyReportingPercentValue = -1;
	internal float _successfullyReportedPercentValue = -1;
	
	string IMemberName.MemberName {
		set {
			gamersNetworkID = value;
		}
	}
	
	internal void _Reset()
	{
		_reportPercentValueLater = -1;
		_currentlyReportingPercentValue = -1;
		_successfullyReportedPercentValue = -1;
	}
	
	/// <summary>
	/// For example, pending -1, in flight 80 and confirmed 50 gives 80. When all three are -1, the
	/// result is -1.
	/// </summary>
	public float percent {
		get {
			if( _reportPercentValueLater >= 0 )
			{
				return _reportPercentValueLater;
			}
			else if( _currentlyReportingPercentValue >= 0 )
			{
				return _currentlyReportingPercentValue;
			}
			else
			{
				return _successfullyReportedPercentValue;
			}
		}
	}
	
	public string title { get; internal set; }
	
	public virtual void Report( float percent = 100f )
	{
		SingletonMonoBehaviour<GamersNetwork>.Instance.ReportAchievement( this, percent );
	}
}
