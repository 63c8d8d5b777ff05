/*
 * Draws one slot of the popular-items list in one of three states: locked behind an upgrade,
 * empty, or showing an item. An item slot's background shows whether the item is on the bakery
 * shelf, and it also shows how many of the item are held. Update rewrites the timer text from the
 * item's timeRemaining, but only when the formatted string changes. A tap either explains the
 * required upgrade or hands the item to BusinessController.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DRAVEDEX.Utility;
using DRAVEDEX.Data;
using DRAVEDEX.Game.InventorySystem;
using DRAVEDEX.UI.PopupManagerSystem;

public class PopularItemPrefab : MonoBehaviour {

    public Sprite refSpriteGreen;
    public Sprite refSpriteRed;
    public Sprite refSpriteNormal;
    public Sprite refSpriteLocked;

    public Image icon;
    public Image iconBG;
    public TextMeshProUGUI timerText;
    public TextMeshProUGUI quantityText;

    public GameObject objHidden;    // Used to double check that you cannot interact with it

    /// <summary>
    /// Null stands for an empty slot.
    /// </summary>
    private BusinessController.PopularItem popularItem;

    public void Init(BusinessController.PopularItem popularItem = null)
    {
        this.popularItem = popularItem;
        // The cached text is reset so that the next Update writes the timer again.
        displayText = "";

        // The upgrade lock is checked before emptiness, and the button stays interactive so that a
        // tap can explain which upgrade is needed.
        if (popularItem != null && popularItem.requiredUpgrade != null && !popularItem.requiredUpgrade.isUnlocked)
        {
            GetComponent<Button>().interactable = true;
            objHidden.SetActive(false);

            icon.gameObject.SetActive(false);
            iconBG.sprite = refSpriteLocked;

            timerText.text = "Level " + popularItem.requiredUpgrade.minLevel;
            quantityText.text = "";
        }
        else
        if (popularItem == null || popularItem.catalogHash == "")
        {
            // An empty slot disables its button and shows objHidden.
            GetComponent<Button>().interactable = false;
            objHidden.SetActive(true);

            icon.gameObject.SetActive(false);
            iconBG.sprite = refSpriteNormal;
            timerText.text = "";
            quantityText.text = "";
        }
        else
        {
            GetComponent<Button>().interactable = true;
            objHidden.SetActive(false);

            icon.gameObject.SetActive(true);

            ItemData itemData = Catalog.Get<ItemData>(popularItem.catalogHash);
            icon.sprite = itemData.icon;

            InventoryItem invItem = new InventoryItem();
            // A throwaway InventoryItem holding only the hash is used for the shelf lookup.
            invItem.itemHash = itemData.hashName;

            // Green or red is shown only once the bakery slots have loaded; before that the slot
            // uses the normal background.
            if (BakeryController.SharedInstance.bakerySlotManager.AreSlotsLoaded == true)
            {
                if (BakeryController.SharedInstance.bakerySlotManager.isAvailableOnShelf(invItem) == true)
                {
                    iconBG.sprite = refSpriteGreen;
                }
                else
                {
                    iconBG.sprite = refSpriteRed;
                }
            }
            else
            {
                iconBG.sprite = refSpriteNormal;
            }

            // displayText was just emptied, so the timer stays blank until the next Update fills
            // it.
            timerText.text = displayText;

            int quantity = Inventory.Bakery.Count(itemData.hashName) + Inventory.BakeryHidden.Count(itemData.hashName);
            // The count adds the bakery and hidden bakery inventories and is shown only above 1;
            // for example 1 shows blank and 1200 shows "1,200".
            quantityText.text = quantity > 1 ? quantity.ToString("N0") : "";
        }
    }
   
    void Update()
    {
        // This runs for every non-null item, locked ones included, and writes the text only when
        // the formatted value changes.
        if(popularItem != null)
        {
            // The remaining seconds are rounded, then formatted with two units in one-letter
            // style.
            string updatedDisplayText = TimeSystem.secondsToTimeString(Mathf.RoundToInt(popularItem.timeRemaining), 2, TimeSystem.TimeStringType.OneLetter);

            if (displayText != updatedDisplayText)
            {
                displayText = updatedDisplayText;
                timerText.text = displayText;
            }
        }
    }

    public void ButtonPressed()
    {
        // An empty slot's button is disabled in Init, so this path expects popularItem to be set.
        if(popularItem.requiredUpgrade != null && !popularItem.requiredUpgrade.isUnlocked)
        {
            PopupManager.SharedInstance.Display(PopupTemplateName.SimpleImage,
                    new List<PopupButton>() { new PopupButton(ButtonThemes.None, "", null), new PopupButton(ButtonThemes.Normal, "CLOSE", null) },
                    new List<string>() { "Upgrade Required", "You need the upgrade\n<b><size=150%>'"+popularItem.requiredUpgrade.upgradeName+"'</size></b>\nto research this item." },
                    new List<Sprite>() { popularItem.requiredUpgrade.icon });
        }
        else
        {
            BusinessController.SharedInstance.DisplayPopularItemInfo(popularItem);
        }
    }

    // Usage

    private string displayText = "";
}
