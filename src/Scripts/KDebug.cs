/// <summary>
/// The game's debug output: KDailySign names it Debug, and nothing writes through it.
/// </summary>
public static class KDebug {
}
