/*
 * Fills an ingredient purchase popup with three bulk options (regular, gold and platinum) and
 * carries out a purchase when one of their buttons is pressed. Init must run first. It stores the
 * ingredient in selectedIngredient, which each buy and confirm method reads, and writes the
 * per-measure prices, totals and savings percentages shown on screen. A Button*Buy handler
 * computes its total into preparedSaleTotal and checks affordability; the gold and platinum
 * handlers check membership before that. On success the matching Confirm* method deducts the
 * money, records the spending, adds the quantity to the pantry, re-runs Init and starts the exit
 * animations. Gold buying is allowed with either membership, platinum only with the platinum one.
 */
using System;
using DRAVEDEX;
using DRAVEDEX.Audio;
using DRAVEDEX.Game;
using DRAVEDEX.Game.InventorySystem;
using DRAVEDEX.UI;
using DRAVEDEX.UI.PopupManagerSystem;
using UnityEngine;
using UnityEngine.UI;

public class POPUP_IngredientShop : MonoBehaviour
{
    [Header("Title References")]
    public Image icon;
    public Text titleText;
    public Text quantityText;
    [Header("Animators")]
    public Animator fadeAnimator;
    public Animator popupAnimator;

    [Header("Regular References")]
    public Text regularOptionTitle;
    public Text regularOptionQuantity;
    public Text regularOptionPricePer;
    public Text regularOptionPer;
    public Text regularOptionTotalPrice;

    [Header("Gold References")]
    public Text goldOptionTitle;
    public Text goldOptionQuantity;
    public Text goldOptionPricePer;
    public Text goldOptionPer;
    public Text goldOptionTotalPrice;
    public Text goldOptionSavings;
    public GameObject objBtnGoldBuy;
    public GameObject objBtnGoldNoMember;

    [Header("Platinum References")]
    public Text platinumOptionTitle;
    public Text platinumOptionQuantity;
    public Text platinumOptionPricePer;
    public Text platinumOptionPer;
    public Text platinumOptionTotalPrice;
    public Text platinumOptionSavings;
    public GameObject objBtnPlatinumBuy;
    public GameObject objBtnPlatinumNoMember;

    /// <summary>
    /// Set only by Init when it gets a non-null item; every buy and confirm method dereferences it,
    /// so they assume Init has already succeeded.
    /// </summary>
    IngredientItem selectedIngredient;
    /// <summary>
    /// Written by a Button*Buy handler just before it calls the matching Confirm* method, which
    /// deducts exactly this amount; it is not cleared afterwards.
    /// </summary>
    Money preparedSaleTotal;

    /////
    public void Init(IngredientItem ingredientItem)
    {
        // A null item logs an error and hides the popup instead of filling it; selectedIngredient
        // keeps whatever it held before.
        if (ingredientItem == null)
        {
            Debug.LogError("Ingredient is NULL");
            gameObject.SetActive(false);
            return;
        }

        selectedIngredient = ingredientItem;

        icon.sprite = selectedIngredient.icon;
        titleText.text = selectedIngredient.itemName;

        // A temporary InventoryItem with only the ingredient's hash set serves as the key for
        // counting what the pantry already holds.
        InventoryItem inventoryItem = new InventoryItem();
        inventoryItem.itemHash = ingredientItem.hashName;
        int quantityFound = Inventory.Pantry.Count(inventoryItem);

        quantityText.text = "You currently have " + IngredientBar.CreateQuantityString(quantityFound, ingredientItem);

        // Prices

        //REGULAR
        regularOptionTitle.text = selectedIngredient.regularOptionName;
        // Quantity is shown with culture group separators plus a suffix chosen by
        // getAppropriateSuffix: 1 gives the singular suffix, and 1500 gives "1,500" with the
        // plural suffix.
        regularOptionQuantity.text = selectedIngredient.regularOptionQuantity.ToString("N0") + " " + getAppropriateSuffix(selectedIngredient, selectedIngredient.regularOptionQuantity);

        Money PerMoney = new Money(0, 0);
        // The price of one measure is rate times divisor. Confirm methods add optionQuantity ×
        // divisor units to the pantry, so the rate is per inventory unit and the divisor converts
        // one displayed measure into those units. For example, rate 0.05 and divisor 10 give 0.50
        // per measure.
        PerMoney.addMoney(selectedIngredient.regularRate * selectedIngredient.divisor);
        regularOptionPricePer.text = PerMoney.getMoneyString(true, Money.Context.MAINMENU);

        regularOptionPer.text = "PER " + selectedIngredient.measureSuffixSingular;

        Money totalMoney = new Money(0, 0);
        // Total is option quantity × rate × divisor, the same product ButtonRegularBuy charges.
        // For example, 4 measures at rate 0.05 and divisor 10 give 2.00.
        totalMoney.addMoney(selectedIngredient.regularOptionQuantity * selectedIngredient.regularRate * selectedIngredient.divisor);
        regularOptionTotalPrice.text = totalMoney.getMoneyString(true, Money.Context.MAINMENU);

        //GOLD
        goldOptionTitle.text = selectedIngredient.goldOptionName;
        goldOptionQuantity.text = selectedIngredient.goldOptionQuantity.ToString("N0") + " " + getAppropriateSuffix(selectedIngredient, selectedIngredient.goldOptionQuantity);

        Money goldPerMoney = new Money(0, 0);
        goldPerMoney.addMoney(selectedIngredient.goldRate * selectedIngredient.divisor);
        goldOptionPricePer.text = goldPerMoney.getMoneyString(true, Money.Context.MAINMENU);

        goldOptionPer.text = "PER " + selectedIngredient.measureSuffixSingular;

        Money goldTotalMoney = new Money(0, 0);
        goldTotalMoney.addMoney(selectedIngredient.goldOptionQuantity * selectedIngredient.goldRate * selectedIngredient.divisor);
        goldOptionTotalPrice.text = goldTotalMoney.getMoneyString(true, Money.Context.MAINMENU);

        // Savings fraction is (regular cost − gold total) / regular cost, where the regular cost
        // is the gold quantity priced at the regular rate. For example, a regular cost of 10.00
        // and a gold total of 8.00 give 0.2, shown as "SAVE 20%".
        float savings = (selectedIngredient.goldOptionQuantity * selectedIngredient.regularRate * selectedIngredient.divisor - goldTotalMoney.getMoneyValue())
            / (selectedIngredient.goldOptionQuantity * selectedIngredient.regularRate * selectedIngredient.divisor);
        // Mathf.RoundToInt rounds a .5 value to the even integer, so a fraction of 0.125 becomes
        // 12.5 and then "SAVE 12%".
        goldOptionSavings.text = "SAVE " + (Mathf.RoundToInt(savings * 100)).ToString() + "%";

        //PLATINUM
        platinumOptionTitle.text = selectedIngredient.platinumOptionName;
        platinumOptionQuantity.text = selectedIngredient.platinumOptionQuantity.ToString("N0") + " " + getAppropriateSuffix(selectedIngredient, selectedIngredient.platinumOptionQuantity);

        Money platinumPerMoney = new Money(0, 0);
        platinumPerMoney.addMoney(selectedIngredient.platinumRate * selectedIngredient.divisor);
        platinumOptionPricePer.text = platinumPerMoney.getMoneyString(true, Money.Context.MAINMENU);

        platinumOptionPer.text = "PER " + selectedIngredient.measureSuffixSingular;

        Money platinumTotalMoney = new Money(0, 0);
        platinumTotalMoney.addMoney(selectedIngredient.platinumOptionQuantity * selectedIngredient.platinumRate * selectedIngredient.divisor);
        platinumOptionTotalPrice.text = platinumTotalMoney.getMoneyString(true, Money.Context.MAINMENU);

        // Platinum uses the same formula against the regular rate, so its percentage is the saving
        // relative to the regular price, not relative to gold.
        float platinumSavings = (selectedIngredient.platinumOptionQuantity * selectedIngredient.regularRate * selectedIngredient.divisor - platinumTotalMoney.getMoneyValue())
            / (selectedIngredient.platinumOptionQuantity * selectedIngredient.regularRate * selectedIngredient.divisor);
        platinumOptionSavings.text = "SAVE " + (Mathf.RoundToInt(platinumSavings * 100)).ToString() + "%";

        //MEMBERSHIP STATUS
        if (PlayerDataController.SharedInstance.platinumMembershipUpgrade.isUnlocked || PlayerDataController.SharedInstance.goldMembershipUpgrade.isUnlocked)
        {
            objBtnGoldBuy.SetActive(true);
            objBtnGoldNoMember.SetActive(false);
        }
        else
        {
            objBtnGoldBuy.SetActive(false);
            objBtnGoldNoMember.SetActive(true);
        }

        // Platinum buying needs the platinum membership alone.
        if (PlayerDataController.SharedInstance.platinumMembershipUpgrade.isUnlocked)
        {
            objBtnPlatinumBuy.SetActive(true);
            objBtnPlatinumNoMember.SetActive(false);
        }
        else
        {
            objBtnPlatinumBuy.SetActive(false);
            objBtnPlatinumNoMember.SetActive(true);
        }

    }

    //Helper for formatting text in the popup
    public string getAppropriateSuffix(IngredientItem ingredientItem, int quantity)
    {
        // Only a quantity of exactly 1 takes the singular suffix; 0 and every other value take the
        // plural.
        if (quantity == 1)
        {
            return ingredientItem.measureSuffixSingular;
        }
        else
        {
            return ingredientItem.measureSuffixPlural;
        }
    }

    /// <summary>
    /// Only triggers the two exit animations and plays a sound; the object is not deactivated here.
    /// </summary>
    public void ButtonClosePopup()
    {
        fadeAnimator.SetTrigger("Exit");
        popupAnimator.SetTrigger("Exit");
        SoundManager.SharedInstance.PlaySound(SoundKeys.woosh);
    }

    public void ButtonRegularBuy()
    {
        // A new Money is built on every press, so a total left from an earlier press never carries
        // over.
        preparedSaleTotal = new Money(0, 0);
        preparedSaleTotal.addMoney(selectedIngredient.regularOptionQuantity * selectedIngredient.regularRate * selectedIngredient.divisor);

        // When the player can't afford the total, the shared not-enough-money popup is shown and
        // nothing is bought.
        if (!PlayerDataController.SharedInstance.playerMoney.canAfford(preparedSaleTotal))
        {
            //Do the popup for not enough.
            GameController.SharedInstance.PopupNotEnoughMoney(preparedSaleTotal, "to purchase this item.");
            return;
        }

        ConfirmRegularBuy();
    }

    void ConfirmRegularBuy()
    {
        print("Buy " + selectedIngredient.regularOptionName + " of " + selectedIngredient.itemName + " for " + preparedSaleTotal.getMoneyString(true, Money.Context.MAINMENU));

        // Money is taken first, then the spent value is added to the ingredient-spending stat,
        // which is saved right away.
        PlayerDataController.SharedInstance.playerMoney.takeMoney(preparedSaleTotal);
        Achievements.Instance.amountSpentOnIngredients += preparedSaleTotal.getMoneyValue();
        Achievements.Instance.SaveStats();

        InventoryItem ingredient = new InventoryItem();
        ingredient.itemHash = selectedIngredient.hashName;
        // Inventory quantity is in the units the rate is priced in: option quantity × divisor.
        ingredient.quantity = selectedIngredient.regularOptionQuantity * selectedIngredient.divisor;
        Inventory.Pantry.Add(ingredient, true);

        SoundManager.SharedInstance.PlaySound(SoundKeys.sell);

        // Bumps POPUP_CookBook's static update counter, then re-runs Init so the "You currently
        // have" line shows the new pantry count before the popup animates out.
        POPUP_CookBook.ui_update_code++;
        Init(selectedIngredient);
        ButtonClosePopup();
    }

    public void ButtonGoldBuy()
    {
        // Membership is checked here as well as through button visibility; without either
        // membership the handler shows the card-required message instead.
        if (PlayerDataController.SharedInstance.platinumMembershipUpgrade.isUnlocked || PlayerDataController.SharedInstance.goldMembershipUpgrade.isUnlocked)
        {
            preparedSaleTotal = new Money(0, 0);
            preparedSaleTotal.addMoney(selectedIngredient.goldOptionQuantity * selectedIngredient.goldRate * selectedIngredient.divisor);

            if (!PlayerDataController.SharedInstance.playerMoney.canAfford(preparedSaleTotal))
            {
                //Do the popup for not enough.
                GameController.SharedInstance.PopupNotEnoughMoney(preparedSaleTotal, "to purchase this item.");
                return;
            }

            ConfirmGoldBuy();
        }
        else
        {
            ButtonNoGold();
        }
    }

    /// <summary>
    /// Runs the same sequence as ConfirmRegularBuy with the gold quantity; it charges whatever
    /// ButtonGoldBuy left in preparedSaleTotal.
    /// </summary>
    void ConfirmGoldBuy()
    {
        print("Buy " + selectedIngredient.goldOptionName + " of " + selectedIngredient.itemName + " for " + preparedSaleTotal.getMoneyString(true, Money.Context.MAINMENU));

        PlayerDataController.SharedInstance.playerMoney.takeMoney(preparedSaleTotal);
        Achievements.Instance.amountSpentOnIngredients += preparedSaleTotal.getMoneyValue();
        Achievements.Instance.SaveStats();

        InventoryItem ingredient = new InventoryItem();
        ingredient.itemHash = selectedIngredient.hashName;
        ingredient.quantity = selectedIngredient.goldOptionQuantity * selectedIngredient.divisor;
        Inventory.Pantry.Add(ingredient, true);

        SoundManager.SharedInstance.PlaySound(SoundKeys.sell);

        POPUP_CookBook.ui_update_code++;
        Init(selectedIngredient);
        ButtonClosePopup();
    }

    public void ButtonPlatinumBuy()
    {
        // Only the platinum membership passes; anything else shows the platinum card-required
        // message.
        if (PlayerDataController.SharedInstance.platinumMembershipUpgrade.isUnlocked)
        {
            preparedSaleTotal = new Money(0, 0);
            preparedSaleTotal.addMoney(selectedIngredient.platinumOptionQuantity * selectedIngredient.platinumRate * selectedIngredient.divisor);

            if (!PlayerDataController.SharedInstance.playerMoney.canAfford(preparedSaleTotal))
            {
                //Do the popup for not enough.
                GameController.SharedInstance.PopupNotEnoughMoney(preparedSaleTotal, "to purchase this item.");
                return;
            }

            ConfirmPlatinumBuy();
        }
        else
        {
            ButtonNoPlatinum();
        }
    }
    /// <summary>
    /// Runs the same sequence as ConfirmRegularBuy with the platinum quantity and the total
    /// prepared by ButtonPlatinumBuy.
    /// </summary>
    void ConfirmPlatinumBuy()
    {
        print("Buy " + selectedIngredient.platinumOptionName + " of " + selectedIngredient.itemName + " for " + preparedSaleTotal.getMoneyString(true, Money.Context.MAINMENU));

        PlayerDataController.SharedInstance.playerMoney.takeMoney(preparedSaleTotal);
        Achievements.Instance.amountSpentOnIngredients += preparedSaleTotal.getMoneyValue();
        Achievements.Instance.SaveStats();

        InventoryItem ingredient = new InventoryItem();
        ingredient.itemHash = selectedIngredient.hashName;
        ingredient.quantity = selectedIngredient.platinumOptionQuantity * selectedIngredient.divisor;
        Inventory.Pantry.Add(ingredient, true);

        SoundManager.SharedInstance.PlaySound(SoundKeys.sell);

        POPUP_CookBook.ui_update_code++;
        Init(selectedIngredient);
        ButtonClosePopup();
    }

    /// <summary>
    /// Shows a simple titled message saying the gold card is needed. The first button is an empty
    /// placeholder and "OKAY" only dismisses; neither has a callback.
    /// </summary>
    public void ButtonNoGold()
    {
        PopupManager.SharedInstance.Display(PopupTemplateName.SimpleTitle,
            new System.Collections.Generic.List<PopupButton>()
            {
            new PopupButton(ButtonThemes.None, "", null),
            new PopupButton(ButtonThemes.Normal, "OKAY", null)
            },
            new System.Collections.Generic.List<string>()
            {
            "Wholesale Card Required",
            "\"Gold Wholesale Membership Card\"\n is required for this discount.\n\nUnlock in the 'Bakery Upgrades' menu."
            },

            null);
    }

    /// <summary>
    /// Shows the same message layout as ButtonNoGold, naming the platinum card.
    /// </summary>
    public void ButtonNoPlatinum()
    {
        PopupManager.SharedInstance.Display(PopupTemplateName.SimpleTitle,
            new System.Collections.Generic.List<PopupButton>()
            {
            new PopupButton(ButtonThemes.None, "", null),
            new PopupButton(ButtonThemes.Normal, "OKAY", null)
            },
            new System.Collections.Generic.List<string>()
            {
            "Wholesale Card Required",
            "\"Platinum Wholesale Membership Card\"\n is required for this discount.\n\nUnlock in the 'Bakery Upgrades' menu."
            },

            null);
    }
}
