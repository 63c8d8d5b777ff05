// Progression's part of the scene: the level-up and new-recipe popups, the upgrades screen with its
// bars and badge, the finance screen (popular items, research, recipe prices), the guides and a poster.
using System;
using System.Collections.Generic;
using System.Linq;
using DRAVEDEX.Data;
using DRAVEDEX.Game.Upgrades;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene
{
    /// <summary>
    /// Builds the progression screens: the level-up and new-recipe popups, the upgrades and finance
    /// screens with their HUD buttons and badges, two guides, the bakery poster and the popular
    /// item slots. It adds each game component, sets the fields it needs and hooks up the button
    /// presses. Build calls it after BuildCore, BuildKitchen and BuildBakery and before Wire, so it
    /// can look up receipts and the business controller that already exist, and Wire fills in
    /// whatever fields are still empty. FinanceBar and Guide are helpers for the repeated parts.
    /// RecipeCategories leaves out the first declared enum value, so only the categories after it
    /// get a level-up button or a finance tab.
    /// </summary>
    static readonly BakedItem.Categories[] RecipeCategories = Enum.GetValues<BakedItem.Categories>().Skip(1).ToArray();

    static partial void BuildProgression()
    {
        // Level up: a progress bar per category and a button per category.
        GameObject levelUpObj = Obj(Popups, "POPUP_LevelUp");
        POPUP_LevelUp levelUp = levelUpObj.AddComponent<POPUP_LevelUp>();
        levelUp.objPremiumBanners = new List<GameObject> { Obj(levelUpObj, "PremiumBanner") };
        // The popup's exit event and its close button both just deactivate the popup object.
        levelUp.exitEvent.AddPersistentListener(() => levelUpObj.SetActive(false));
        Button(levelUpObj, "ButtonClose", () => levelUpObj.SetActive(false));
        foreach (BakedItem.Categories category in RecipeCategories)
        {
            Button button = Button(levelUpObj, category.ToString(), null);
            RecipeCategoryButton categoryButton = button.gameObject.AddComponent<RecipeCategoryButton>();
            categoryButton.category = category;
            // Each loop pass has its own categoryButton, so each lambda selects its own category.
            categoryButton.OnPressEvent.AddPersistentListener(() => levelUp.TriggerCategorySelection(categoryButton));
            button.onClick.AddPersistentListener(categoryButton.ButtonPress);
        }

        // New recipe
        GameObject newRecipeObj = Obj(Popups, "POPUP_NewRecipe");
        POPUP_NewRecipe newRecipe = newRecipeObj.AddComponent<POPUP_NewRecipe>();
        Button(newRecipeObj, "ButtonOkay", newRecipe.ButtonPressOkay);

        // Upgrades screen, opened from the HUD, where a badge counts what can be bought.
        GameObject upgradesObj = Hidden(Popups, "POPUP_Upgrades");
        UpgradeManager upgrades = upgradesObj.AddComponent<UpgradeManager>();
        // The prefab sits under the Prefabs root, which Build never activates, so the template
        // stays hidden; UpgradeManager is given it through prefabUpgradeBar.
        UpgradeBar bar = Prefab<UpgradeBar>("UpgradeBar");
        Button barButton = bar.gameObject.AddComponent<Button>();
        barButton.onClick.AddPersistentListener(bar.ButtonPress);
        bar.completeText = Add<Text>(bar.gameObject, "completeText");
        bar.completeText.text = "COMPLETE";
        upgrades.prefabUpgradeBar = bar.gameObject;
        Button(upgradesObj, "ButtonClose", () => upgradesObj.SetActive(false));
        Button buttonUpgrades = Button(HUD, "ButtonUpgrades", () => upgradesObj.SetActive(true));
        // The badge sits on the HUD button that opens the upgrades screen; its Notify child and
        // text are created here.
        NotifyAvailableUpgrades notifyUpgrades = buttonUpgrades.gameObject.AddComponent<NotifyAvailableUpgrades>();
        notifyUpgrades.objNotify = Obj(buttonUpgrades.gameObject, "Notify");
        notifyUpgrades.notifyText = Add<TextMeshProUGUI>(notifyUpgrades.objNotify, "Text");

        // Finance screen: research, popular item cells, recipe prices with category tabs.
        GameObject financeObj = Hidden(Popups, "POPUP_Finance");
        POPUP_Finance finance = financeObj.AddComponent<POPUP_Finance>();
        finance.buttonResearch = Button(financeObj, "ButtonResearch", finance.ButtonResearchPopularItems);
        finance.buttonResearchText = Add<TextMeshProUGUI>(finance.buttonResearch.gameObject, "Text");
        finance.buttonResearchText.text = "RESEARCH";
        finance.researchBar = Add<Image>(financeObj, "ResearchBar/Bar");
        // The path ResearchBar/Bar creates the ResearchBar parent, which becomes the object that
        // shows or hides the bar.
        finance.objResearchBar = finance.researchBar.transform.parent.gameObject;
        finance.popularItemPrefabs = new List<PopularItemPrefab>();
        // Four cells, Item1 to Item4, are added in order, so list index 0 is Item1.
        for (int i = 1; i <= 4; i++)
        {
            Button cellButton = Button(financeObj, "PopularItems/Item" + i, null);
            PopularItemPrefab cell = cellButton.gameObject.AddComponent<PopularItemPrefab>();
            cellButton.onClick.AddListener(cell.ButtonPressed);
            finance.popularItemPrefabs.Add(cell);
        }
        Button(financeObj, "ButtonClose", () => financeObj.SetActive(false));
        Button buttonFinance = Button(HUD, "ButtonFinance", () => financeObj.SetActive(true));
        NotifyAvailablePopularItemResearch notifyResearch = buttonFinance.gameObject.AddComponent<NotifyAvailablePopularItemResearch>();
        notifyResearch.objNotify = Obj(buttonFinance.gameObject, "Notify");
        notifyResearch.notifyText = Add<TextMeshProUGUI>(notifyResearch.objNotify, "Text");

        TabControllerBakedItemCategories tabs = Add<TabControllerBakedItemCategories>(financeObj, "Tabs");
        tabs.tabConnections = RecipeCategories.Select(category =>
        {
            Button tab = Button(tabs.gameObject, category.ToString(), null);
            tab.gameObject.AddComponent<Animator>();
            TabButton tabButton = tab.gameObject.AddComponent<TabButton>();
            // The selected state's animation event plays the tab sound, which tells the controller.
            tab.onClick.AddListener(() => { tabButton.ButtonPress(); if (tabButton.isSelected) tabButton.ButtonSound(); });
            // Tabs are created and paired in RecipeCategories order, one connection per category.
            return new TabConnectionBakedItemCategories { tabButton = tabButton, category = category };
        }).ToArray();
        finance.tabController = tabs;

        RecipeList recipeList = Add<RecipeList>(financeObj, "RecipeList");
        // The list starts on Undefined, which is not among the tab categories.
        recipeList.category = BakedItem.Categories.Undefined;
        recipeList.prefabRecipeBar = FinanceBar().gameObject;
        // The ghost bar is a plain object under Prefabs, created next to the real finance bar
        // template.
        recipeList.prefabRecipeBarGhost = Obj(Prefabs, "ItemFinanceBarGhost");
        finance.recipeList = recipeList;

        // Guides: after the first customer, to the upgrades; then to the finance screen's research.
        GuideIndicator firstCustomer = Guide(buttonUpgrades.gameObject, "GuideFirstCustomer", "firstcustomer", "", 1);
        // The guide starts inactive; pressing the upgrades button completes it.
        firstCustomer.active = false;
        buttonUpgrades.onClick.AddListener(firstCustomer.TriggerComplete);
        foreach (OrderReceipt receipt in AllComponents().OfType<OrderReceipt>())
            receipt.guideFirstCustomer ??= firstCustomer;
        // This guide names "firstcustomer" as its required hash and level 2, so it follows the
        // first customer guide.
        upgrades.guideMarketResearch = Guide(buttonFinance.gameObject, "GuideMarketResearch", "marketresearch", "firstcustomer", 2);

        // A poster on the bakery wall, cycling through the posters the player owns.
        Button posterButton = Button(Bakery, "ScrollRect/content/Poster", null);
        ImageCycle poster = posterButton.gameObject.AddComponent<ImageCycle>();
        poster.imageID = "poster1";
        poster.mainImage = posterButton.image;
        // The null entry has no upgrade hash, and its sprite is named "poster_default"; every
        // other sprite takes its upgrade's hash as its name.
        poster.imageCycleObjects = new[] { null, "upgrade_poster_cake", "upgrade_poster_cookies", "upgrade_poster_donuts" }
            .Select(hash => new ImageCycleObject { sprite = new Sprite { name = hash ?? "poster_default" }, upgrade = Catalog.Get<Upgrade>(hash) })
            .ToList();
        posterButton.onClick.AddListener(poster.CycleImage);

        // Popular item slots: the first is free, the others need the market research upgrades.
        AllComponents().OfType<BusinessController>().First().popularItems = new[] { null, "upgrade_class_marketresearch1", "upgrade_class_marketresearch2", "upgrade_class_marketresearch3" }
            .Select(hash => new BusinessController.PopularItem { requiredUpgrade = Catalog.Get<Upgrade>(hash) })
            .ToArray();
    }

    /// <summary>The finance list's bar: the five price buttons set the markup.</summary>
    static ItemFinanceBar FinanceBar()
    {
        ItemFinanceBar bar = Prefab<ItemFinanceBar>("ItemFinanceBar");
        bar.upgradeRequiredForSellingXP = Catalog.Get<Upgrade>(CatalogKey.upgrade_class_business1);
        // The action order matches ButtonPriceLevel1 to ButtonPriceLevel5, so level 1 is clearance
        // and level 5 is very high.
        UnityEngine.Events.UnityAction[] actions = { bar.ButtonSetClearance, bar.ButtonSetSale, bar.ButtonSetNormal, bar.ButtonSetHigh, bar.ButtonSetVeryHigh };
        Image[] images = new Image[5];
        for (int i = 0; i < 5; i++)
        {
            Button button = Button(bar.gameObject, "ButtonPriceLevel" + (i + 1), null);
            button.onClick.AddPersistentListener(actions[i]);
            images[i] = button.image;
        }
        // The button images are kept in the same index order, so priceLevelButtonImage1 belongs to
        // ButtonPriceLevel1.
        bar.priceLevelButtonImage1 = images[0];
        bar.priceLevelButtonImage2 = images[1];
        bar.priceLevelButtonImage3 = images[2];
        bar.priceLevelButtonImage4 = images[3];
        bar.priceLevelButtonImage5 = images[4];
        return bar;
    }

    static GuideIndicator Guide(GameObject parent, string name, string hash, string requiredHash, int requiredLevel)
    {
        // The guide is created as a child named NAME under the button it points at.
        GuideIndicator guide = Add<GuideIndicator>(parent, name);
        guide.hashName = hash;
        guide.requiredHash = requiredHash;
        guide.requiredLevel = requiredLevel;
        // The arrow bounces a moment after the guide shows.
        guide.delayTime = 1f;
        Animator arrow = Add<Animator>(guide.gameObject, "content/arrow");
        // Obj created content/arrow as a path, so the arrow's parent is the "content" object,
        // which holds what the guide shows.
        guide.content = arrow.transform.parent.gameObject;
        guide.arrow = arrow.gameObject;
        // Once delayTime has passed, the delay event sets the arrow's Bounce trigger.
        guide.delayEvent.AddPersistentListener(() => arrow.SetTrigger("Bounce"));
        return guide;
    }
}
