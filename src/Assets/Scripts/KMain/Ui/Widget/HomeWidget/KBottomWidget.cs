/*
 * Runs the bottom bar of the home screen. OnEnable resolves every child element by id or path and
 * then registers the static Instance. OpenCompleted subscribes five click handlers, and Close
 * removes the same five. Other code shows or hides the buy, red button, share, life and rank-award
 * elements through the Show and Hide methods. Update copies KUser.gameLife into the life label and
 * sprite every frame, and switches to KLife's text when no lives remain.
 */
using UnityEngine;

public class KBottomWidget : KNGUIWidget {
    /// <summary>
    /// Assigned at the end of OnEnable, so it points at the most recently enabled instance.
    /// </summary>
    public static KBottomWidget Instance;

    /// <summary>
    /// These public references are overwritten by the lookups in OnEnable, so any values set in the
    /// inspector are replaced.
    /// </summary>
    public GameObject returnButton;
    public GameObject startButton;
    public GameObject shareButton;
    public GameObject shareLabel;
    public GameObject inviteButton;
    public GameObject inviteLabel;
    public GameObject inviteTitle;
    public GameObject feedbackButton;
    public GameObject feedbackTitle;
    public GameObject aboutButton;
    public GameObject aboutTitle;
    public GameObject settingsButton;
    public GameObject parentCButton;

    public GameObject labelBg;
    public UILabel addLabel;

    public GameObject buyButton;
    public KNGUIPriceBg priceBg;
    public UILabel priceLabel;

    public GameObject redButton;
    public UILabel redButtonLabel;

    public GameObject lifeBg;
    public UILabel lifeLabel;
    public UILabel aboutBuyFullLabel;
    public UISprite buyFullSprite;
    public Transform life;
    public GameObject shareButtonAndroid;

    public UILabel shareLabelAndroid;

    public GameObject rankAwardButton;
    public GameObject rankAwardTitle;

    public UITexture kefu;

    /// <summary>
    /// Last life count written to the label, so the label changes only when the value changes; it
    /// starts at 0.
    /// </summary>
    private int _life;
    /// <summary>
    /// Remembered by ShowShare and handed to KShareWidget when a share button is clicked.
    /// </summary>
    private KShareWidget.shareType _shareType;

    public override void Open() {
        base.Open();
    }
    public override void OpenCompleted() {
        base.OpenCompleted();
        // These subscriptions must stay paired with the removals in Close, or reopening adds
        // duplicate handlers that fire several times per click. Both share buttons go to the same
        // handler.
        UIEventListener.Get(shareButton).onClick += ClickShare;
        UIEventListener.Get(shareButtonAndroid).onClick += ClickShare;
        UIEventListener.Get(inviteButton).onClick += ClickInvite;
        UIEventListener.Get(feedbackButton).onClick += ClickFeedback;
        UIEventListener.Get(aboutButton).onClick += ClickAbout;
    }

    public override void Close() {
        base.Close();
        UIEventListener.Get(shareButton).onClick -= ClickShare;
        UIEventListener.Get(shareButtonAndroid).onClick -= ClickShare;
        UIEventListener.Get(inviteButton).onClick -= ClickInvite;
        UIEventListener.Get(feedbackButton).onClick -= ClickFeedback;
        UIEventListener.Get(aboutButton).onClick -= ClickAbout;
    }

    public void ShowBuy(KShopProduct.MoneyType type, string price) {
        buyButton.SetActive(true);
        priceBg.gameObject.SetActive(true);
        priceLabel.gameObject.SetActive(true);

        priceBg.SetMoneyType(type);
        priceLabel.text = price;
    }

    public void HideBuy() {
        buyButton.SetActive(false);
        priceBg.gameObject.SetActive(false);
        priceLabel.gameObject.SetActive(false);
    }

    public void ShowBuyFullButton(string title) {
        // The full-level button reuses the red button with a fixed title; the caller's title goes
        // into aboutBuyFullLabel.
        ShowRedButton("一键满级");
        buyFullSprite.gameObject.SetActive(true);
        aboutBuyFullLabel.text = title;
    }

    public void HideBuyFullButton() {
        // This also hides the red button, whatever ShowRedButton last put on it.
        HideRedButton();
        if (buyFullSprite.gameObject.activeSelf) {
            buyFullSprite.gameObject.SetActive(false);
        }

        aboutBuyFullLabel.text = string.Empty;
    }

    public void ShowRedButton(string title) {
        redButton.SetActive(true);
        redButtonLabel.gameObject.SetActive(true);
        redButtonLabel.text = title;
    }

    public void HideRedButton() {
        redButton.SetActive(false);
        redButtonLabel.gameObject.SetActive(false);
    }

    public void ShowButtonFX(Transform t) {
        KNGUIUtils.ShowFX(t, "startButtonFX", t.GetComponentInChildren<UIWidget>());
    }

    public void ShowShare(KShareWidget.shareType type) {
        if (KConfig.Instance.platform == KConfig.GamePlatform.android) {
            // On Android, the share button is shown only for versions other than these four. For
            // the four, nothing is shown and _shareType keeps its old value. Other platforms use
            // the non-Android share button.
            if (KConfig.Instance.version != KConfig.versionEnum.androidDianxin && KConfig.Instance.version != KConfig.versionEnum.androidLiantong &&
                KConfig.Instance.version != KConfig.versionEnum.androidYidong && KConfig.Instance.version != KConfig.versionEnum.android_mobileMM) {
                shareButtonAndroid.gameObject.SetActive(true);
                shareLabelAndroid.gameObject.SetActive(true);
                _shareType = type;
            }
        }
        else {
            shareButton.SetActive(true);
            shareLabel.SetActive(true);
            _shareType = type;
        }
    }

    public void HideShare() {
        // Hides both share variants whatever the platform, so it is safe to call after either Show
        // path.
        shareButton.SetActive(false);
        shareLabel.SetActive(false);
        shareButtonAndroid.SetActive(false);
        shareLabelAndroid.gameObject.SetActive(false);
    }

    public void ShowLife() {
        lifeBg.SetActive(true);
        lifeLabel.gameObject.SetActive(true);
    }

    public void ShowRankAward() {
        rankAwardButton.SetActive(true);
        rankAwardTitle.SetActive(true);
    }

    public void ClickShare(GameObject button) {
        // The result is cast with as, so it is null, and skipped, when the created widget is not a
        // KShareWidget.
        KShareWidget widget = KNGUIController.Instance.CreateWidget("KShareWidget", false, false) as KShareWidget;
        if (widget != null) {
            widget.Open(_shareType);
        }
    }

    private void ClickInvite(GameObject button) {
    }

    private void ClickFeedback(GameObject button) {
        KPlatform.Instance.Feedback();
    }

    private void ClickAbout(GameObject button) {
        // Every KNGUIWidget in the scene is closed, including this one. Closing this widget runs
        // its Close and drops its click handlers before the about widget opens.
        foreach (KNGUIWidget widget in FindObjectsOfType<KNGUIWidget>())
            widget.Close();
        KNGUIController.Instance.CreateWidget("KAboutWidget");
    }

    public override void OnEnable() {
        base.OnEnable();
        returnButton = GetGOById("returnButton");
        startButton = GetGOById("startButton");
        shareButton = GetGOById("shareButton");
        shareLabel = GetGOById("shareLabel");
        inviteButton = GetGOById("inviteButton");
        inviteLabel = GetGOById("inviteLabel");
        inviteTitle = GetGOById("inviteTitle");
        feedbackButton = GetGOById("feedbackButton");
        feedbackTitle = GetGOById("feedbackTitle");
        aboutButton = GetGOById("aboutButton");
        aboutTitle = GetGOById("aboutTitle");
        settingsButton = GetGOById("settingsButton");
        parentCButton = GetGOById("parentCButton");

        labelBg = transform.Find("labelBg").gameObject;
        addLabel = GetGOById("addLabel").GetComponent<UILabel>();

        buyButton = GetGOById("buyButton");
        priceBg = GetGOById("priceLabelBg").GetComponent<KNGUIPriceBg>();
        priceLabel = GetGOById("priceLabel").GetComponent<UILabel>();

        redButton = GetGOById("redButton");
        redButtonLabel = GetGOById("redButtonLabel").GetComponent<UILabel>();

        lifeBg = transform.Find("lifeBg").gameObject;
        lifeLabel = GetGOById("lifeLabel").GetComponent<UILabel>();
        life = transform.Find("lifeBg/life");

        kefu = transform.Find("kefu").GetComponent<UITexture>();
        shareButtonAndroid = GetGOById("shareButtonAndroid");
        shareLabelAndroid = GetGOById("shareLabelAndroid").GetComponent<UILabel>();
        aboutBuyFullLabel = GetGOById("aboutBuyFullLabel").GetComponent<UILabel>();
        buyFullSprite = transform.Find("BuyFullSprite").GetComponent<UISprite>();

        rankAwardButton = GetGOById("rankAwardButton");
        rankAwardTitle = GetGOById("rankAwardTitle");

        Instance = this;
    }

    private void Update() {
        // Only changes to a positive count refresh the display. For example, when lives drop from
        // 3 to 2, the label reads "+2" and the sprite becomes "65".
        if (_life != KUser.gameLife && KUser.gameLife > 0) {
            _life = KUser.gameLife;
            lifeLabel.text = "+" + _life;
            life.GetComponent<UISprite>().spriteName = "65";
        }

        // Setting _life to 0 makes the first branch fire again as soon as lives come back. While
        // the count is zero, the label is rewritten from KLife every frame. If KLife.Instance is
        // null, the label keeps its last text.
        if (KUser.gameLife == 0 && KLife.Instance != null) {
            _life = 0;
            life.GetComponent<UISprite>().spriteName = "117";
            lifeLabel.text = KLife.Instance.ToString();
        }
    }
}
