using UnityEngine;
using System.Reflection;

/// <summary>
/// The game's leaderboards. Start names each field's leaderboard after the field and registers it
/// with GamersNetwork.
/// </summary>
[AddComponentMenu("TordeRel/Bridge/Leaderboards")]
public class Leaderboards : SingletonMonoBehaviour<Leaderboards>
{
    public GamersNetworkLeaderboard Overall = new GamersNetworkLeaderboard();

    void Start()
    {
        foreach (FieldInfo field in GetType().GetFields())
        {
            GamersNetworkLeaderboard leaderboard = field.GetValue(this) as GamersNetworkLeaderboard;
            if (leaderboard != null)
            {
                ((IMemberName)leaderboard).MemberName = field.Name;
                SingletonMonoBehaviour<GamersNetwork>.Instance.RegisterLeaderboard(leaderboard);
            }
        }
    }
}
