// Stand-in for the namespaces that the game names in `using` but takes nothing from (Mibetix, the game's KMiniJSON).
namespace Mibetix { internal static class Namespace { } }
namespace KMiniJSON { internal static class Namespace { } }
