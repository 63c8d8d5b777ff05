using System.Collections.Generic;
using DRAVEDEX.Game.InventorySystem;
using DRAVEDEX.UI.PopupManagerSystem;

/// <summary>
/// The bakery's inventories: stock on display, baked stock not yet placed, the pantry of
/// ingredients and the snacks. Each is an InventorySystem set in the inspector and reached
/// statically.
/// </summary>
public class Inventory : Inventories
{
    public static InventorySystem Bakery;
    public static InventorySystem BakeryHidden;
    public static InventorySystem Pantry;
    public static InventorySystem Snacks;

    public InventorySystem bakery;
    public InventorySystem bakeryHidden;
    public InventorySystem pantry;
    public InventorySystem snacks;

    private void OnEnable()
    {
        Bakery = bakery;
        BakeryHidden = bakeryHidden;
        Pantry = pantry;
        Snacks = snacks;
    }

    private void OnApplicationQuit()
    {
        // A save still held back by the delay is written before the game closes.
        if (saveRequested)
            inventoryData.SaveData();
    }

    /// <summary>
    /// The bakery is the only owner of inventories, so a local inventory needs no tag of its own.
    /// </summary>
    public override string CustomDataPrefixTag(string suffix = "")
    {
        return suffix;
    }

    public override void LoadInventories()
    {
        Bakery.LoadInventory();
        BakeryHidden.LoadInventory();
        Pantry.LoadInventory();
        Snacks.LoadInventory();
    }

    /// <summary>
    /// What everything held is worth: baked goods and snacks at their selling price each,
    /// ingredients at their regular rate.
    /// </summary>
    public override float GetInventoriesValue()
    {
        float value = 0;
        foreach (InventorySystem system in new[] { Bakery, BakeryHidden, Pantry, Snacks })
        {
            foreach (InventoryItem ii in system.inventory)
            {
                if (ii.item is BakedItem bakedItem)
                    value += bakedItem.getPriceWithMarkup(true).getMoneyValue() * ii.quantity;
                else if (ii.item is SnackItem snackItem)
                    value += snackItem.SellPrice.getMoneyValue() * ii.quantity;
                else if (ii.item is IngredientItem ingredientItem)
                    value += ingredientItem.regularRate * ii.quantity;
            }
        }
        return value;
    }

    public override void DeleteInventories()
    {
        Bakery.DeleteInventory();
        BakeryHidden.DeleteInventory();
        Pantry.DeleteInventory();
        Snacks.DeleteInventory();
    }

    public override void InventoryFullAlert(InventoryItem ii)
    {
        PopupManager.SharedInstance.Display(PopupTemplateName.SimpleTitle,
            new List<PopupButton>()
            {
                new PopupButton(ButtonThemes.None, "", null),
                new PopupButton(ButtonThemes.Normal, "OKAY", null)
            },
            new List<string>() { "Inventory Full", "There is no more room for <b>" + ii.name + "</b>." });
    }
}
