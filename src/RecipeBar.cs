/*
 * Fills one list row from an inventory item and hands that item back through a callback when the
 * row's button is pressed. Init must run first: it stores the item and callback, shows the
 * selected or unselected background, and then fills the row by item type. Baked items get stars,
 * stock, a marked-up price and a batch size. Ingredient items hide the stars and show stock and
 * value in divided units, and any other type only gets its background.
 */
using DRAVEDEX.Game.InventorySystem;
using System;
using UnityEngine;
using UnityEngine.UI;

public class RecipeBar : MonoBehaviour
{
    public Sprite enabledStarSprite;
    public Sprite disabledStarSprite;
    public GameObject BG_Unselected;
    public GameObject BG_Selected;
    public Image icon;
    public Text titleText;
    public Image star1;
    public Image star2;
    public Image star3;
    public Text priceText;
    public Text eachText;
    public Text quantityStockedText;

    private InventoryItem assignedItem;
    private Action<InventoryItem> callback;

    /// <summary>
    /// A quantityOverride below zero means the item's own count is used; zero is a real override
    /// and shows x0.
    /// </summary>
    public void Init(InventoryItem inventoryItem, Action<InventoryItem> callback, bool selected = false, int quantityOverride = -1)
    {
        this.callback = callback;
        this.assignedItem = inventoryItem;
        if (selected == true)
        {
            BG_Selected.SetActive(true);
            BG_Unselected.SetActive(false);
        } else
        {
            BG_Unselected.SetActive(true);
            BG_Selected.SetActive(false);
        }
        

        // Changes depending on the type
        BakedItem bakedItem = inventoryItem.item as BakedItem;
        if (bakedItem != null)
        {
            icon.sprite = bakedItem.icon;
            titleText.text = bakedItem.itemName;
            star1.gameObject.SetActive(true);
            star2.gameObject.SetActive(true);
            star3.gameObject.SetActive(true);

            // The three star images show the rating clamped to 0-3: for example 2 gives two
            // enabled stars and one disabled, 5 gives three, and -1 gives none.
            int bakedItemStars = bakedItem.HowManyStars;
            if (bakedItemStars >= 3)
            {
                star1.sprite = enabledStarSprite;
                star2.sprite = enabledStarSprite;
                star3.sprite = enabledStarSprite;
            } else if (bakedItemStars == 2)
            {
                star1.sprite = enabledStarSprite;
                star2.sprite = enabledStarSprite;
                star3.sprite = disabledStarSprite;
            } else if (bakedItemStars == 1)
            {
                star1.sprite = enabledStarSprite;
                star2.sprite = disabledStarSprite;
                star3.sprite = disabledStarSprite;
            } else
            {
                star1.sprite = disabledStarSprite;
                star2.sprite = disabledStarSprite;
                star3.sprite = disabledStarSprite;
            }

            int quantity = quantityOverride >= 0 ? quantityOverride : bakedItem.TotalQuantity;
            // N0 prints the count with no decimals and with culture group separators, so 12345
            // shows as x12,345 in an English culture.
            quantityStockedText.text = "x" + quantity.ToString("N0");
            priceText.text = bakedItem.getPriceWithMarkup().getMoneyString();

            if (bakedItem.makesQuantity > 1)
            {
                eachText.text = "EA. (x" + bakedItem.makesQuantity.ToString() + ")";
            } else
            {
                eachText.text = "EA. (x1)";
            }
            // Returning here keeps the ingredient branch from running for baked items.
            return;
        }

        IngredientItem ingredientItem = inventoryItem.item as IngredientItem;
        if (ingredientItem != null)
        {
            icon.sprite = ingredientItem.icon;
            titleText.text = ingredientItem.itemName;
            star1.gameObject.SetActive(false);
            star2.gameObject.SetActive(false);
            star3.gameObject.SetActive(false);

            int quantity = quantityOverride >= 0 ? quantityOverride : inventoryItem.quantity;
            // Integer division by divisor rounds down: 250 units with divisor 100 show as x2, and
            // the price below uses that divided count.
            quantity = quantity / ingredientItem.divisor;

            quantityStockedText.text = "x" + quantity.ToString("N0");
            priceText.text = ingredientItem.GetMoneyValue(quantity, ingredientItem.platinumRate).getMoneyString();

            eachText.text = "";
        }
    }




    // Called by the Button component
    public void ButtonPress()
    {
        callback(assignedItem);
    }
}
