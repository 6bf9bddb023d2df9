/*
 * Asks for the player's ladder name. OnEnable finds the child label, input and buttons by id. Open
 * fills the texts and hooks the two buttons. OK stores a name that is not blank through
 * KLeaderboard.myName and closes; otherwise it opens the shared dialog.
 */
using UnityEngine;

/// <summary>
/// Asks a name for the ladder: an empty one is refused, any other is kept and the dialog closes.
/// </summary>
public class KLadderDialogWidget : KNGUIWidget
{
	private UILabel _contentLabel;
	private UILabel _buttonTitle;
	private UIInput _input;
	private GameObject _okButton;
	private GameObject _closeButton;

	/// <summary>
	/// Calls the base Open first and only then fills the labels looked up in OnEnable.
	/// </summary>
	public void Open (string content, string title)
	{
		Open ();
		_contentLabel.text = content;
		_buttonTitle.text = title;
		UIEventListener.Get (_okButton).onClick += ClickOk;
		UIEventListener.Get (_closeButton).onClick += ClickClose;
	}

	private void ClickOk (GameObject button)
	{
		// Whitespace-only input counts as empty and leaves this dialog open.
		if (KUtils.IsNullOrWhiteSpace (_input.value)) {
			KNGUIController.Instance.OpenDialog ("输入内容不能为空", null, "知道了");
		} else {
			// Saved through the leaderboard's myName setter under the "ladder_name" key.
			KLeaderboard.Instance.myName = _input.value;
			Close ();
		}
	}

	private void ClickClose (GameObject button)
	{
		Close ();
	}

	public override void OnEnable ()
	{
		base.OnEnable ();
		_contentLabel = GetGOById ("contentLabel").GetComponent<UILabel> ();
		_buttonTitle = GetGOById ("buttonTitle").GetComponent<UILabel> ();
		_input = GetGOById ("input").GetComponent<UIInput> ();
		_okButton = GetGOById ("okButton");
		_closeButton = GetGOById ("closeButton");
	}
}
