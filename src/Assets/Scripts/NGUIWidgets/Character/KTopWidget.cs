using UnityEngine;

/// <summary>
/// The top bar of the menu screens: the player's coins and stones.
/// </summary>
public class KTopWidget : KNGUIWidget
{
    private UILabel _coinLabel;
    private UILabel _stoneLabel;

    public override void OnEnable()
    {
        base.OnEnable();
        _coinLabel = GetGOById("coinLabel").GetComponent<UILabel>();
        _stoneLabel = GetGOById("stoneLabel").GetComponent<UILabel>();
    }

    private void Update()
    {
        _coinLabel.text = KGameState.Coin.ToString();
        _stoneLabel.text = KGameState.Stone.ToString();
    }
}
