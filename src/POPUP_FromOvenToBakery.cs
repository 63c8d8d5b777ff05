/*
 * Handles a finished batch. Init fills the popup with the item's look, output count, sale price
 * and rewards, and the move button puts the batch into the bakery inventory. Moving also raises
 * the matching per-category achievement total, credits any pack bonus currency and grants
 * experience below max level, then closes. The inProcess flag, reset on each enable, allows one
 * move per opening.
 */
using UnityEngine;
using UnityEngine.UI;
using DRAVEDEX.Game.InventorySystem;

public class POPUP_FromOvenToBakery : MonoBehaviour
{
    public Sprite enabledStarSprite;
    public Sprite disabledStarSprite;
    public Style_PopupBG stylePopupBG;
    public Image icon;
    public Text titleText;
    public Image star1;
    public Image star2;
    public Image star3;
    public Text makesQuantityText;
    public Text sellsForText;
    public Text experienceText;
    public Animator fadeAnimator;
    public Animator popupAnimator;
    BakedItem selectedItemBaking;
    float timer = 0f;
    bool inProcess = false;

    private void OnEnable()
    {
        inProcess = false;
    }

    public void Init(BakedItem itemBaking)
    {
        selectedItemBaking = itemBaking;
        icon.sprite = itemBaking.icon;
        titleText.text = itemBaking.itemName;

        // Pack styling needs both a pack item and a loaded pack manager. Otherwise the default
        // style is used.
        if (itemBaking.IsContentPackItem && ContentPackController.SharedInstance.CurrentPackManager != null)
        {
            stylePopupBG.SetStyle(ContentPackController.SharedInstance.CurrentPackManager.stylePopupBG);
        }
        else
        {
            stylePopupBG.SetStyle(GameController.SharedInstance.defaultStylePopupBG);
        }

        // The star count lights sprites from left to right. For example, 2 lights the first two
        // and 0 lights none.
        int stars = itemBaking.HowManyStars;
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

        makesQuantityText.text = itemBaking.makesQuantity.ToString("N0");
        // The sale price includes markup and is formatted by the money string helper.
        sellsForText.text = itemBaking.getPriceWithMarkup().getMoneyString();
        // At max level, the experience line is replaced by a note, matching the move step, which
        // grants no experience there.
        if (PlayerDataController.SharedInstance.playerLevel.isMaxLevel())
        {
            experienceText.text = "Already at Max Level";
        } else
        {
            experienceText.text = "+" + itemBaking.getExperience().ToString("N0") + " Experience";
        }

        int bonus = selectedItemBaking.getBonusCurrencyCredits();
        if (bonus > 0 && ContentPackController.SharedInstance.CurrentPackManager != null)
        {
            // Bonus currency goes on a second line of the same text. For example, a bonus of 5
            // adds a line with +5 and the currency name returned for 5.
            experienceText.text += "\n+" + bonus.ToString("N0") + " " + ContentPackController.SharedInstance.CurrentPackManager.packCurrency.GetCurrencyName(bonus);
        }

        gameObject.SetActive(true);
    }

    public void ButtonClosePopup()
    {
        fadeAnimator.SetTrigger("Exit");
        popupAnimator.SetTrigger("Exit");
    }

    public void ButtonMoveToBakery()
    {
        // Guards against a double tap adding the batch twice. The flag stays set until the popup
        // is enabled again.
        if (!inProcess)
        {
            inProcess = true;
            // Adds the whole batch. For example, a makesQuantity of 12 puts 12 of the item into
            // bakery stock.
            Inventory.Bakery.Add(selectedItemBaking, selectedItemBaking.makesQuantity);
            // Each category feeds its own achievement total and saves the stats at once. A Cookie
            // batch of 12 raises numberOfCookiesBaked by 12, and a category with no case changes
            // no total.
            switch (selectedItemBaking.category)
            {
                case BakedItem.Categories.Cake:
                    Achievements.Instance.numberOfCakesBaked += selectedItemBaking.makesQuantity;
                    Achievements.Instance.SaveStats();
                    break;
                case BakedItem.Categories.Cookie:
                    Achievements.Instance.numberOfCookiesBaked += selectedItemBaking.makesQuantity;
                    Achievements.Instance.SaveStats();
                    break;
                case BakedItem.Categories.Muffin:
                    Achievements.Instance.numberOfMuffinsBaked += selectedItemBaking.makesQuantity;
                    Achievements.Instance.SaveStats();
                    break;
                case BakedItem.Categories.Cupcake:
                    Achievements.Instance.numberOfCupcakesBaked += selectedItemBaking.makesQuantity;
                    Achievements.Instance.SaveStats();
                    break;
                case BakedItem.Categories.Donut:
                    Achievements.Instance.numberOfDonutsBaked += selectedItemBaking.makesQuantity;
                    Achievements.Instance.SaveStats();
                    break;
                case BakedItem.Categories.Bread:
                    Achievements.Instance.numberOfBreadsBaked += selectedItemBaking.makesQuantity;
                    Achievements.Instance.SaveStats();
                    break;
                case BakedItem.Categories.Pies:
                    Achievements.Instance.numberOfPiesBaked += selectedItemBaking.makesQuantity;
                    Achievements.Instance.SaveStats();
                    break;
                case BakedItem.Categories.Specialty:
                    Achievements.Instance.numberOfSpecialtiesBaked += selectedItemBaking.makesQuantity;
                    Achievements.Instance.SaveStats();
                    break;

            }

            int bonus = selectedItemBaking.getBonusCurrencyCredits();
            // Bonus is credited only through a loaded pack manager. Without one, only a warning is
            // logged.
            if (bonus > 0)
            {
                if (ContentPackController.SharedInstance.CurrentPackManager != null)
                {
                    ContentPackController.SharedInstance.CurrentPackManager.AddCurrency(bonus);
                }
                else
                {
                    Debug.LogWarning("Wanted to give +" + bonus.ToString() + " credits but Content Pack Manager is null!");
                }

            }

            // Don't give Experience if at Max Level
            if (!PlayerDataController.SharedInstance.playerLevel.isMaxLevel()) { 
                // The third argument is 1.5 when the batch paid bonus currency and 0 otherwise.
                PlayerDataController.SharedInstance.GiveExperience(selectedItemBaking.getExperience(), true, bonus > 0 ? 1.5f : 0f);
            }


            // Closes through the exit animations once every reward has been applied.
            ButtonClosePopup();
        }
    }
}
