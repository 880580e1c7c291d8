/// <summary>
/// One gamers network service behind GamersNetwork. It answers through the callbacks given to
/// Initialize, keyed by the IDs that GetImplementationID returns.
/// </summary>
public interface IGamersNetworkImplementation : IGamersNetworkReporter {
	GamersNetworkError Initialize( GamersNetwork.Callbacks callbacks );
	string GetImplementationID( GamersNetworkImplementationIDs implementationIDs );
	GamersNetworkError LoadAchievements();
	void CalledEverySecond();
}
