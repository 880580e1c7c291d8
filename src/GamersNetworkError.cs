/// <summary>
/// Result of network calls; Success is zero, the default, and the others name failures.
/// </summary>
public enum GamersNetworkError {
	Success,
	UnsupportedPlatform,
	NotAvailable,
}
