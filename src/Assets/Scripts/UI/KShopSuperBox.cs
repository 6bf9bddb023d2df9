using System;
using UnityEngine;

/// <summary>The super box prop: each one bought draws one of the KPurchasingSuperBox effects (currIndex, from 1).</summary>
public class KShopSuperBox : KShopProp
{
  public int currIndex{
    get{ return KGameState.GetInt("shop_box_" + id); }
    private set{ KGameState.SetInt("shop_box_" + id, value); }
  }
  public override void Buy(int count){
    base.Buy(count);
    // The int Random.Range excludes its upper end, so with 3 effect types this picks 1, 2 or 3. It
    // is redrawn on every Buy, whatever the count.
    currIndex = UnityEngine.Random.Range(1, Enum.GetValues(typeof(KPurchasingSuperBox.superBoxEffectType)).Length + 1);
  }
}
