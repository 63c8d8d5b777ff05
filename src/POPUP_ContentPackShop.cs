/*
 * Builds the shop popup for the active content pack: a scrolling list of item prefabs, plus a
 * bottom panel that spends pack currency to unlock the next recipe. Each prefab gets this popup in
 * Init and calls back into ButtonPress_Purchase, ButtonPress_Activate or ButtonPress_Deactivate. A
 * purchase or recipe unlock first shows a confirmation popup, and its BUY callback (BuyShopItem or
 * BuyNewRecipe) does the spending; selectedShopItem carries the chosen item between the two steps.
 * Activating or buying an item first deactivates every item with the same groupID, and after each
 * change UpdateUI rebuilds the whole list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DRAVEDEX.Utility;
using DRAVEDEX.Data;
using DRAVEDEX.UI.PopupManagerSystem;

public class POPUP_ContentPackShop : MonoBehaviour 
{
    [Header("Popup")]
    public Style_PopupBG stylePopupBG;
    public Button exitButton;

    [Header("Shop Items")]
    public GameObject prefabContentPackShopItem;
    public ScrollRect shopItemScrollRect;

    [Header("Unlock Recipes")]
    public Sprite currencyBG_CanAfford;
    public Sprite currencyBG_CannotAfford;
    public Image currencyBG;
    public Image unlockRecipeButtonCurrencyIcon;
    public TextMeshProUGUI unlockRecipeButtonText;
    public GameObject objCurrency;
    public Button btnUnlockRecipe;
    public TextMeshProUGUI unlockRecipeTitleText; // UNLOCK RECIPE or maxed out
    /// <summary>
    /// The bar's fill shows the pack's current level divided by its max level.
    /// </summary>
    public Image recipesUnlockedProgressBar;

    /// <summary>
    /// These flags block re-entry while a handler runs, and each is cleared before its method
    /// returns.
    /// </summary>
    private bool isProcessingButtonPress;
    private bool isProcessingUnlock;

    /// <summary>
    /// Set when the purchase confirmation opens, and cleared by CANCEL or after BuyShopItem
    /// finishes.
    /// </summary>
    private ContentPackManager.ShopItem selectedShopItem = null; // Item about to be bought

    public void OnEnable()
    {
        // Both flags are reset each time the popup opens, so a state left over from before cannot
        // lock the buttons.
        isProcessingButtonPress = false;
        isProcessingUnlock = false;
        UpdateUI();
    }

    private void Close()
    {
        // The popup closes by invoking the exit button's click handlers, so everything wired to
        // that button runs too.
        exitButton.onClick.Invoke();
    }

    public void UpdateUI()
    {
        // Old rows are removed first so repeated refreshes do not pile up duplicates.
        ClearScrollContent();

        ContentPackManager packManager = ContentPackController.SharedInstance.CurrentPackManager;

        if (packManager == null)
        {
            // With no active pack the popup logs an error and hides itself before touching any UI.
            Debug.LogError("There is no active pack!");
            gameObject.SetActive(false);
            return;
        }

        stylePopupBG.SetStyle(packManager.stylePopupBG);

        // Populate Items
        foreach (ContentPackManager.ShopItem shopItem in packManager.ShopItems)
        {
            GameObject obj = Instantiate(prefabContentPackShopItem, shopItemScrollRect.content);
            ContentPackShopItemPrefab prefab = obj.GetComponent<ContentPackShopItemPrefab>();
            prefab.Init(shopItem, this);
        }

        // Bottom info

        unlockRecipeButtonCurrencyIcon.sprite = packManager.packCurrency.currencyIcon;
        // The recipe price is the pack's XPtoLevelUp, formatted with group separators, for example
        // 1500 as "1,500" in cultures that use commas.
        unlockRecipeButtonText.text = packManager.XPtoLevelUp.ToString("N0");

        if (packManager.packCurrency.CanAfford(packManager.XPtoLevelUp))
        {
            currencyBG.sprite = currencyBG_CanAfford;
        }
        else
        {
            currencyBG.sprite = currencyBG_CannotAfford;
        }

        // How full the progress bar is
        float progressFill = (float)packManager.CurrentLevel / packManager.MaxLevel;
        recipesUnlockedProgressBar.fillAmount = progressFill;

        // At max level the price is hidden and the unlock button is disabled.
        if (progressFill >= 1)   // Maxed out
        {
            objCurrency.SetActive(false);
            btnUnlockRecipe.interactable = false;
            unlockRecipeTitleText.text = "MAX LEVEL";
        }
        else
        {
            objCurrency.SetActive(true);
            btnUnlockRecipe.interactable = true;
            unlockRecipeTitleText.text = "UNLOCK RECIPE";
        }
    }

    private void ClearScrollContent()
    {
        // Children are copied into a list first so the loop does not walk the transform while it
        // is being changed.
        List<Transform> tfList = new List<Transform>();

        foreach (Transform t in shopItemScrollRect.content)
            tfList.Add (t);

        for (int i = 0; i < tfList.Count; i++)
            Destroy(tfList[i].gameObject);
    }

    public void ButtonPress_Purchase(ContentPackManager.ShopItem shopItem)
    {
        if (isProcessingButtonPress == false)
        {
            isProcessingButtonPress = true;

            print("Purchase: " + shopItem.itemName);
            ContentPackManager packManager = ContentPackController.SharedInstance.CurrentPackManager;

            if (packManager != null)
            {
                // Any status other than Available, whether activated or deactivated, is reported
                // as already unlocked.
                if (shopItem.CurrentStatus != ContentPackManager.ShopItem.Status.Available) // Problem
                {
                    PopupManager.SharedInstance.Display(PopupTemplateName.Simple,
                    new List<PopupButton>() { new PopupButton(ButtonThemes.None, "", null), new PopupButton(ButtonThemes.Normal, "OKAY", null) },
                    new List<string>() { "Item already unlocked!" });
                }
                else if (packManager.packCurrency.CanAfford(shopItem.cost))
                {
                    if (shopItem.hasPrerequisites())
                    {
                        selectedShopItem = shopItem; // Remember the item

                        Sprite s = shopItem.icon;
                        string itemName = shopItem.itemName;

                        // When the item has a locked icon, the confirmation shows that icon and
                        // the category name in place of the item itself.
                        if (shopItem.itemLockedIcon != null)
                        {
                            s = shopItem.itemLockedIcon;
                            itemName = shopItem.categoryName;
                        }

                        // CANCEL clears selectedShopItem, and BUY runs BuyShopItem on it; the text
                        // shows the cost with the currency name for that amount.
                        PopupManager.SharedInstance.Display(PopupTemplateName.SimpleImage,
                            new List<PopupButton>() { new PopupButton(ButtonThemes.Normal, "CANCEL", new System.Action(ClearSelectedItem)), new PopupButton(ButtonThemes.Positive, "BUY",  new System.Action(BuyShopItem)) },
                            new List<string>() { "Buy " + itemName + "?", "Purchase this item for \n<size=120%><b>" + shopItem.cost.ToString("N0") + " " + packManager.packCurrency.GetCurrencyName(shopItem.cost) + "?" },
                            new List<Sprite>() { s });
                    }
                    else
                    {
                        string requirements = "";

                        // Every prerequisite upgrade is listed, one per line, behind a bullet.
                        foreach(Upgrade upgradeItem in shopItem.prerequisiteUpgrades)
                        {
                            requirements += "* " + upgradeItem.upgradeName + "\n";
                        }

                        PopupManager.SharedInstance.Display(PopupTemplateName.Simple,
                                new List<PopupButton>() { new PopupButton(ButtonThemes.None, "", null), new PopupButton(ButtonThemes.Normal, "OKAY", null) },
                                new List<string>() { "You need to unlock these first:\n\n"+requirements });
                    }
                }
                else
                {
                    PopupManager.SharedInstance.Display(PopupTemplateName.Simple,
                            new List<PopupButton>() { new PopupButton(ButtonThemes.None, "", null), new PopupButton(ButtonThemes.Normal, "OKAY", null) },
                            new List<string>() { "You don't have enough tokens." });
                }
            }

            // The flag is cleared within the same call, so it does not cover the confirmation
            // popup's later callbacks.
            isProcessingButtonPress = false;
        }
    }

    private void ClearSelectedItem()
    {
        selectedShopItem = null;
    }

    private void BuyShopItem()
    {
        ContentPackManager packManager = ContentPackController.SharedInstance.CurrentPackManager;

        if (packManager != null)
        {
            // The stored item's cost is spent, then its group is cleared, and the item is set
            // straight to Activated.
            packManager.RemoveCurrency(selectedShopItem.cost);

            // Clearing the group before activating leaves the bought item as the only active one
            // in its group.
            packManager.DeactivateAllShopItems(selectedShopItem.groupID);

            selectedShopItem.CurrentStatus = ContentPackManager.ShopItem.Status.Activated;

            UpdateUI();

            // The selection is cleared only after UpdateUI, once the purchase has been applied.
            ClearSelectedItem();
        }
    }

    public void ButtonPress_Activate(ContentPackManager.ShopItem shopItem)
    {
        if (isProcessingButtonPress == false)
        {
            isProcessingButtonPress = true;

            // Only a Deactivated item, meaning an owned but inactive one, can be activated.
            if (shopItem.CurrentStatus != ContentPackManager.ShopItem.Status.Deactivated) 
            {
                PopupManager.SharedInstance.Display(PopupTemplateName.Simple,
                new List<PopupButton>() { new PopupButton(ButtonThemes.None, "", null), new PopupButton(ButtonThemes.Normal, "OKAY", null) },
                new List<string>() { "Unable to activate item!" });
            }
            else
            {
                ContentPackManager packManager = ContentPackController.SharedInstance.CurrentPackManager;

                if (packManager != null)
                {
                    print("Activate: " + shopItem.itemName);

                    // Activation is exclusive within a group, the same rule BuyShopItem follows.
                    packManager.DeactivateAllShopItems(shopItem.groupID);
                    shopItem.CurrentStatus = ContentPackManager.ShopItem.Status.Activated;
                    UpdateUI();
                }
                else
                {
                    Debug.LogWarning("Content Pack Manager not found!");
                }
            }

            isProcessingButtonPress = false;
        }
    }

    public void ButtonPress_Deactivate(ContentPackManager.ShopItem shopItem)
    {
        if (isProcessingButtonPress == false)
        {
            isProcessingButtonPress = true;

            print("Deactivate: " + shopItem.itemName);

            // Only an Activated item can be deactivated; other items in its group stay as they
            // are.
            if (shopItem.CurrentStatus != ContentPackManager.ShopItem.Status.Activated)
            {
                PopupManager.SharedInstance.Display(PopupTemplateName.Simple,
                new List<PopupButton>() { new PopupButton(ButtonThemes.None, "", null), new PopupButton(ButtonThemes.Normal, "OKAY", null) },
                new List<string>() { "Unable to deactivate item!" });
            }
            else
            {
                shopItem.CurrentStatus = ContentPackManager.ShopItem.Status.Deactivated;
                UpdateUI();
            }

            isProcessingButtonPress = false;
        }
    }

    public void ButtonPress_UnlockRecipe()
    {
        // This method has no re-entry flag; the unlock itself is guarded inside BuyNewRecipe.
        ContentPackManager packManager = ContentPackController.SharedInstance.CurrentPackManager;

        if (packManager != null)
        {
            // The price is read here only for the affordability check and the popup text;
            // BuyNewRecipe reads it again.
            int currencyNeeded = packManager.XPtoLevelUp;

            if (packManager.packCurrency.CanAfford(currencyNeeded))
            {
                PopupManager.SharedInstance.Display(PopupTemplateName.SimpleTitle,
                    new List<PopupButton>() { new PopupButton(ButtonThemes.Normal, "CANCEL", null), new PopupButton(ButtonThemes.Positive, "BUY",  new System.Action(BuyNewRecipe)) },
                    new List<string>() { "Unlock New Recipe?", "Are you sure you want to unlock a recipe for\n<size=120%><b>" + currencyNeeded.ToString("N0") + " " + packManager.packCurrency.GetCurrencyName(currencyNeeded) + "?" });
            }
            else
            {
                PopupManager.SharedInstance.Display(PopupTemplateName.Simple,
                        new List<PopupButton>() { new PopupButton(ButtonThemes.None, "", null), new PopupButton(ButtonThemes.Normal, "OKAY", null) },
                        new List<string>() { "You don't have enough tokens to unlock a recipe yet." });
            }
        }
    }

    private void BuyNewRecipe()
    {
        if (isProcessingUnlock == false)
        {
            isProcessingUnlock = true;

            ContentPackManager packManager = ContentPackController.SharedInstance.CurrentPackManager;

            if (packManager != null)
            {
                // The price is captured before UnlockRecipe, so the amount charged is the one for
                // the level being unlocked even if the unlock changes XPtoLevelUp.
                int currencyNeeded = packManager.XPtoLevelUp;

                // Currency is removed and the popup closed only when the unlock succeeds; on
                // failure nothing is spent and the popup stays open.
                if (packManager.UnlockRecipe() == true)
                {
                    packManager.RemoveCurrency(currencyNeeded);

                    Close();
                }
            }

            isProcessingUnlock = false;
        }
    }
}
