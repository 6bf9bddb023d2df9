using UnityEngine;

/// <summary>
/// The loading screen that kLoadingController opens.
/// </summary>
public class KLoadingWidget : KNGUIWidget {
}
