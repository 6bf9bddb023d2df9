using UnityEngine;

/// <summary>A prop the player buys in the item shop and brings into a run (startSprint, hpUpper, endSprint, superBox).</summary>
public class KShopProp : KShopProduct
{
}
