using System;
using UnityEngine;

/// <summary>
/// A question with a yes and a no button; each closes the dialog, yes then runs its action.
/// </summary>
public class KSelectDialogWidget : KNGUIWidget
{
	private UILabel _contentLabel;
	private GameObject _okButton;
	private GameObject _cancelButton;
	private Action _okAction;

	public void Open (string content, Action okAction)
	{
		Open ();
		_contentLabel.text = content;
		_okAction = okAction;
		// The buttons are found in OnEnable, so these run after Open() has made the widget active.
		UIEventListener.Get (_okButton).onClick += ClickOk;
		UIEventListener.Get (_cancelButton).onClick += ClickCancel;
	}

	private void ClickOk (GameObject button)
	{
		// The dialog is closed before the action runs.
		Close ();
		_okAction ();
	}

	private void ClickCancel (GameObject button)
	{
		Close ();
	}

	public override void OnEnable ()
	{
		base.OnEnable ();
		_contentLabel = GetGOById ("contentLabel").GetComponent<UILabel> ();
		_okButton = GetGOById ("okButton");
		_cancelButton = GetGOById ("cancelButton");
	}
}
