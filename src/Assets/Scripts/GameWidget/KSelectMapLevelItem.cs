/*
 * One level on the map screen. OnEnable looks up its parts by id, then SetLock and Select show or
 * hide them.
 */
using UnityEngine;

///<summary>
/// 关卡地图中的一个关卡：图片、名字、选中框，未解锁时显示解锁条件和价格
///<summary>
public class KSelectMapLevelItem : KNGUIWidget {
    public UITexture levelMapTexture;
    public UILabel levelNameLabel;
    public GameObject unSelectButton;
    public GameObject buyLockButton;
    public KNGUIPriceBg priceBg;
    public UILabel priceLabel;

    private GameObject _selected;
    private GameObject _lock;
    private UILabel _descriptionLabel;

    /// <summary>
    /// A locked level shows the lock and the description and hides unSelectButton, and an unlocked
    /// one does the reverse. It relies on OnEnable having filled the private fields.
    /// </summary>
    public void SetLock (bool locked, string description) {
        _lock.SetActive (locked);
        unSelectButton.SetActive (!locked);
        _descriptionLabel.text = description;
    }

    public void Select (bool selected) {
        _selected.SetActive (selected);
    }

    public override void OnEnable () {
        base.OnEnable ();

        // The parts are looked up only after base.OnEnable has run, and this is done on every
        // enable.
        levelMapTexture = GetGOById ("levelMapTexture").GetComponent<UITexture> ();
        levelNameLabel = GetGOById ("levelNameLabel").GetComponent<UILabel> ();
        unSelectButton = GetGOById ("unSelectButton");
        buyLockButton = GetGOById ("buyLockButton");
        priceBg = GetGOById ("priceBg").GetComponent<KNGUIPriceBg> ();
        priceLabel = GetGOById ("priceLabel").GetComponent<UILabel> ();
        _selected = GetGOById ("selected");
        _lock = GetGOById ("lock");
        _descriptionLabel = GetGOById ("descriptionLabel").GetComponent<UILabel> ();
    }
}
