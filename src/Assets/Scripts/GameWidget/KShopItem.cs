using UnityEngine;

/// <summary>A thing in the shop (a prefab under Resources/Shop, named after the item): id, names, description and icon.</summary>
public class KShopItem : MonoBehaviour {
    public int id;
    public string itemDisplayName;
    public string itemDescription;
    public string iconName;

    /// <summary>
    /// This is the prefab's object name, which is what GetPlayer and GetPet match on.
    /// </summary>
    public string itemName {
        get { return name; }
    }
}
