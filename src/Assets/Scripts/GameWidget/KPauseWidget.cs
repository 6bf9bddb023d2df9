/*
 * Pause overlay with continue and exit buttons; exit and its title are shown only when
 * KUser.gameGuided is true. Continue closes the overlay and opens KContinueWidget; exit pauses the
 * game, breaks the current mode, jumps to KMainWidget and clears directlySwitchLevel.
 */
using UnityEngine;
///<summary>
/// 游戏暂停界面
///<summary>
public class KPauseWidget : KNGUIWidget {

    GameObject _shield;

    GameObject _continueButton;

    GameObject _exitButton;

    GameObject _exitTitle;

    public override void Open() {
        base.Open();

        _exitButton.SetActive (KUser.gameGuided);
        _exitTitle.SetActive (KUser.gameGuided);

        UIEventListener.Get(_continueButton).onClick += ClickContinue;
        UIEventListener.Get(_exitButton).onClick += ClickExit;

    }

    #region UI 事件
    public void ClickContinue(GameObject button) {
        Close();

        KNGUIController.Instance.CreateWidget("KContinueWidget", false, true);

    }

    public void ClickExit(GameObject button) {
        Close();

        KGameManager.Instance.PauseGame();
        KIGameMode.Instance.BreakGame();

        KNGUIUtils.Instance.JumpToMain("KMainWidget");

        // directlySwitchLevel is cleared only when a KGameTempData instance exists.
        if(KGameTempData.Instance != null)
    	{
    		KGameTempData.Instance.directlySwitchLevel = false;
    	}
    }
    #endregion

    //编辑器呢利用反射调用GetComponentsInChildren时会调用这个方法
    public override void OnEnable() {
        base.OnEnable();

        _shield = GetGOById("shield");
        _continueButton = GetGOById("continueButton");
        _exitButton = GetGOById("exitButton");
        _exitTitle = GetGOById("exitTitle");
    }
}
