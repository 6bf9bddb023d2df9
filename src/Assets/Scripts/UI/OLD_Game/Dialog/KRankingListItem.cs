/*
 * One leaderboard row. OnEnable resolves its labels and sprites by id or by child path under "bg"
 * so that KRankingListWidget can fill them right after creating the row.
 */
using UnityEngine;

public class KRankingListItem : KNGUIWidget
{

	public UILabel rankLabel; // 排名
	public UILabel nameLabel; // 名字
	public UILabel scoreLabel; // 分数
	public UILabel lineageLabel;
	public UISprite levelIcon;
	public UISprite medal;
	public UISprite icon;
	public UISprite bg;

	public override void OnEnable ()
	{
		base.OnEnable ();

		rankLabel = GetGOById("rankLabel").GetComponent<UILabel>();
		nameLabel = GetGOById("nameLabel").GetComponent<UILabel>();
		scoreLabel = GetGOById("scoreLabel").GetComponent<UILabel>();
		lineageLabel = GetGOById("lineageLabel").GetComponent<UILabel>();
		// Renaming these children in the prefab breaks the lookups.
		medal = transform.Find("bg/medal").GetComponent<UISprite>();
		icon = transform.Find("bg/icon").GetComponent<UISprite>();
		levelIcon = transform.Find("bg/Sprite").GetComponent<UISprite>();
		bg = transform.Find("bg").GetComponent<UISprite>();
	}

}
