/*
 * Plays a 3, 2, 1, go countdown before play resumes. Open plays the first sound, starts the first
 * animation on the time label and subscribes AnimCompleted to the static
 * KAnimationEffect.OnAnimationCompleted event; each finished countdown animation advances the
 * count, and Close unsubscribes.
 */
using Holoville.HOTween;
using System;
using UnityEngine;

public class KContinueWidget : KNGUIWidget
{
    private UILabel _timeLabel;
    private GameObject _go;
    private int time = 3;
    private string animName = "CountDown";
    #region implemented abstract members of KNGUIWidget
    public override void Open()
    {
        base.Open();
		KSoundManager.PlayAudio(KNGUIUtils.UISoundPath + time);
        KAnimationEffectConfig.Instance.StartAnimationByName(animName, _timeLabel.transform);
        KAnimationEffect.OnAnimationCompleted += AnimCompleted;
    }
    #endregion
    /// <summary>
    /// Unsubscribing matters because the event is static and would keep calling a closed widget.
    /// </summary>
    public override void Close()
    {
        KAnimationEffect.OnAnimationCompleted -= AnimCompleted;
        if (KGameManager.Instance.gamePaused)
        {
            KGameManager.Instance.PauseGame();
        }
        base.Close();
    }
    /// <summary>
    /// Other animations raise this event too, so only animName counts. time goes to 2 and 1 (new
    /// digit), then 0 (label hidden, go shown), then -1 closes, so four animations run in all.
    /// </summary>
    public void AnimCompleted(string anim) {
        if (anim.Equals (animName)) {
            time--;
            if (time == 0) {
                _timeLabel.gameObject.SetActive(false);
                _go.SetActive(true);
                KAnimationEffectConfig.Instance.StartAnimationByName(animName, _go.transform);
				KSoundManager.PlayAudio(KNGUIUtils.UISoundPath + "go");
            } else if (time == -1) {
                Close();
            } else {
				KSoundManager.PlayAudio(KNGUIUtils.UISoundPath + time);
                _timeLabel.text = time.ToString();
                _timeLabel.transform.localScale = Vector3.one;
                KAnimationEffectConfig.Instance.StartAnimationByName(animName, _timeLabel.transform);
            }
        }
    }


    #region implemented abstract members of KNGUIWidget
    public override void OnEnable()
    {
        base.OnEnable();
        _timeLabel = GetGOById("timeLabel").GetComponent<UILabel>();
        _go = transform.Find("go").gameObject;
    }
    #endregion
}
