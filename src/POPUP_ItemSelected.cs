/*
 * Shows the details of a baked item held in the inventory (icon, name, star rating, quantity and
 * marked-up sell price) and hands the pick-up and edit-price actions back to the caller through
 * callbacks. Init stores all three callbacks before it looks at the item. Because of that,
 * ClosePopup and the buttons use them even when the item yields no BakedItem and the popup is left
 * inactive.
 */
using System;
using DRAVEDEX.Game;
using DRAVEDEX.Game.InventorySystem;
using DRAVEDEX.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class POPUP_ItemSelected : MonoBehaviour
{
    public Sprite enabledStarSprite;
    public Sprite disabledStarSprite;
    public Animator fadeAnimator;
    public Animator popupAnimator;
    public Style_PopupBG stylePopupBG;
    public Image icon;
    public TextMeshProUGUI titleText;
    public Image star1;
    public Image star2;
    public Image star3;
    public TextMeshProUGUI quantityText;
    public TextMeshProUGUI sellPriceText;

    /// <summary>
    /// Any of these may be null; each use checks first.
    /// </summary>
    Action pickupCallback;
    Action editpriceCallback;
    Action onCloseCallback;
    /////
    public void Init(InventoryItem inventoryItem, Action pickupCallback, Action editpriceCallback, Action onCloseCallback)
    {
        this.pickupCallback = pickupCallback;
        this.editpriceCallback = editpriceCallback;
        this.onCloseCallback = onCloseCallback;

        // If GetItem returns null, nothing is displayed and the object is not activated.
        BakedItem bakedItem = inventoryItem.GetItem<BakedItem>();

        if (bakedItem != null)
        {
            icon.sprite = bakedItem.icon;
            titleText.text = bakedItem.itemName;

            // Content pack items take the current pack's background style when a pack manager
            // exists; every other case uses the game's default style.
            if (bakedItem.IsContentPackItem && ContentPackController.SharedInstance.CurrentPackManager != null)
            {
                stylePopupBG.SetStyle(ContentPackController.SharedInstance.CurrentPackManager.stylePopupBG);
            }
            else
            {
                stylePopupBG.SetStyle(GameController.SharedInstance.defaultStylePopupBG);
            }

            int stars = bakedItem.HowManyStars;
            // A count above 3 still lights three stars, and 0 or a negative count lights none.
            if (stars >= 3)
            {
                star1.sprite = enabledStarSprite;
                star2.sprite = enabledStarSprite;
                star3.sprite = enabledStarSprite;
            }
            else if (stars == 2)
            {
                star1.sprite = enabledStarSprite;
                star2.sprite = enabledStarSprite;
                star3.sprite = disabledStarSprite;
            }
            else if (stars == 1)
            {
                star1.sprite = enabledStarSprite;
                star2.sprite = disabledStarSprite;
                star3.sprite = disabledStarSprite;
            }
            else
            {
                star1.sprite = disabledStarSprite;
                star2.sprite = disabledStarSprite;
                star3.sprite = disabledStarSprite;
            }

            int quantityFound = inventoryItem.quantity;
            
            int totalNeeded = bakedItem.TotalQuantity;

           
            // Shows the quantity alone when it equals the item's TotalQuantity, otherwise "have /
            // total": 7 of 12 reads "7 / 12".
            if (quantityFound == totalNeeded)
            {
                quantityText.text = quantityFound.ToString("N0");
            }
            else
            {
                quantityText.text = quantityFound.ToString("N0") + " / " + totalNeeded.ToString("N0");
            }

            sellPriceText.text = bakedItem.getPriceWithMarkup(true, -1, false).getMoneyString(true, Money.Context.MAINMENU);

            gameObject.SetActive(true);
        }
    }

    public void ClosePopup()
    {
        fadeAnimator.SetTrigger("Exit");
        popupAnimator.SetTrigger("Exit");

        if (onCloseCallback != null)
        {
            onCloseCallback();
        }
    }

    /// <summary>
    /// The popup closes only after the callback runs, and only if one was given; with no pickup
    /// callback the button does nothing.
    /// </summary>
    public void ButtonPressPickUp()
    {
        if (pickupCallback != null)
        {
            pickupCallback();
            ClosePopup();
        }
    }

    public void ButtonPressEditPrice()
    {
        if (editpriceCallback != null)
        {
            editpriceCallback();
            ClosePopup();
        }
    }
}
