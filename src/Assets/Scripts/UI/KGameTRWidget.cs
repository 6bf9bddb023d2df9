/*
 * In-game HUD that copies KGameManager's score and distance into their labels every frame, while
 * the pause button pauses the game only if it is not already paused.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Easing;
using Holoville.HOTween.Core;

public class KGameTRWidget : KNGUIWidget
{
  private UILabel _scoreLabel;
  private UILabel _distanceLabel;
  private GameObject _pauseButton;
  private UILabel _coinLabel;
  
  public override void Open()
  {
    base.Open();
    // Bound after base.Open has activated the object, so OnEnable has cached _pauseButton by now.
    UIEventListener.Get(_pauseButton).onClick += this.ClickPause;
  }
  private void ClickPause(GameObject button){
    if (!KGameManager.Instance.gamePaused) {
      KGameManager.Instance.PauseGame();
    }
  }
  public override void OnEnable()
  {
    base.OnEnable();
    this._scoreLabel = GetGOById("scoreLabel").GetComponent<UILabel>();
    this._pauseButton = GetGOById("pauseButton");
    this._distanceLabel = GetGOById("distanceLabel").GetComponent<UILabel>();
  }
  private void Update(){
    if (KGameManager.Instance != null) {
      _scoreLabel.text = KGameManager.Instance.gameScore.ToString();
      _distanceLabel.text = KGameManager.Instance.gameDist.ToString();
    }
  }
}
