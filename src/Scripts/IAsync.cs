/// <summary>
/// A request that finishes later: done, and its error if it failed.
/// </summary>
public interface IAsync {
	/// <summary>
	/// Callers poll this; error then tells whether the request failed.
	/// </summary>
	bool isDone { get; }
	string error { get; }
}
