/*
 * One day's cell in the daily bonus grid; OnEnable finds its labels, background and icon and
 * exposes them as public fields that the bonus widget fills in.
 */
using UnityEngine;

public class KDailyBonusItem : KNGUIWidget
{
    public UILabel nameLabel;
    public UILabel contentLabel;
    public UILabel psLabel;
    public UISprite bg;
    public UISprite icon;

    #region implemented abstract members of KNGUIWidget
    public override void OnEnable()
    {
        base.OnEnable();
        nameLabel = GetGOById("nameLabel").GetComponent<UILabel>();
        contentLabel = GetGOById("contentLabel").GetComponent<UILabel>();
        psLabel = GetGOById("psLabel").GetComponent<UILabel>();
        bg = transform.Find("bg").GetComponent<UISprite>();
        icon = transform.Find("bg/icon").GetComponent<UISprite>();
    }
    #endregion


}
