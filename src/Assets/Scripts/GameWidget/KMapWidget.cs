/*
 * Builds a scrollable list of level entries from KLevelManager's level array, tracks which
 * unlocked level is selected and lets the player buy locked ones. Open creates the top and bottom
 * bars before base.Open and then fills the grid, so OpenCompleted can hook the bottom bar's return
 * and start buttons; Close unhooks them and closes both bars. Each item's buttons are renamed to
 * its level name, which is how ClickSelect and ClickUnLock map a click back to an array index. A
 * purchase subscribes BuyCallback to KUINetwork.Callback, and a successful result unlocks the
 * bought level and selects it.
 */
using UnityEngine;

///<summary>
/// NGUI 动态创建关卡地图
///</summary>
public class KMapWidget : KNGUIWidget {
    public static KMapWidget instance;
    private UIScrollView _normalMapScrollView;
    private UIGrid _nomalMapGrid;

    private KTopWidget _topWidget;
    private KBottomWidget _bottomWidget;

    //当前选中的关卡编号
    private int _currentSelect = -1;

    //当前购买关卡编号
    private int _currentBuyIndex = -1;

    //关卡信息数组
    private KLevel[] _levels;

    //关卡 item 数组
    private KSelectMapLevelItem[] _mapLevelItems;

    public override void Open () {
        // Both bars are created here because OpenCompleted and Close dereference _bottomWidget and
        // _topWidget.
        _topWidget = KNGUIController.Instance.CreateWidget ("KTopWidget", false, true) as KTopWidget;
        _bottomWidget = KNGUIController.Instance.CreateWidget ("KBottomWidget", false, true) as KBottomWidget;

        base.Open ();

        // _nomalMapGrid is set in OnEnable, which has to run before Open.
        CreateNormalMapLevelItems (_nomalMapGrid.transform);
    }

    public override void OpenCompleted () {
        base.OpenCompleted ();

        // Close removes these same two handlers.
        UIEventListener.Get (_bottomWidget.returnButton).onClick += ClickReturn;
        UIEventListener.Get (_bottomWidget.startButton).onClick += ClickStart;
    }

    // 创建普通地图的 item
    private void CreateNormalMapLevelItems (Transform grid) {
        // Clearing the grid first means a second call rebuilds the list instead of appending to
        // the old items.
        KNGUIUtils.DestroyChildren (grid);

        if (KLevelManager.Instance) {
            _levels = KLevelManager.Instance.levels;

            // An empty or missing level list returns before _mapLevelItems is allocated, so Select
            // and RefreshNormalMap see no new items.
            if (_levels == null || _levels.Length == 0) {
                return;
            }

            _mapLevelItems = new KSelectMapLevelItem[_levels.Length];

            for (int i = 0; i < _levels.Length; i++) {
                KSelectMapLevelItem item = KNGUIController.Instance.CreateWidget ("KSelectMapLevelItem", false, true) as KSelectMapLevelItem;

                _mapLevelItems[i] = item;

                KNGUIUtils.SetTexture (ref item.levelMapTexture, _levels[i].iconName, true);

                item.levelMapTexture.MakePixelPerfect ();

                // 设置关卡解锁状态
                item.SetLock (!_levels[i].unLocked, _levels[i].description);

                //设置解锁关卡的价格
                if (!_levels[i].unLocked) {
                    // Locked level i is priced by shop product 1099 + i; for example level index 2
                    // uses product 1101, and ClickUnLock buys by the same formula.
                    KShopProduct product = KShop.Instance.GetProductByID (1099 + i);
                    item.priceBg.SetMoneyType (product.currMoneyType);
                    item.priceLabel.text = product.currentPrice.ToString ();
                }

                item.levelNameLabel.text = _levels[i].displayName;

                // The item object and both its buttons carry the level name, and the click
                // handlers read that name back to find the level.
                item.transform.name = _levels[i].levelName;
                item.transform.parent = grid;

                item.unSelectButton.name = _levels[i].levelName;
                item.buyLockButton.name = _levels[i].levelName;

                UIEventListener.Get (item.unSelectButton).onClick += ClickSelect;
                UIEventListener.Get (item.buyLockButton).onClick += ClickUnLock;
            }

            // Restores the highlight for the stored loadLevelName once every item exists.
            Select (KLevelManager.Instance.loadLevelName);
        }
    }

    public override void Close () {
        // Removes the handlers added in OpenCompleted before the bars close.
        UIEventListener.Get (_bottomWidget.returnButton).onClick -= ClickReturn;
        UIEventListener.Get (_bottomWidget.startButton).onClick -= ClickStart;

        _bottomWidget.Close ();
        _topWidget.Close ();

        base.Close ();
    }

    #region  ui event
    //游戏开始按钮功能
    private void ClickStart (GameObject button) {
        Close ();
        KNGUIController.Instance.CreateWidget ("KItemWidget", false, true);
        KSoundManager.PlayAudio (KNGUIUtils.UISoundPath + "UIShake");

        // The shop entry for KUser.selectPlayer supplies the id sent in the select packet.
        KShopPlayer playerShopItem = KShop.Instance.GetPlayer (KUser.selectPlayer);
        KUINetwork.Select (KPacketSelect.SelectType.Player, playerShopItem.id);
    }

    //选择关卡
    private void ClickSelect (GameObject button) {
        string name = button.name.ToString ();

        // A nameless button falls back to the level already stored in KLevelManager.
        if (name == string.Empty) {
            Select (KLevelManager.Instance.loadLevelName);
            return;
        }

        Select (name);
    }

    //解锁关卡
    private void ClickUnLock (GameObject button) {
        if (_mapLevelItems != null && _mapLevelItems.Length > 0) {

            for (int i = 0; i < _mapLevelItems.Length; i++) {

                // Linear search by button name; the first match sets _currentBuyIndex, and with no
                // match it keeps its previous value.
                if (_mapLevelItems[i].buyLockButton.name.ToString ().Equals (button.name.ToString ())) {
                    _currentBuyIndex = i;
                    break;
                }
            }
        }

        // Subscribe before sending the request; BuyCallback removes itself when the result
        // arrives.
        KUINetwork.Callback += BuyCallback;
        KUINetwork.Buy (KPacketBuy.BuyType.Revive, KShop.Instance.GetProductByID (1099 + _currentBuyIndex));
    }
    #endregion

    ///<summary>
    /// 选择关卡
    ///<summary>
    private void Select (string levelName) {
        //遍历所有已创建的关卡 item
        if (_mapLevelItems != null && _mapLevelItems.Length > 0) {

            //防止关卡超出数组越界
            for (int i = 0; i < _mapLevelItems.Length; i++) {

                // Locked items are skipped entirely, so they are neither highlighted nor cleared
                // and never become _currentSelect.
                if (!_levels[i].unLocked) {
                    continue;
                }

                //匹配关卡名字
                if (_mapLevelItems[i].unSelectButton.name.Equals (levelName)) {
                    _mapLevelItems[i].Select (true);
                    _currentSelect = i;
                } else {
                    _mapLevelItems[i].Select (false);
                }
            }

            // The name is stored even when no unlocked item matched it.
            KLevelManager.Instance.loadLevelName = levelName;
        }
    }

    private void Refresh () {
        RefreshNormalMap (_currentBuyIndex);
    }

    private void RefreshNormalMap (int index) {
        // Index -1 means nothing was bought yet, so nothing is refreshed.
        if (_mapLevelItems != null && _mapLevelItems.Length > 0 && index != -1 && _levels.Length > 0) {
            // Unlocking the data first makes SetLock read the new state and lets Select stop
            // skipping this index.
            _levels[index].UnlockLevel ();

            _mapLevelItems[index].SetLock (!_levels[index].unLocked, _levels[index].description);

            Select (_levels[index].levelName);
        }
    }

    private void RefreshOtherMap (int index) {
    }

    void BuyCallback (bool result) {
        // Removing the handler first means a later network callback cannot run this purchase's
        // refresh again.
        KUINetwork.Callback -= BuyCallback;

        if (result) {
            Refresh ();
        }
    }

    // 创建其它地图的 item
    private void CreateOtherMapLevelItems (Transform grid) {

    }

    // 这个方法会在创建时调用
    public override void OnEnable () {
        base.OnEnable ();

        // Both lookups are by child path under this widget; CreateNormalMapLevelItems needs the
        // grid found here.
        _normalMapScrollView = transform.Find ("ScrollView").GetComponent<UIScrollView> ();
        _nomalMapGrid = transform.Find ("ScrollView/Grid").GetComponent<UIGrid> ();
    }
}
