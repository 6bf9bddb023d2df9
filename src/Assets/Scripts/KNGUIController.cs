/*
 * Is the scene's UI root. It builds widgets from prefabs under Resources/Views and places them
 * under itself or its centre anchor. Start opens the widget named in KNGUIUtils.jumpWidget. The
 * Open methods create a dialog without opening it, set any static flags or click actions, and then
 * call that dialog's own Open with their arguments. The static economy openers go through
 * Instance, so they need a controller that has already run Awake.
 */
using System;
using UnityEngine;

/// <summary>
/// The UI root of a scene: creates widgets from their views under Resources/Views and opens the shared dialogs.
/// </summary>
public class KNGUIController : MonoBehaviour {

	#region Fields
	public static KNGUIController Instance { get; set; }

	public Transform anchorC;
	public Transform anchorTR;

	public KSelectDialogWidget selectDialogWidget { get; set; }
	/// <summary>The screen that a return leads back to: the last one created as a root.</summary>
	public string rootWidget = "KMainWidget";
	#endregion

	#region Lifecycle
	protected virtual void Awake() {
		Instance = this;
		// Anchors not set in the scene fall back to this object's transform.
		if (anchorC == null)
			anchorC = transform;
		if (anchorTR == null)
			anchorTR = transform;
	}

	protected virtual void Start() {
		// Only the default index widget is created as a root; a widget asked for through
		// JumpToMain opens under the centre anchor. The reset below lets the next load of the main
		// scene open the index again.
		CreateWidget(KNGUIUtils.jumpWidget, KNGUIUtils.jumpWidget == "KIndexWidget");
		KNGUIUtils.jumpWidget = "KIndexWidget";
	}
	#endregion

	#region Widgets
	public KNGUIWidget CreateWidget(string name, bool root = false, bool autoOpen = true) {
		GameObject view = Resources.Load("Views/" + name) as GameObject;
		if (view == null) {
			Debug.Log(name + " has no view");
			return null;
		}
		// A root widget becomes the screen a return leads back to.
		if (root)
			rootWidget = name;
		// Root widgets hang directly under the controller; all others go under anchorC.
		GameObject go = TransformUtils.Instantiate(view, root ? transform : anchorC);
		go.name = name;
		KNGUIWidget widget = go.GetComponent<KNGUIWidget>();
		// Dialog openers pass autoOpen false and then call their own Open overload with content
		// and title.
		if (autoOpen)
			widget.Open();
		return widget;
	}
	#endregion

	#region Dialogs
	public void OpenDialog(string content, Action okAction, string title, bool needRetry = false, float closeTime = 0f) {
		// Static, so it is set before the widget is created.
		KDialogWidget.needRetry = needRetry;
		KDialogWidget dialog = CreateWidget("KDialogWidget", false, false) as KDialogWidget;
		dialog.ClickOkAction += okAction;
		dialog.Open(content, title);
		if (closeTime > 0f)
			dialog.Invoke("Close", closeTime);
	}

	public void OpenGetGiftDialog(string content, Action okAction, string title, bool needRetry) {
		KGetGiftDialogWidget.needRetry = needRetry;
		KGetGiftDialogWidget dialog = CreateWidget("KGetGiftDialogWidget", false, false) as KGetGiftDialogWidget;
		dialog.ClickOkAction += okAction;
		dialog.Open(content, title);
	}

	public void OpenItemDialog(Action okAction, int count, string icon1, string name1, string icon2 = "", string name2 = "", string icon3 = "", string name3 = "") {
		KItemDialogWidget dialog = CreateWidget("KItemDialogWidget", false, false) as KItemDialogWidget;
		dialog.ClickOkAction += okAction;
		dialog.Open("恭喜你获得", count, icon1, name1, icon2, name2, icon3, name3);
	}

	public void OpenSelectDialog(string content, Action okAction) {
		// Kept in the property so other code can reach the open select dialog.
		selectDialogWidget = CreateWidget("KSelectDialogWidget", false, false) as KSelectDialogWidget;
		selectDialogWidget.Open(content, okAction);
	}

	public void OpenExchangeDialog(string content, Action okAction, string title, bool needRetry) {
		// Its arguments are not used; it only creates and opens the KCDKItem widget.
		CreateWidget("KCDKItem");
	}

	public void OpenIndicator() {
		CreateWidget("KIndicatorWidget");
	}

	public void OpenGameGuide(string content, bool triggerFlag, bool top, Action<GameObject> clickAction, bool root, bool autoOpen) {
		if (top) {
			KGameGuideWidgetT guide = CreateWidget("KGameGuideWidgetT", root, autoOpen) as KGameGuideWidgetT;
			guide.Open(content, triggerFlag, clickAction);
		} else {
			KGameGuideWidgetB guide = CreateWidget("KGameGuideWidgetB", root, autoOpen) as KGameGuideWidgetB;
			guide.Open(content, triggerFlag, clickAction);
		}
	}

	public void OpenLadderDialog(string content, string title) {
		KLadderDialogWidget dialog = CreateWidget("KLadderDialogWidget", false, false) as KLadderDialogWidget;
		dialog.Open(content, title);
	}

	public void OpenGift(int index) {
		Debug.Log("gift pack " + index + " is not in this fragment");
	}

	public void OpenFirstBuyDialog() {
		Debug.Log("the first-buy dialog is not in this fragment");
	}

	public static void OpenLife() {
		OpenEconomy(KEconomyWidget.Page.Life);
	}

	public static void OpenGem() {
		OpenEconomy(KEconomyWidget.Page.Gem);
	}

	public static void OpenItemUpgrade() {
		OpenEconomy(KEconomyWidget.Page.ItemUpgrade);
	}

	private static void OpenEconomy(KEconomyWidget.Page page) {
		KEconomyWidget widget = Instance.CreateWidget("KEconomyWidget", false, false) as KEconomyWidget;
		// The page argument chooses which part of the economy widget is shown.
		widget.Open(page);
	}

	public static void OpenSuningWeb(int activityId, int amount) {
		Debug.Log("the Suning coupon web (activity " + activityId + ", amount " + amount + ") is not in this fragment");
	}
	#endregion

	#region Game over
	public void ExitGame() {
		// Creates and opens the game-end widget under the centre anchor.
		CreateWidget("KGameEndWidget");
	}
	#endregion
}
