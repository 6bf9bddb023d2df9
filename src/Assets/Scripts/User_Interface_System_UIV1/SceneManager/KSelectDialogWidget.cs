using System;
using UnityEngine;

/// <summary>
/// A question with a yes and a no button; each closes the dialog and then runs its action.
/// </summary>
public class KSelectDialogWidget : KNGUIWidget
{
	private UILabel _contentLabel;
	private GameObject _okButton;
	private GameObject _cancelButton;
	private Action _okAction;
	private Action _cancelAction;

	public void Open (string content, Action okAction, Action cancelAction)
	{
		Open ();
		_contentLabel.text = content;
		_okAction = okAction;
		_cancelAction = cancelAction;
		UIEventListener.Get (_okButton).onClick += ClickOk;
		UIEventListener.Get (_cancelButton).onClick += ClickCancel;
	}

	private void ClickOk (GameObject button)
	{
		Close ();
		if (_okAction != null) {
			_okAction ();
		}
	}

	private void ClickCancel (GameObject button)
	{
		Close ();
		if (_cancelAction != null) {
			_cancelAction ();
		}
	}

	public override void CloseCompleted ()
	{
		if (KNGUIController.Instance.selectDialogWidget == this) {
			KNGUIController.Instance.selectDialogWidget = null;
		}
		base.CloseCompleted ();
	}

	public override void OnEnable ()
	{
		base.OnEnable ();
		_contentLabel = GetGOById ("contentLabel").GetComponent<UILabel> ();
		_okButton = GetGOById ("okButton");
		_cancelButton = GetGOById ("cancelButton");
	}
}
