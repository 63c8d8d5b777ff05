using System.Collections;
using System.Collections.Generic;
using DRAVEDEX.Data;
using DRAVEDEX.Device;
using DRAVEDEX.Game;
using DRAVEDEX.Monetization;
using DRAVEDEX.Game.InventorySystem;
using DRAVEDEX.Game.Upgrades;
using DRAVEDEX.UI.PopupManagerSystem;
using UnityEngine;

/// <summary>
/// Starts the game (loads the data), holds the build settings and the screens other code opens.
/// </summary>
public class GameController : MonoBehaviour
{
    public static GameController SharedInstance;

    /// <summary>
    /// Paid content is on only while the Premium content is owned.
    /// </summary>
    public static bool PAID_VERSION_MODE
    {
        get { return ContentPackController.IsUnlockedDLC(ContentPackController.DLC.Premium); }
    }

    /// <summary>
    /// This build shows no ads.
    /// </summary>
    public const bool BLOCK_ADS = true;

    /// <summary>
    /// This build sends nothing to a server; SubmitLevelData only logs.
    /// </summary>
    public const bool SEND_LEVEL_DATA_TO_SERVER = false;

    [Header("Popups")]
    public Style_PopupBG defaultStylePopupBG;
    public POPUP_CookBook cookBook;
    public POPUP_CurrentlyBaking currentlyBaking;
    public POPUP_FromOvenToBakery fromOvenToBakery;
    public POPUP_IngredientShop ingredientShop;
    public POPUP_NewRecipe popupNewRecipe;
    public POPUP_PremiumContent popupPremiumContent;
    public POPUP_SelectItem popupSelectItem;
    public List<PremiumPackFeatures> packFeaturesPopups;

    [Header("Screens")]
    public UI_Level uiLevel;
    public UpgradeManager upgradeManager;
    public GameObject buttonRecipeCatchUp;

    /// <summary>
    /// Loads the data, the inventories and the player's data, in that order, before the screens
    /// are enabled (the controllers they need are awake by then).
    /// </summary>
    void Awake()
    {
        SharedInstance = this;
        DataController.Load();
        Inventories.Controller.LoadInventories();
        PlayerDataController.SharedInstance.LoadData();
    }

    void Start()
    {
        PlayerDataController.SharedInstance.playerLevel.OnLevelChange += UnlockedRecipeCountCheck;
        UnlockedRecipeCountCheck();
        AdvertManager.Instance.Init();
    }

    /// <summary>
    /// A time in its largest whole unit, e.g. 300 gives 5 (minutes) and 90 gives 1.5; see
    /// SimplifySecondsSuffix for the unit.
    /// </summary>
    public static float SimplifySeconds(int seconds)
    {
        if (seconds >= 3600)
            return seconds / 3600f;
        if (seconds >= 60)
            return seconds / 60f;
        return seconds;
    }

    public static string SimplifySecondsSuffix(int seconds)
    {
        if (seconds >= 3600)
            return "HOURS";
        if (seconds >= 60)
            return "MINUTES";
        return "SECONDS";
    }

    public void PopupNotEnoughMoney(Money cost, string reason)
    {
        PopupManager.SharedInstance.Display(PopupTemplateName.SimpleTitle,
            new List<PopupButton>
            {
                new PopupButton(ButtonThemes.None, ""),
                new PopupButton(ButtonThemes.Normal, "OKAY")
            },
            new List<string>
            {
                "Not Enough Money",
                "You need " + cost.getMoneyString() + " " + reason
            });
    }

    public IEnumerator DelayUpdateGuide(float delay)
    {
        yield return new WaitForSeconds(delay);
        GuideIndicator.UpdateAllIndicators();
    }

    public void SubmitLevelData()
    {
        Level level = PlayerDataController.SharedInstance.playerLevel;
        Debug.Log("Level data not sent (no server in this build): platform " + PlatformController.CurrentPlatformName + ", level " + level.level + ", experience " + level.experience);
    }

    /// <summary>
    /// Shows the recipe catch-up button while fewer recipe steps are unlocked than the player's
    /// level.
    /// </summary>
    public void UnlockedRecipeCountCheck()
    {
        int unlockedSteps = BakedItem.NumberOfRecipes(BakedItem.Categories.Undefined, true, true);
        buttonRecipeCatchUp.SetActive(unlockedSteps < PlayerDataController.SharedInstance.playerLevel.level);
    }

    public void OpenPackDLC(ContentPackController.DLC dlc)
    {
        foreach (PremiumPackFeatures popup in packFeaturesPopups)
        {
            if (popup.dlc == dlc)
                popup.gameObject.SetActive(true);
        }
    }
}
