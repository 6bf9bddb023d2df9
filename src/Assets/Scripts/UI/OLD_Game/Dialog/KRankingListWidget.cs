/*
 * Leaderboard screen. Open adds a bottom bar, fills the grid with up to 50 rows from
 * KLeaderboard.ranking, appends a highlighted row for the local user and shows the title and
 * current score. The first three places show medal sprites "34", "35" and "36" instead of a
 * number. Close also closes the bottom bar, and its return and award buttons are wired in
 * OpenCompleted.
 */
using UnityEngine;

public class KRankingListWidget : KNGUIWidget
{
	UnityEngine.Transform _grid;
	KBottomWidget _bottomWidget;
	UISprite _title;
	UILabel _scoreLabel;

	UnityEngine.Transform _myRankParent;

	public override void Open ()
	{
		// The bottom bar is created before base.Open, with start hidden and the rank-award view
		// shown.
		_bottomWidget = KNGUIController.Instance.CreateWidget("KBottomWidget", false, true) as KBottomWidget;
		if (_bottomWidget != null) {
			_bottomWidget.startButton.SetActive(false);
			_bottomWidget.ShowRankAward();
		}
		base.Open ();

		if (KLeaderboard.Instance.ranking != null && KLeaderboard.Instance.ranking.Count > 0) {
			KShopPlayer[] arr = KShop.Instance.GetPlayers();
			for (int i = 0; i < 50 && i < KLeaderboard.Instance.ranking.Count; i ++) {
				KLeaderboard.UserData item = KLeaderboard.Instance.ranking[i];
				KRankingListItem rankItem = KNGUIController.Instance.CreateWidget("KRankingListItem", false, true) as KRankingListItem;
				rankItem.transform.parent = _grid;

				// Ranks 0 to 2 get a medal; any other index shows its one-based number, so i = 3
				// shows "4".
				if (i == 0) {
					rankItem.medal.gameObject.SetActive(true);
					rankItem.medal.spriteName = "34";
				} else if (i == 1) {
					rankItem.medal.gameObject.SetActive(true);
					rankItem.medal.spriteName = "35";
				} else if (i == 2) {
					rankItem.medal.gameObject.SetActive(true);
					rankItem.medal.spriteName = "36";
				} else {
					rankItem.rankLabel.text = (i + 1).ToString();
				}
				// An entry with no user name is shown as the local user, and its avatarID is set
				// to the selected player's id so the icon loop below matches it.
				if (item.userName.IsNullOrEmpty()) {
					KShopPlayer player = KShop.Instance.GetPlayer(KUser.selectPlayer);
					rankItem.nameLabel.text = KLeaderboard.Instance.myName;
					item.avatarID = player.id;
				} else {
					rankItem.nameLabel.text = item.userName;
				}
				rankItem.scoreLabel.text = item.highScore.ToString();
				// A linear scan for the shop player with the entry's avatarID; with no match, the
				// rarity and icon are left unset.
				for (int j = 0; j < arr.Length; j ++) {
					KShopPlayer player = arr[j];
					if (player.id == item.avatarID) {
						KNGUIUtils.SetRarity(ref rankItem.levelIcon, player.rarityDescription);
						KNGUIUtils.SetIcon(ref rankItem.icon, player.iconName, true);
					}
				}
			}
			// Reposition runs once, after all rows are parented to the grid.
			_grid.GetComponent<UIGrid>().Reposition();
		}
		CreateMyRanking();

		_title.spriteName = KLeaderboard.GetTitleIcon(KLeaderboard.Instance.myLevel);

		_scoreLabel.text = "当前积分:" + KLeaderboard.Instance.myScore;
	}

	void AddWidgetDepth (Transform target, int addDepth)
	{
		UIWidget[] widgets = target.GetComponentsInChildren<UIWidget>();
		if (widgets.Length == 0 || widgets == null) {
			return;
		}
		foreach (UIWidget item in widgets) {
			item.depth += addDepth;
		}
	}

	void CreateMyRanking ()
	{
		KRankingListItem rankItem = KNGUIController.Instance.CreateWidget("KRankingListItem", false, true) as KRankingListItem;
		rankItem.transform.parent = _myRankParent;
		rankItem.name = "MyRank";
		// Yellow tint given as 0–255 channel values divided by 255.
		rankItem.bg.color = new Color(252 / 255.0f, 238 / 255.0f, 46 / 255.0f, 225 / 255.0f);
		rankItem.transform.localPosition = new Vector3(-13f, -92f, 0f);

		// Used as zero-based: 0 shows medal "34", and 5 shows the label "6".
		int index = KLeaderboard.Instance.GetMyIndex();


		rankItem.nameLabel.text = KLeaderboard.Instance.myName;
		// The score shown comes from KUser.monthScore, not from a ranking entry.
		rankItem.scoreLabel.text = KUser.monthScore.ToString();

		if (index == 0) {
			rankItem.medal.gameObject.SetActive(true);
			rankItem.medal.spriteName = "34";
		} else if (index == 1) {
			rankItem.medal.gameObject.SetActive(true);
			rankItem.medal.spriteName = "35";
		} else if (index == 2) {
			rankItem.medal.gameObject.SetActive(true);
			rankItem.medal.spriteName = "36";
		} else {
			rankItem.rankLabel.text = (index + 1).ToString();
		}
		// Adds 4 to every widget depth in the row so it draws above widgets still at the prefab
		// depths.
		AddWidgetDepth(rankItem.transform, 4);

		KShopPlayer player = KShop.Instance.GetPlayer(KUser.selectPlayer);
		KNGUIUtils.SetIcon(ref rankItem.icon, player.iconName, true);
		KNGUIUtils.SetRarity(ref rankItem.levelIcon, player.rarityDescription);

	}

	public override void OpenCompleted ()
	{
		base.OpenCompleted ();

		UIEventListener.Get(_bottomWidget.returnButton).onClick += ClickReturn;
		UIEventListener.Get(_bottomWidget.rankAwardButton).onClick += ClickAward;
	}
	
	public override void Close ()
	{
		_bottomWidget.Close();
		base.Close ();
	}

	/// <summary>
	/// Leaves the leaderboard and opens the ladder info widget.
	/// </summary>
	void ClickAward (GameObject button)
	{
		Close();
		KNGUIController.Instance.CreateWidget("KLadderInfoWidget", false, true);
	}
	
	public override void OnEnable ()
	{
		base.OnEnable ();
		_grid = GetComponentInChildren<UIGrid>().transform;
		_title = transform.Find("bg/titleBg/title").GetComponent<UISprite>();
		_myRankParent = transform.Find("bg/titleBg");
		_scoreLabel = GetGOById("scoreLabel").GetComponent<UILabel>();
	}
}
