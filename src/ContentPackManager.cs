/*
 * Holds one activated pack's runtime content, built by Load from the pack's JSON entry: level
 * tracking, token currency, popup style, shop items and decoration data. Level and recipe queries
 * branch on the product: Christmas and Halloween use their own level and recipe types, and every
 * other product uses the Spring ones. The token balance and each shop item's status are written to
 * saved data on every change. The nested converter lets the JSON name sprites and upgrades by
 * string and give vectors as arrays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAVEDEX.Data;
using DRAVEDEX.Game;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// The active content pack: its tokens, shop items, decorations, popup style and recipe level, loaded
/// from the pack's entry in the pack data file.
/// </summary>
public class ContentPackManager : MonoBehaviour
{
    public string PackName;
    public DecorationData decorationData;
    public Sprite decorationLocationIconSprite;
    public Style_PopupBG stylePopupBG;
    public Currency packCurrency;
    /// <summary>
    /// Tokens per paid order, read from bonusCurrencyPerOrder in the pack entry.
    /// </summary>
    public int bonusCurrencyPerOrder;
    public List<ShopItem> ShopItems;

    private ContentPackController.DLC product;
    /// <summary>
    /// Created in Load; the level properties need Load to have run first.
    /// </summary>
    private Level packLevel;

    /// <summary>
    /// Reads the pack data: sprites by name, vectors as [x, y, z] and upgrades by hashName.
    /// </summary>
    public static readonly JsonSerializer DataSerializer = JsonSerializer.Create(new JsonSerializerSettings { Converters = { new PackDataConverter() } });

    [Serializable]
    public class ShopItem
    {
        /// <summary>
        /// Stored as its integer value, so reordering these members changes what existing saved
        /// data means.
        /// </summary>
        public enum Status
        {
            Available,
            Activated,
            Deactivated,
        }

        public string hashName;
        public string itemName;
        public string categoryName;
        public int cost;
        /// <summary>
        /// Items that share a groupID are exclusive; DeactivateAllShopItems works per group.
        /// </summary>
        public int groupID;
        public Sprite icon;
        public Sprite itemLockedIcon;
        public List<Upgrade> prerequisiteUpgrades = new List<Upgrade>();

        public Status CurrentStatus
        {
            // Saved per item under ShopItem plus hashName plus Status, defaulting to Available;
            // each set saves at once.
            get { return (Status)DataController.GetInt("ShopItem" + hashName + "Status", (int)Status.Available); }
            set
            {
                DataController.SetInt("ShopItem" + hashName + "Status", (int)value);
                DataController.Save();
            }
        }

        public bool hasPrerequisites()
        {
            // Returns true for an empty list; otherwise every upgrade must be unlocked.
            foreach (Upgrade upgrade in prerequisiteUpgrades)
            {
                if (!upgrade.isUnlocked)
                {
                    return false;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Recipes unlocked (stars earned) in this pack.
    /// </summary>
    public int CurrentLevel
    {
        get
        {
            // Type pattern on the concrete level object chosen in Load.
            switch (packLevel)
            {
                case Level_Christmas level: return level.CurrentLevel;
                case Level_Halloween level: return level.CurrentLevel;
                default: return ((Level_Spring)packLevel).CurrentLevel;
            }
        }
    }

    public int MaxLevel
    {
        get { return packLevel.MaxLevel; }
    }

    /// <summary>
    /// Tokens for the next recipe: what the pack's next level takes, e.g. 40, 80, 120 with a base of 40.
    /// </summary>
    public int XPtoLevelUp
    {
        get
        {
            // Sets the shared level object to the next level before asking for its cap, so the
            // object is left at CurrentLevel + 1 after each read.
            packLevel.level = CurrentLevel + 1;
            return packLevel.xpCap();
        }
    }

    public void Load(ContentPackController.ContentPack contentPack, JObject data)
    {
        product = contentPack.product;
        PackName = contentPack.packName;
        switch (product)
        {
            // Any product other than Christmas and Halloween, Premium included, gets the Spring
            // level.
            case ContentPackController.DLC.Christmas: packLevel = new Level_Christmas(); break;
            case ContentPackController.DLC.Halloween: packLevel = new Level_Halloween(); break;
            default: packLevel = new Level_Spring(); break;
        }

        packCurrency = new Currency(0);
        // Populate fills the currency fields from JSON; then the balance saved under Currency_
        // plus its ID replaces the amount.
        DataSerializer.Populate(data["currency"].CreateReader(), packCurrency);
        packCurrency.Amount = DataController.GetInt("Currency_" + packCurrency.currencyID);
        bonusCurrencyPerOrder = (int)data["bonusCurrencyPerOrder"];

        // Added to this object, so it is destroyed with the manager when the pack changes.
        stylePopupBG = gameObject.AddComponent<Style_PopupBG>();
        stylePopupBG.spriteBG = data["popupBG"].ToObject<Sprite>(DataSerializer);
        stylePopupBG.spriteHeader = data["popupHeader"].ToObject<Sprite>(DataSerializer);

        ShopItems = data["shopItems"].ToObject<List<ShopItem>>(DataSerializer);

        decorationLocationIconSprite = data["decorationLocationIcon"].ToObject<Sprite>(DataSerializer);
        // Created at runtime and named after the pack; its anchor list comes from the
        // decorationData entry.
        decorationData = ScriptableObject.CreateInstance<DecorationData>();
        decorationData.name = PackName + "Decorations";
        decorationData.decorationData = data["decorationData"].ToObject<List<DecorationData.DecorationAnchorData>>(DataSerializer);

        Debug.Log("Content Pack Manager loaded: " + PackName);
    }

    public void AddCurrency(int amount)
    {
        // Every change to the balance is saved immediately.
        packCurrency.Amount += amount;
        SaveCurrency();
    }

    public void RemoveCurrency(int amount)
    {
        packCurrency.Amount -= amount;
        SaveCurrency();
    }

    private void SaveCurrency()
    {
        DataController.SetInt("Currency_" + packCurrency.currencyID, packCurrency.Amount);
        DataController.Save();
    }

    /// <summary>
    /// Tokens given for every order the customer paid for.
    /// </summary>
    public int GetBonusCurrency()
    {
        return bonusCurrencyPerOrder;
    }

    /// <summary>
    /// Only one item of a group is active at a time.
    /// </summary>
    public void DeactivateAllShopItems(int groupID)
    {
        foreach (ShopItem shopItem in ShopItems)
        {
            // Only Activated items flip to Deactivated; Available ones are left alone, and each
            // flip saves.
            if (shopItem.groupID == groupID && shopItem.CurrentStatus == ShopItem.Status.Activated)
            {
                shopItem.CurrentStatus = ShopItem.Status.Deactivated;
            }
        }
    }

    /// <summary>
    /// Unlocks or upgrades one of the pack's recipes; false when every recipe is maxed out.
    /// </summary>
    public bool UnlockRecipe()
    {
        BakedItem item;
        // The next recipe comes from the product's recipe subclass, with the same branching as
        // Load.
        switch (product)
        {
            case ContentPackController.DLC.Christmas: item = BakedItem.GetNextRecipeUpgrade<BakedItem_Christmas>(); break;
            case ContentPackController.DLC.Halloween: item = BakedItem.GetNextRecipeUpgrade<BakedItem_Halloween>(); break;
            default: item = BakedItem.GetNextRecipeUpgrade<BakedItem_Spring>(); break;
        }

        if (item == null)
        {
            return false;
        }
        item.LevelUpRecipe();
        Debug.Log("Pack recipe unlocked: " + item.itemName);
        return true;
    }

    public List<BakedItem> GetPackBakedItems()
    {
        switch (product)
        {
            // Each call returns a new list built by ToList.
            case ContentPackController.DLC.Christmas: return Catalog.GetAll<BakedItem_Christmas>().ToList<BakedItem>();
            case ContentPackController.DLC.Halloween: return Catalog.GetAll<BakedItem_Halloween>().ToList<BakedItem>();
            default: return Catalog.GetAll<BakedItem_Spring>().ToList<BakedItem>();
        }
    }

    private class PackDataConverter : JsonConverter
    {
        /// <summary>
        /// Read-only: the serializer never uses this converter for writing, so WriteJson is not
        /// reached.
        /// </summary>
        public override bool CanWrite => false;

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(Sprite) || objectType == typeof(Vector3) || objectType == typeof(Upgrade);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (objectType == typeof(Vector3))
            {
                // A JSON array such as [1, 2.5, 0] becomes Vector3(1, 2.5, 0); only the first
                // three entries are used.
                float[] v = serializer.Deserialize<float[]>(reader);
                return new Vector3(v[0], v[1], v[2]);
            }
            if (objectType == typeof(Upgrade))
            {
                // The string is treated as an upgrade hashName and looked up in the catalog.
                return Catalog.Get<Upgrade>((string)reader.Value);
            }
            // Any other handled type is a Sprite, built with only its name set from the string.
            return new Sprite { name = (string)reader.Value };
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
