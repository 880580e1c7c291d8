/// <summary>
/// Pairs a query for whether setup is done with the setup call.
/// </summary>
public interface IInitializable {
    bool IsInitialized();
    void Initialize();
}
