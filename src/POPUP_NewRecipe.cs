/*
 * Announcement popup for a newly learned or improved recipe. It shows the icon, name, stars, batch
 * size and sell price, and when there are more than one star it also shows the price gain over the
 * previous star level. Init stores the close callback, and ButtonPressOkay runs it.
 */
using DRAVEDEX;
using DRAVEDEX.Game;
using UnityEngine;
using UnityEngine.UI;
using System;

public class POPUP_NewRecipe : MonoBehaviour {

    public Sprite enabledStarSprite;
    public Sprite disabledStarSprite;
    public Image icon;
    public Text titleText;
    public Text upgradeTypeText;
    public Image star1;
    public Image star2;
    public Image star3;
    public Animator starAnim2;
    public Animator starAnim3;
    public Text makesQuantityText;
    public Text sellsForText;
    public Text priceInfoText;

    Money displayMoney;
    Money priceIncrease;
    Action onCloseCallback;
    /////
    public void Init(BakedItem itemBaking, Action onCloseCallback)
    {
        this.onCloseCallback = onCloseCallback;
        icon.sprite = itemBaking.icon;
        titleText.text = itemBaking.itemName;
        
        // The star count picks both the headline and which star animation loops. With 3 or more
        // stars the third loops, and with 2 the second loops. With 0 or 1 neither loops, and the
        // headline announces a new recipe of the item's category.
        int stars = itemBaking.HowManyStars;
        if (stars >= 3)
        {
            star1.sprite = enabledStarSprite;
            star2.sprite = enabledStarSprite;
            star3.sprite = enabledStarSprite;
            upgradeTypeText.text = "Improved 3 Star Recipe!";
            starAnim2.SetBool("Loop", false);
            starAnim3.SetBool("Loop", true);
        }
        else if (stars == 2)
        {
            star1.sprite = enabledStarSprite;
            star2.sprite = enabledStarSprite;
            star3.sprite = disabledStarSprite;
            upgradeTypeText.text = "Improved 2 Star Recipe!";
            starAnim2.SetBool("Loop", true);
            starAnim3.SetBool("Loop", false);
        }
        else if (stars == 1)
        {
            star1.sprite = enabledStarSprite;
            star2.sprite = disabledStarSprite;
            star3.sprite = disabledStarSprite;
            upgradeTypeText.text = "New " + itemBaking.category.ToString() + " Recipe!";
            starAnim2.SetBool("Loop", false);
            starAnim3.SetBool("Loop", false);
        }
        else
        {
            star1.sprite = disabledStarSprite;
            star2.sprite = disabledStarSprite;
            star3.sprite = disabledStarSprite;
            upgradeTypeText.text = "New " + itemBaking.category.ToString() + " Recipe!";
            starAnim2.SetBool("Loop", false);
            starAnim3.SetBool("Loop", false);
        }

        makesQuantityText.text = itemBaking.makesQuantity.ToString("N0");
        displayMoney = itemBaking.getPriceWithMarkup(true, stars, false);

        // Increase is the price at this star level minus the price one level lower. For example,
        // 2.50 at 3 stars and 2.00 at 2 stars give 0.50 each. A new Money is built from
        // displayMoney first, so takeMoney does not change the price shown below.
        if(stars > 1)
        {
            priceIncrease = new Money(displayMoney.dollars, displayMoney.cents);
            priceIncrease.takeMoney(itemBaking.getPriceWithMarkup(true, stars - 1, false));
            priceInfoText.text = "+" + priceIncrease.getMoneyString(true, Money.Context.MAINMENU) + " each\n+XP BOOST";
        }
        else
        {
            priceInfoText.text = "";
        }

        sellsForText.text = displayMoney.getMoneyString(true, Money.Context.MAINMENU);
    }

    public void ButtonPressOkay()
    {
        // With no callback, pressing does nothing; this class never hides itself.
        if (onCloseCallback != null)
        {
            onCloseCallback();
        }
    }
}
