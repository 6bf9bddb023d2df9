/*
 * Tracks whether the app is paused and focused through Unity's application callbacks, reachable
 * through a static Instance set in Awake.
 */
using UnityEngine;

public class KTimeManager : MonoBehaviour
{
    public static KTimeManager Instance;
    protected bool appIsPaused;
    protected bool appIsFocused;
    void Awake()
    {
        Instance = this;
        appIsPaused = false;
        appIsFocused = true;
    }

    void OnApplicationPause(bool pause)
    {
        bool wasPaused = appIsPaused;
        appIsPaused = pause;
    }

    void OnApplicationFocus(bool focus)
    {
        // When the app runs in the background, focus changes are ignored and appIsFocused keeps
        // its last value.
        if (Application.runInBackground == true)
            return;
        bool wasFocused = appIsFocused;
        appIsFocused = focus;
    }
    // Update is called once per frame
    void Update()
    {
    }

    public void OnGamePaused()
    {

    }

    public void OnGameResumed()
    {

    }
}
