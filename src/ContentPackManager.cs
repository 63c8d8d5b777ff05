using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DRAVEDEX.Data;
using DRAVEDEX.Game;
using DRAVEDEX.Game.InventorySystem;
using DRAVEDEX.UI.PopupManagerSystem;
using DRAVEDEX.Game.Achievements;

public class ContentPackManager : MonoBehaviour
{
    public string PackName;
    public DecorationData decorationData;
    public Sprite decorationLocationIconSprite;
    public Style_PopupBG stylePopupBG;
    public Currency packCurrency;
    public List<ShopItem> ShopItems;
    public int XPtoLevelUp;
    public int CurrentLevel;
    public int MaxLevel;
    public void AddCurrency(int amount) { }
    public void RemoveCurrency(int amount) { }
    public int GetBonusCurrency() { return default; }
    public void DeactivateAllShopItems(int groupID) { }
    public bool UnlockRecipe() { return default; }
    public List<BakedItem> GetPackBakedItems() { return default; }
    public class ShopItem
    {
        public Status CurrentStatus { get; set; }
        public string itemName;
        public string categoryName;
        public int cost;
        public int groupID;
        public Sprite icon;
        public Sprite itemLockedIcon;
        public List<Upgrade> prerequisiteUpgrades;
        public bool hasPrerequisites() { return default; }
        public enum Status
        {
            Available,
            Activated,
            Deactivated,
        }
    }
}
