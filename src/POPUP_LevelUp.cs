/*
 * Level-up popup. Each time it is enabled it shows the reached level and fills one progress bar
 * per recipe category. Each bar shows the share of that category's recipes counted by
 * BakedItem.NumberOfRecipes. It also switches the pie and specialty bars between a regular and a
 * premium look. TriggerCategorySelection asks the level UI to select a category and fires
 * exitEvent only if that selection is accepted.
 */
using DRAVEDEX;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;


public class POPUP_LevelUp : MonoBehaviour {

    public const int UPGRADE_STEPS = 3; //The amount of steps to show progress for.

    [Header("References")]
    public Text reachedText;
    public UnityEvent exitEvent;

    [Header("Regular")]
    public Color regularTextColor;
    public Sprite barBG_Regular;
    public Sprite barProgress_Regular;

    public Image progressBar_Cake;
    public Image progressBar_Cookies;
    public Image progressBar_Muffins;
    public Image progressBar_Cupcakes;
    public Image progressBar_Donuts;
    public Image progressBar_Bread;

    [Header("Premium")]
    public Color premiumTextColor;
    public Sprite barBG_Premium;
    public Sprite barProgress_Premium;

    public Image bgBar_Pies;
    public Image bgBar_Specialty;

    public Image progressBar_Pies;
    public Image progressBar_Specialty;

    public Outline textOutline_Pies;
    public Outline textOutline_Specialty;

    public List<GameObject> objPremiumBanners;


    /// <summary>
    /// Refreshing on every enable means reopening the popup picks up the current level and recipe
    /// counts.
    /// </summary>
    void OnEnable()
    {
        UpdateUI();
    }

    void UpdateUI()
    {
        reachedText.text = "You Reached Level "  + PlayerDataController.SharedInstance.playerLevel.level;

        //REGULAR
        //CAKE
        int total = BakedItem.NumberOfRecipes(BakedItem.Categories.Cake, false, true, false);
        // Fill is the count with the first flag true divided by the count with it false. For
        // example, 3 of 12 gives 0.25. The float cast keeps integer division from truncating the
        // result to 0.
        float progress = (float)BakedItem.NumberOfRecipes(BakedItem.Categories.Cake, true, true, false) / total;
        progressBar_Cake.fillAmount = progress;
        //COOKIES
        total = BakedItem.NumberOfRecipes(BakedItem.Categories.Cookie, false, true, false);
        progress = (float)BakedItem.NumberOfRecipes(BakedItem.Categories.Cookie, true, true, false) / total;
        progressBar_Cookies.fillAmount = progress;
        //MUFFINS
        total = BakedItem.NumberOfRecipes(BakedItem.Categories.Muffin, false, true, false);
        progress = (float)BakedItem.NumberOfRecipes(BakedItem.Categories.Muffin, true, true, false) / total;
        progressBar_Muffins.fillAmount = progress;
        //CUPCAKES
        total = BakedItem.NumberOfRecipes(BakedItem.Categories.Cupcake, false, true, false);
        progress = (float)BakedItem.NumberOfRecipes(BakedItem.Categories.Cupcake, true, true, false) / total;
        progressBar_Cupcakes.fillAmount = progress;
        //DONUTS
        total = BakedItem.NumberOfRecipes(BakedItem.Categories.Donut, false, true, false);
        progress = (float)BakedItem.NumberOfRecipes(BakedItem.Categories.Donut, true, true, false) / total;
        progressBar_Donuts.fillAmount = progress;
        //BREAD
        total = BakedItem.NumberOfRecipes(BakedItem.Categories.Bread, false, true, false);
        progress = (float)BakedItem.NumberOfRecipes(BakedItem.Categories.Bread, true, true, false) / total;
        progressBar_Bread.fillAmount = progress;

        //PREMIUM

        if (GameController.PAID_VERSION_MODE)
        {
            //Regular Theme
            bgBar_Pies.sprite = barBG_Regular;
            bgBar_Specialty.sprite = barBG_Regular;
            progressBar_Pies.sprite = barProgress_Regular;
            progressBar_Specialty.sprite = barProgress_Regular;
            // In paid mode the pie and specialty bars take the regular sprites and outline colour;
            // the else branch gives them the premium ones.
            textOutline_Pies.effectColor = regularTextColor;
            textOutline_Specialty.effectColor = regularTextColor;
            // Banners change only when BLOCK_ADS is set: they are hidden in paid mode and shown
            // otherwise. With BLOCK_ADS unset they keep their current state.
            if (GameController.BLOCK_ADS)
            {
                foreach (GameObject objBannerAd in objPremiumBanners)
                {
                    objBannerAd.SetActive(false);
                }
            }
        }
        else
        {
            //Premium Theme
            bgBar_Pies.sprite = barBG_Premium;
            bgBar_Specialty.sprite = barBG_Premium;
            progressBar_Pies.sprite = barProgress_Premium;
            progressBar_Specialty.sprite = barProgress_Premium;
            textOutline_Pies.effectColor = premiumTextColor;
            textOutline_Specialty.effectColor = premiumTextColor;
            if (GameController.BLOCK_ADS)
            {
                foreach (GameObject objBannerAd in objPremiumBanners)
                {
                    objBannerAd.SetActive(true);
                }
            }
        }

        //PIES
        total = BakedItem.NumberOfRecipes(BakedItem.Categories.Pies, false, true, false);
        // Pie and specialty fills are set after their sprites are swapped, using the same counting
        // rule as the regular categories.
        progress = (float)BakedItem.NumberOfRecipes(BakedItem.Categories.Pies, true, true, false) / total;
        progressBar_Pies.fillAmount = progress;

        //SPECIALTY

        total = BakedItem.NumberOfRecipes(BakedItem.Categories.Specialty, false, true, false);
        progress = (float)BakedItem.NumberOfRecipes(BakedItem.Categories.Specialty, true, true, false) / total;
        progressBar_Specialty.fillAmount = progress;
    }

    public void TriggerCategorySelection(RecipeCategoryButton btn)
    {
        // exitEvent fires only when SelectRecipeCategory returns true; otherwise the popup stays
        // open.
        if(GameController.SharedInstance.uiLevel.SelectRecipeCategory(btn.category))
        {
            exitEvent.Invoke();
        }
    }
}
