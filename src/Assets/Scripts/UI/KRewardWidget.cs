/*
 * Open creates the shared top and bottom bars, then one KRewardItem per mission outside the soccer
 * category, each named by its mission id. Close closes both bars along with the page. A get button
 * is shown only for a mission that is done and not yet rewarded; clicking it marks the mission
 * rewarded and hides the button.
 */
using UnityEngine;

/// <summary>
/// 奖励页面: a row for each daily and achievement mission with its progress and bonus; get pays a done one.
/// </summary>
public class KRewardWidget : KNGUIWidget
{
	KTopWidget _topWidget;
	KBottomWidget _bottomWidget;
	UIGrid _grid;

	public override void Open ()
	{
		_topWidget = KNGUIController.Instance.CreateWidget("KTopWidget", false, true) as KTopWidget;
		_bottomWidget = KNGUIController.Instance.CreateWidget("KBottomWidget", false, true) as KBottomWidget;
		// The shared bottom bar's start button is hidden on this page.
		_bottomWidget.startButton.SetActive(false);
		foreach (KMission mission in KMissionManager.Instance.missions) {
			if (mission.category == KMissionManager.soccerCategory) {
				continue;
			}
			KNGUIWidget item = KNGUIController.Instance.CreateWidget("KRewardItem", false, true);
			item.transform.parent = _grid.transform;
			// ClickGet reads this id back from the get button's parent, so the button must sit
			// directly under the row.
			item.name = mission.id.ToString();
			item.GetGOById("descriptionLabel").GetComponent<UILabel>().text = mission.description;
			item.GetGOById("progressLabel").GetComponent<UILabel>().text = mission.progressDescription;
			item.GetGOById("bonusIcon").GetComponent<UISprite>().spriteName = mission.bonusIconNames[0];
			item.GetGOById("bonusLabel").GetComponent<UILabel>().text = mission.bonusDescriptions[0];
			GameObject getButton = item.GetGOById("getButton");
			getButton.SetActive(mission.done && !mission.rewarded);
			UIEventListener.Get(getButton).onClick += ClickGet;
		}
		_grid.Reposition();
		base.Open ();
	}

	public override void OpenCompleted ()
	{
		base.OpenCompleted ();
		// The return button is hooked only once opening has completed.
		UIEventListener.Get(_bottomWidget.returnButton).onClick += ClickReturn;
	}

	public override void Close ()
	{
		_topWidget.Close();
		_bottomWidget.Close();
		base.Close ();
	}

	// 领取奖励: KMission pays and moves the main quest
	void ClickGet (GameObject button)
	{
		int id = button.transform.parent.name.ToInt();
		KMissionManager.Instance.missions.Find(m => m.id == id).rewarded = true;
		button.SetActive(false);
	}

	public override void OnEnable ()
	{
		base.OnEnable ();
		_grid = GetComponentInChildren<UIGrid>();
	}
}
