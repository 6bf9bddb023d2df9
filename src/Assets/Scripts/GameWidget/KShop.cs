/*
 * Looks up shop items by loading the prefabs under Resources/Shop on each call, so nothing is
 * cached. Products are found by id across the four groups, and players and pets by name or id.
 */
using UnityEngine;

/// <summary>The shop: its items are the prefabs under Resources/Shop, one folder per group.</summary>
public class KShop {
    public static readonly KShop Instance = new KShop ();

    private static readonly string[] _groups = { "player", "pet", "prop", "product" };

    public KShopItem[] GetGroupItems (string group) {
        return Resources.LoadAll<KShopItem> ("Shop/" + group);
    }

    public KShopProduct GetProductByID (int id) {
        // Groups are searched in this order, and the first item with a matching id is returned.
        // Null is returned when no item matches or when the match is not a KShopProduct.
        foreach (string group in _groups) {
            foreach (KShopItem item in GetGroupItems (group)) {
                if (item.id == id) {
                    return item as KShopProduct;
                }
            }
        }
        return null;
    }

    //直接获得商品，不花钱
    public void BuyProductByID (int id, int count) {
        GetProductByID (id).Buy (count);
    }

    public KShopPlayer[] GetPlayers () {
        return Resources.LoadAll<KShopPlayer> ("Shop/player");
    }

    public KShopPlayer GetPlayer (string playerName) {
        return System.Array.Find (GetPlayers (), p => p.itemName == playerName);
    }

    //按家庭排好的角色：孩子、爸爸、孩子、爸爸……
    public KShopPlayer[] GetFamilyPlayers () {
        // Each family name is mapped, in order, to the character with that item name. A name with
        // no character gives a null entry.
        return System.Array.ConvertAll (KPlayerManager.Instance.getPickFimalyNames (), GetPlayer);
    }

    public KShopPet[] GetPets () {
        return Resources.LoadAll<KShopPet> ("Shop/pet");
    }

    public KShopPet GetPet (string petName) {
        return System.Array.Find (GetPets (), p => p.itemName == petName);
    }

    public KShopPet GetPet (int id) {
        return System.Array.Find (GetPets (), p => p.id == id);
    }
}
