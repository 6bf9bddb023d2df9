using System;
using UnityEngine;

/// <summary>The values of an item, a character or a pet at each of its levels; its level is that of the shop's product of the same name.</summary>
public class KPurchasingItem
{
	[Serializable]
	public class ItemPropInfo
	{
		public string propName;
		public float propValue;
	}

	public string itemName;
	public ItemPropInfo[][] itemLevels = new ItemPropInfo[0][];

	public int currentItemLevel
	{
		get
		{
			// A character with that name wins over a pet. A name with neither counts as level 1.
			KShopUpgradeProduct product = (KShopUpgradeProduct)KShop.Instance.GetPlayer(itemName) ?? KShop.Instance.GetPet(itemName);
			return product != null ? product.currLevel : 1;
		}
	}

	public ItemPropInfo[] GetCurrentPropInfo()
	{
		// Level n reads itemLevels[n - 1], so the item needs a level line for every level its
		// product can reach.
		return itemLevels[currentItemLevel - 1];
	}

	public float PropValueOfLevel(string propName, int level)
	{
		// Throws when that level has no property with the name.
		return Array.Find(itemLevels[level - 1], p => p.propName == propName).propValue;
	}
}
