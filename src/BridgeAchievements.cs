using UnityEngine;

/// <summary>
/// An achievement of the game: the first report that takes it to 100 shows the level's popup.
/// </summary>
[System.Serializable]
public class BridgeAchievements : GamersNetworkAchievement {
	public override void Report( float percent = 100f )
	{
		bool wasReached = this.percent >= 100;
		base.Report( percent );
		LevelController level = SingletonMonoBehaviour<LevelController>.Instance;
		if( !wasReached && this.percent >= 100 && level != null )
		{
			level.ShowAchievementPopup( this );
		}
	}
}
