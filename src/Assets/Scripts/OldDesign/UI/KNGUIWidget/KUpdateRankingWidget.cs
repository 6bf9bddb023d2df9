using UnityEngine;

/// <summary>
/// After a run that got the player a better place on the ladder: shows the new place, closes on its button.
/// </summary>
public class KUpdateRankingWidget : KNGUIWidget
{
	private UILabel _rankLabel;
	private GameObject _okButton;

	public override void Open ()
	{
		base.Open ();
		_rankLabel.text = (KLeaderboard.Instance.GetMyIndex () + 1).ToString ();
		UIEventListener.Get (_okButton).onClick += ClickOk;
	}

	private void ClickOk (GameObject button)
	{
		Close ();
	}

	public override void OnEnable ()
	{
		base.OnEnable ();
		_rankLabel = GetGOById ("rankLabel").GetComponent<UILabel> ();
		_okButton = GetGOById ("okButton");
	}
}
