using UnityEngine;

/// <summary>A pet in the shop, with the texts of its ability and of its bond with a character.</summary>
public class KShopPet : KShopUpgradeProduct {
    public string abilityDescription;
    /// <summary>
    /// Returned by KPurchasingItemManager.RelationshipDescriptionForPetAndPlayer when the bond
    /// applies.
    /// </summary>
    public string relationDescription;
}
