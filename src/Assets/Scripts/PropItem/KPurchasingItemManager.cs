/*
 * Reads the PurchasingItems text asset once, when the static Instance is built, into
 * KPurchasingItem objects of the class each item line names, and finds them by item name. The
 * other methods combine those per-level values with the shop's state (counts, levels, the drawn
 * super box) and the user's selected character and pet. Levels are 1-based: level n reads
 * itemLevels[n - 1].
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

/// <summary>The purchasing items (Resources/PurchasingItems) and what the props, characters and pets add to a run.</summary>
public class KPurchasingItemManager
{
	public static readonly KPurchasingItemManager Instance = new KPurchasingItemManager();

	const float scoreAdditionPerUserLevel = 0.01f;
	/// <summary>
	/// Indexed by (effect number - 1) / 2, because each target has a full effect and a _Small
	/// effect: effects 1 and 2 map to index 0, and effects 9 and 10 map to index 4.
	/// </summary>
	static readonly string[] superBoxTargets = { "得分", "经验", "银币", "碰撞伤害", "体力消耗" };

	List<KPurchasingItem> _items = new List<KPurchasingItem>();

	// a line "Class itemName field=value ..." starts an item, each indented line below it is a level: "prop=value ..."
	KPurchasingItemManager()
	{
		KPurchasingItem item = null;
		foreach (string line in Resources.Load<TextAsset>("PurchasingItems").text.Split('\n'))
		{
			// Splitting on spaces, tabs and '\r' drops Windows line ends and repeated blanks. A
			// line left empty after that, or one starting with '#', is skipped.
			string[] words = line.Split(new[] { ' ', '\t', '\r' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#"))
				continue;
			// Blank lines were already skipped, so line[0] exists here. An unindented line starts
			// a new item; an indented one adds a level to the last item started.
			if (!char.IsWhiteSpace(line[0]))
			{
				// words[0] must be a type name that Type.GetType can resolve, such as
				// KPetPropertyItem. The object is built through its parameterless constructor.
				item = (KPurchasingItem)Activator.CreateInstance(Type.GetType(words[0]));
				item.itemName = words[1];
				for (int i = 2; i < words.Length; i++)
					SetField(item, words[i].Split('='));
				_items.Add(item);
			}
			else
			{
				// Each indented line grows itemLevels by one, so the first level line under an
				// item becomes level 1 and the second becomes level 2.
				Array.Resize(ref item.itemLevels, item.itemLevels.Length + 1);
				// For example, "coin=0.1 score=0.05" becomes two ItemPropInfo entries. The values
				// are parsed with the invariant culture, so the dot is the decimal separator on
				// any device.
				item.itemLevels[item.itemLevels.Length - 1] = Array.ConvertAll(words, w => new KPurchasingItem.ItemPropInfo { propName = w.Split('=')[0], propValue = float.Parse(w.Split('=')[1], CultureInfo.InvariantCulture) });
			}
		}
	}

	/// <summary>
	/// A dotted name walks nested fields. For "petRelationshipSkill.skillType=X" it reads the
	/// petRelationshipSkill object from the item and sets skillType on it; since that object is a
	/// class, the change lands in the item.
	/// </summary>
	static void SetField(object target, string[] pair)
	{
		string[] path = pair[0].Split('.');
		for (int i = 0; i < path.Length - 1; i++)
			target = target.GetType().GetField(path[i]).GetValue(target);
		FieldInfo field = target.GetType().GetField(path[path.Length - 1]);
		// An enum field takes the member's name; any other field goes through Convert.ChangeType,
		// such as a string, int or float.
		field.SetValue(target, field.FieldType.IsEnum ? Enum.Parse(field.FieldType, pair[1]) : Convert.ChangeType(pair[1], field.FieldType, CultureInfo.InvariantCulture));
	}

	public string currentSelectedPlayer
	{
		get { return KUser.selectPlayer; }
	}

	public string currentSelectedPet
	{
		get { return KUser.selectPet; }
	}

	public KPurchasingItem GetPurchasingItemByName(string itemName)
	{
		return _items.Find(i => i.itemName == itemName);
	}

	#region props brought into a run

	KShopProduct ShopProp(string propName)
	{
		// Both prop checks below read currentCount from the product this returns.
		return (KShopProduct)Array.Find(KShop.Instance.GetGroupItems("prop"), p => p.itemName == propName);
	}

	// the prop's value while the player owns one (a fully upgraded pet gives a start sprint every run), else 0
	public float CheckEffectiveOfProp(string propName)
	{
		// The start sprint still counts with none owned when the selected pet is fully upgraded.
		// Any other prop with a count of 0 or less gives 0.
		if (ShopProp(propName).currentCount <= 0 && !(propName == "startSprint" && KUser.selectPetIsUpgradeFull))
			return 0;
		// The super box's value depends on the drawn effect, not on a level. Its item holds one
		// level whose props are named after the effect types, such as CoinIncrease.
		if (propName == "superBox")
			return GetPurchasingItemByName(propName).PropValueOfLevel(CheckSuperBoxType().ToString(), 1);
		// Any other prop gives the first value of its current level.
		return GetPurchasingItemByName(propName).GetCurrentPropInfo()[0].propValue;
	}

	// the effect drawn by the super box the player owns (0 when none)
	public KPurchasingSuperBox.superBoxEffectType CheckSuperBoxType()
	{
		KShopSuperBox box = (KShopSuperBox)ShopProp("superBox");
		return (KPurchasingSuperBox.superBoxEffectType)(box.currentCount > 0 ? box.currIndex : 0);
	}

	public string CurrentSuperBoxDescription(int index)
	{
		KPurchasingSuperBox.superBoxEffectType type = (KPurchasingSuperBox.superBoxEffectType)index;
		float value = GetPurchasingItemByName("superBox").PropValueOfLevel(type.ToString(), 1);
		// For example, index 6 (CoinIncrease_Small) with a value of 0.05: the target is (6-1)/2 =
		// 2, and the name contains Increase so the sign is '+', giving 本局银币+5%.
		return "本局" + superBoxTargets[(index - 1) / 2] + (type.ToString().Contains("Increase") ? "+" : "-") + Mathf.RoundToInt(value * 100) + "%";
	}

	#endregion

	#region characters

	public float MaxHPDescriptionOfPlayerWithLevel(string playerName, int level)
	{
		return GetPurchasingItemByName(playerName).PropValueOfLevel("maxHP", level);
	}

	public float PlayerCoinAdditionalValue(string playerName)
	{
		return PlayerCoinAdditionalValue(playerName, GetPurchasingItemByName(playerName).currentItemLevel);
	}

	public float PlayerCoinAdditionalValue(string playerName, int level)
	{
		return GetPurchasingItemByName(playerName).PropValueOfLevel("coin", level);
	}

	public float PlayerScoreAdditionalValue(string playerName)
	{
		return PlayerScoreAdditionalValue(playerName, GetPurchasingItemByName(playerName).currentItemLevel);
	}

	public float PlayerScoreAdditionalValue(string playerName, int level)
	{
		return GetPurchasingItemByName(playerName).PropValueOfLevel("score", level);
	}

	public float UserScoreAdditionalValueForLevel(int level)
	{
		// Level 1 adds nothing and each level above adds 0.01, so level 11 gives 0.1.
		return (level - 1) * scoreAdditionPerUserLevel;
	}

	#endregion

	#region pets and characters

	public List<string> PetNameArrayForRelationshipPlayer(string playerName)
	{
		List<string> pets = new List<string>();
		// Only pet items with an exact name match are listed; a pet bonded to All_Player is not
		// included.
		foreach (KPurchasingItem item in _items)
			if (item is KPetPropertyItem && ((KPetPropertyItem)item).petRelationshipSkill.effectedPlayerName == playerName)
				pets.Add(item.itemName);
		return pets;
	}

	public string PlayerNameForRelationshipPet(string petName)
	{
		return ((KPetPropertyItem)GetPurchasingItemByName(petName)).petRelationshipSkill.effectedPlayerName;
	}

	// the bond's text when the pet helps this character (or all of them), else empty
	public string RelationshipDescriptionForPetAndPlayer(string petName, string playerName)
	{
		KPetPropertyItem pet = GetPurchasingItemByName(petName) as KPetPropertyItem;
		if (pet == null || (pet.petRelationshipSkill.effectedPlayerName != playerName && pet.petRelationshipSkill.effectedPlayerName != "All_Player"))
			return string.Empty;
		return KShop.Instance.GetPet(petName).relationDescription;
	}

	#endregion
}
