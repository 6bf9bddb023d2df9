using System;
using UnityEngine;
using Holoville.HOTween;
/// <summary>
/// K distance widget.
/// </summary>
public class KDistanceWidget : KNGUIWidget
{
    /// <summary>
    /// The instance.
    /// </summary>
    public static KDistanceWidget Instance;
    /// <summary>
    /// The _curr dis.
    /// </summary>
    int _currDis;
    /// <summary>
    /// The _is change.
    /// </summary>
    bool _isChange;

    /// <summary>
    /// The _change T.
    /// </summary>
    float _changeTS;
    /// <summary>
    /// The distance label.
    /// </summary>
    UILabel _distanceLabel;
    #region implemented abstract members of KNGUIWidget

    /// <summary>
    /// Open this instance.
    /// </summary>
    public override void Open()
    {
        base.Open();
        // Other code can reach the open widget through Instance.
        Instance = this;
    }
    /// <summary>
    /// Show the specified distance.
    /// </summary>
    /// <param name="distance">Distance.</param>
    private void Show(int distance)
    {
        _distanceLabel.text = distance.ToString();
        // Stops tweens on this transform so a new show does not run on top of a running hide.
        Holoville.HOTween.HOTween.Kill(transform);
        // The int overload excludes the upper bound, so rand is 1 to 5, picking one of five clips.
        int rand = UnityEngine.Random.Range(1, 6);
        string soundName = "lirui_cool"+rand.ToString();
        KSoundManager.PlayAudio((AudioClip)Resources.Load(KNGUIUtils.UISoundPath + soundName));
        KAnimationEffectConfig.Instance.StartAnimationByName("distanceWidgetShow", transform);
    }
    /// <summary>
    /// Hide this instance.
    /// </summary>
    private void Hide()
    {
        // Past the last configured milestone the widget closes instead of hiding.
        if (KGameManager.Instance.gameDist > KDistanceWidgetCfg.Instance.distance[KDistanceWidgetCfg.Instance.distance.Length - 1])
        {
            Close();
            return;
        }
        // Clearing the flag lets Update look for the next milestone.
        _isChange = false;
        KAnimationEffectConfig.Instance.StartAnimationByName("distanceWidgetHide", transform);
    }
    #endregion
    #region implemented abstract members of KNGUIWidget

    /// <summary>
    /// Raises the enable event.
    /// </summary>
    public override void OnEnable()
    {
        base.OnEnable();
        _distanceLabel = GetGOById("distanceLabel").GetComponent<UILabel>();
    }
    #endregion
    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update()
    {
        // Polled every frame. Only a gameDist exactly equal to a configured milestone shows the
        // widget.
        if (!_isChange)
        {
            if (KGameManager.Instance)
            {
                int i = 0;
                while (i < KDistanceWidgetCfg.Instance.distance.Length)
                {
					if (KGameManager.Instance.gameDist == KDistanceWidgetCfg.Instance.distance [i])
                    {
                        _currDis = KDistanceWidgetCfg.Instance.distance[i];
                        Show(_currDis);
                        _changeTS = Time.realtimeSinceStartup;
                        _isChange = true;
                        break;
                    }
                    else
                    {
                        i++;
                    }
                }
            }
        } else
			if (Time.realtimeSinceStartup - _changeTS >= 2.2f) {
				// After 2.2 s of real time, which ignores timeScale, the widget hides while
				// gameDist is within the last milestone and closes beyond it.
				if (KGameManager.Instance.gameDist <= KDistanceWidgetCfg.Instance.distance [KDistanceWidgetCfg.Instance.distance.Length - 1]) {
					Hide ();
				} else {
					Close ();
				}
			}
    }
    /// <summary>
    /// Raises the disable event.
    /// </summary>
    public override void OnDisable()
    {
        base.OnDisable();
    }
}
