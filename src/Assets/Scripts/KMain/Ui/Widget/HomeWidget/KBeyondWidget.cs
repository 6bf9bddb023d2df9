/*
 * Tracks the next leaderboard player that the current game score is about to pass, and shows that
 * player's name, avatar and remaining gap. Open takes the ranking list and picks a first target.
 * Update polls every frame: while a target is active, it writes the gap to the label and to the
 * static BeyondScore. Once the score reaches the target, it plays an effect, a voice line and a
 * hide animation. After 0.7 seconds it either picks the next target through Refresh or closes when
 * the top score has been passed.
 */
using Holoville.HOTween;
using System.Collections.Generic;
using UnityEngine;

public class KBeyondWidget : KNGUIWidget {
    public static KBeyondWidget Instance;
    public static float BeyondScore;
    private UILabel _nameLabel;
    private UILabel _scoreLabel;
    private UISprite _icon;
    public static string iconName = string.Empty;

    private List<KLeaderboard.UserData> _scores;

    private int _currObjScore;
    private bool _changing;
    private float _beyondScore;
    private float _changeTS;

    public override void Open() {
        base.Open();
        Instance = this;
        _scores = KLeaderboard.Instance.ranking;
        int index = KLeaderboard.Instance.GetMyIndex();
        // Unless GetMyIndex returns 250, the entry just above the player's own becomes the first
        // target, and the player's own entry is removed from _scores so it is never picked as a
        // target.
        if (index != 250) {
            if (index > 0) {
                Set(index - 1);
            }
            _scores.RemoveAt(index);
        }
    }

    private void Refresh() {
        // If the first ranking entry has no user name, there is nothing to chase, so the widget
        // closes.
        if (KUtils.IsNullOrEmpty(KLeaderboard.Instance.ranking[0].userName)) {
            Close();
            return;
        }
        if (KGameManager.Instance != null) {
            int objScore = KGameManager.Instance.gameScore;
            // The scan expects _scores in descending highScore order and picks the upper entry of
            // the first pair that strictly brackets the score. For example, with 9000 and 7000 and
            // a game score of 8000, it picks index 0. If no pair matches, it falls back to the
            // last entry.
            for (int i = 0; i < _scores.Count - 1; i++) {
                if (_scores[i].highScore > objScore && _scores[i + 1].highScore < objScore) {
                    Set(i);
                    return;
                }
            }

            Set(_scores.Count - 1);
        }
    }

    private void Set(int index) {
        // A target is accepted only if it beats the current one and is less than 5000 above the
        // game score. For example, a game score of 3000 accepts targets up to 7999. A rejected
        // call changes nothing, which keeps a passed target from being picked again.
        if (_currObjScore < _scores[index].highScore && _scores[index].highScore < KGameManager.Instance.gameScore + 5000) {
            _changing = false;
            _nameLabel.text = _scores[index].userName;
            _currObjScore = _scores[index].highScore;

            KNGUIUtils.SetIcon(ref _icon, KNGUIUtils.GetIconByPlayerId(_scores[index].avatarID));

            iconName = KNGUIUtils.GetIconByPlayerId(_scores[index].avatarID);
            // Running tweens on this transform are killed first so the show animation does not run
            // on top of the hide animation.
            HOTween.Kill(transform);
            KAnimationEffectConfig.Instance.StartAnimationByName("beyondWidgetShow", transform);
        }
    }
    public override void OnEnable() {
        base.OnEnable();
        _nameLabel = GetGOById("nameLabel").GetComponent<UILabel>();
        _scoreLabel = GetGOById("scoreLabel").GetComponent<UILabel>();
        _icon = transform.Find("playerBg/border/icon").GetComponent<UISprite>();
    }

    private void Update() {
        if (!_changing) {
            if (KGameManager.Instance != null) {
                // A _currObjScore of 0 means no target has been accepted yet, so Refresh is
                // retried every frame until Set accepts one.
                if (_currObjScore == 0) {
                    Refresh();
                }
                else {
                    _beyondScore = _currObjScore - KGameManager.Instance.gameScore;
                    _scoreLabel.text = _beyondScore.ToString();
                    BeyondScore = _beyondScore;
                    if (KGameManager.Instance.gameScore >= _currObjScore) {
                        _changing = true;
                        _changeTS = Time.realtimeSinceStartup;
                        KNGUIUtils.ShowFX(KNGUIController.Instance.anchorTR, "beyondFX", _icon);
                        KGameSource.Instance.PlayVoice(KUser.selectPlayer, "surpass");
                        KAnimationEffectConfig.Instance.StartAnimationByName("beyondWidgetHide", transform);
                    }
                }
            }
        }
        else {
            // realtimeSinceStartup keeps the 0.7-second pause independent of Time.timeScale.
            if (Time.realtimeSinceStartup - _changeTS >= 0.7f) {
                // _scores[0] holds the highest remaining score; if the passed target was below it,
                // a new target is sought, otherwise everyone has been passed.
                if (_currObjScore < _scores[0].highScore) {
                    Refresh();
                }
                else {
                    Close();
                }
            }
        }
    }
    public override void OnDisable() {
        base.OnDisable();
    }
}
