/*
 * Shows one baked item's pricing row. Init fills in the icon, the name and up to three stars, then
 * UpdateUI draws the prices, the estimated net profit, the highlighted markup button and the
 * selling-experience bonus line. Five button handlers change the item's CurrentPriceMarkup and
 * redraw; in non-paid mode they only open the premium popup. The bar keeps the BakedItem given to
 * Init, so Init must run before UpdateUI or any button handler.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ItemFinanceBar : MonoBehaviour
{
    [Header("References")]
    public Sprite enabledStarSprite;
    public Sprite disabledStarSprite;
    /// <summary>
    /// Its isUnlocked flag decides whether the bonus line gets a "(Requires ...)" suffix with this
    /// upgrade's name.
    /// </summary>
    public Upgrade upgradeRequiredForSellingXP;
    /// <summary>
    /// Grey sprites mark unselected markup buttons; UpdateUI swaps in the matching _Color sprite
    /// for the current markup only, with level 1 for Clearance through level 5 for VeryHigh.
    /// </summary>
    public Sprite buttonPriceLevel1_Grey;
    public Sprite buttonPriceLevel2_Grey;
    public Sprite buttonPriceLevel3_Grey;
    public Sprite buttonPriceLevel4_Grey;
    public Sprite buttonPriceLevel5_Grey;
    public Sprite buttonPriceLevel1_Color;
    public Sprite buttonPriceLevel2_Color;
    public Sprite buttonPriceLevel3_Color;
    public Sprite buttonPriceLevel4_Color;
    public Sprite buttonPriceLevel5_Color;
    /// <summary>
    /// Price text colours, one per markup level, in the same 1-to-5 order as the buttons.
    /// </summary>
    public Color textColor1;
    public Color textColor2;
    public Color textColor3;
    public Color textColor4;
    public Color textColor5;

    [Header("UI")]
    public Image priceLevelButtonImage1;
    public Image priceLevelButtonImage2;
    public Image priceLevelButtonImage3;
    public Image priceLevelButtonImage4;
    public Image priceLevelButtonImage5;
    public Image icon;
    public Image star1;
    public Image star2;
    public Image star3;
    public TextMeshProUGUI titleText;
    public TextMeshProUGUI priceText;
    public TextMeshProUGUI netProfitText;
    public TextMeshProUGUI batchText;
    public TextMeshProUGUI bonusText;

    /// <summary>
    /// Set by Init and read by every other method; it stays null until Init runs.
    /// </summary>
    BakedItem bakedItem;

    public void Init(BakedItem bakedItem)
    {
        this.bakedItem = bakedItem;
        icon.sprite = bakedItem.icon;
        titleText.text = bakedItem.itemName;

        // A count of 3 or more lights all three stars, and zero or below leaves all three grey.
        // For example, 2 gives enabled, enabled, disabled.
        int numberOfStars = bakedItem.HowManyStars;
        if(numberOfStars >= 3)
        {
            star1.sprite = enabledStarSprite;
            star2.sprite = enabledStarSprite;
            star3.sprite = enabledStarSprite;
        }
        else if(numberOfStars == 2)
        {
            star1.sprite = enabledStarSprite;
            star2.sprite = enabledStarSprite;
            star3.sprite = disabledStarSprite;
        }
        else if(numberOfStars == 1)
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

        UpdateUI();
    }

    /// <summary>
    /// Resets all five buttons to grey so that UpdateUI can then colour only the current one.
    /// </summary>
    void InactiveAllButtons()
    {
        priceLevelButtonImage1.sprite = buttonPriceLevel1_Grey;
        priceLevelButtonImage2.sprite = buttonPriceLevel2_Grey;
        priceLevelButtonImage3.sprite = buttonPriceLevel3_Grey;
        priceLevelButtonImage4.sprite = buttonPriceLevel4_Grey;
        priceLevelButtonImage5.sprite = buttonPriceLevel5_Grey;
    }

    public void UpdateUI()
    {
        // Greying first matters: without it, a previously chosen markup button would stay coloured
        // next to the new one.
        InactiveAllButtons();

        // text
        priceText.text = bakedItem.getPriceWithMarkup(true, -1, false).getMoneyString(true, 100);
        // This is the same price call as above except that its first argument is false; the result
        // is wrapped as "(amount/batch)".
        batchText.text = "(" + bakedItem.getPriceWithMarkup(false, -1, false).getMoneyString(true, 100) + "/batch)";

        float estimatedProfitPercent = bakedItem.getEstimatedProfitPercent(true);
        string profitString = "";
        // The sign is written by hand and the magnitude is rounded to a whole percent by N0, so
        // 12.6 gives "+13%" and -7.2 gives "-7%".
        if(estimatedProfitPercent > 0)
        {
            profitString = "+" + estimatedProfitPercent.ToString("N0") + "%";
        }
        else if(estimatedProfitPercent < 0)
        {
            profitString = "-" + Mathf.Abs(estimatedProfitPercent).ToString("N0") + "%";
        }
        else
        {
            profitString = "0%";
        }
        netProfitText.text = profitString + " NET PROFIT";


        string bonusSellingExperienceString = "";
        // Each markup colours its own button and the price text and sets the bonus line. Normal
        // has no bonus. A value matching no case leaves every button grey, the price colour
        // unchanged and the line empty.
        switch (bakedItem.CurrentPriceMarkup)
        {
            case BakedItem.PriceMarkup.Clearance:
                priceLevelButtonImage1.sprite = buttonPriceLevel1_Color;
                priceText.color = textColor1;
                bonusSellingExperienceString = "+30% Selling Experience";
                break;
            case BakedItem.PriceMarkup.Sale:
                priceLevelButtonImage2.sprite = buttonPriceLevel2_Color;
                priceText.color = textColor2;
                bonusSellingExperienceString = "+15% Selling Experience";
                break;
            case BakedItem.PriceMarkup.Normal:
                priceLevelButtonImage3.sprite = buttonPriceLevel3_Color;
                priceText.color = textColor3;
                bonusSellingExperienceString = "";
                break;
            case BakedItem.PriceMarkup.High:
                priceLevelButtonImage4.sprite = buttonPriceLevel4_Color;
                priceText.color = textColor4;
                bonusSellingExperienceString = "-15% Selling Experience";
                break;
            case BakedItem.PriceMarkup.VeryHigh:
                priceLevelButtonImage5.sprite = buttonPriceLevel5_Color;
                priceText.color = textColor5;
                bonusSellingExperienceString = "-30% Selling Experience";
                break;
        }

        // The suffix is added only while the upgrade is locked and there is a bonus to show,
        // giving "+15% Selling Experience (Requires " followed by the upgrade's name and ")".
        if (upgradeRequiredForSellingXP.isUnlocked == false)
        {
            if (string.IsNullOrEmpty(bonusSellingExperienceString) == false)
            {
                bonusSellingExperienceString += " (Requires " + upgradeRequiredForSellingXP.upgradeName + ")";
            }
        }

        bonusText.text = bonusSellingExperienceString;
    }

    /// <summary>
    /// Every markup handler has this shape. In non-paid mode it opens the premium pricing popup and
    /// leaves the markup unchanged; otherwise it sets the markup and redraws only when the value
    /// actually changes.
    /// </summary>
    public void ButtonSetClearance()
    {
        if(GameController.PAID_VERSION_MODE == false)
        {
            BakeryController.SharedInstance.PopupEditPricePremium();
            return;
        }

        if(bakedItem.CurrentPriceMarkup != BakedItem.PriceMarkup.Clearance)
        {
            bakedItem.CurrentPriceMarkup = BakedItem.PriceMarkup.Clearance;
            UpdateUI();
        }
    }

    public void ButtonSetSale()
    {
        if(GameController.PAID_VERSION_MODE == false)
        {
            BakeryController.SharedInstance.PopupEditPricePremium();
            return;
        }

        if(bakedItem.CurrentPriceMarkup != BakedItem.PriceMarkup.Sale)
        {
            bakedItem.CurrentPriceMarkup = BakedItem.PriceMarkup.Sale;
            UpdateUI();
        }
    }

    public void ButtonSetNormal()
    {
        if(GameController.PAID_VERSION_MODE == false)
        {
            BakeryController.SharedInstance.PopupEditPricePremium();
            return;
        }

        if(bakedItem.CurrentPriceMarkup != BakedItem.PriceMarkup.Normal)
        {
            bakedItem.CurrentPriceMarkup = BakedItem.PriceMarkup.Normal;
            UpdateUI();
        }
    }

    public void ButtonSetHigh()
    {
        if(GameController.PAID_VERSION_MODE == false)
        {
            BakeryController.SharedInstance.PopupEditPricePremium();
            return;
        }

        if(bakedItem.CurrentPriceMarkup != BakedItem.PriceMarkup.High)
        {
            bakedItem.CurrentPriceMarkup = BakedItem.PriceMarkup.High;
            UpdateUI();
        }
    }

    public void ButtonSetVeryHigh()
    {
        if(GameController.PAID_VERSION_MODE == false)
        {
            BakeryController.SharedInstance.PopupEditPricePremium();
            return;
        }

        if(bakedItem.CurrentPriceMarkup != BakedItem.PriceMarkup.VeryHigh)
        {
            bakedItem.CurrentPriceMarkup = BakedItem.PriceMarkup.VeryHigh;
            UpdateUI();
        }
    }
}
