// Progression: level-ups and recipes, the recipe catch-up, upgrades, popular-item research,
// guides and posters; and the rules they rest on (recipe counts and picks, experience, prices, upgrade
// availability, research slots).
using System;
using System.IO;
using System.Linq;
using DRAVEDEX.Data;
using DRAVEDEX.Game;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test builds a fresh scene with its own save folder, drives it through scene commands,
/// clicks and waits, and then reads back on-screen text, sprites and controller state.
/// </summary>
public class ProgressionTests
{
    /// <summary>
    /// xUnit makes a new instance for every test, so this runs before each one; it resets the Steam
    /// test state, such as the DLC that some tests mark as installed, so it can't carry over to
    /// later tests.
    /// </summary>
    public ProgressionTests() => SteamAPI.ResetForTests();

    /// <summary>
    /// Passing the folder of an earlier run after Scene.Quit loads that run's saved data, which is
    /// how the tests check what survives a restart; with no folder, a GUID in "N" format (32 hex
    /// digits) gives each run an empty folder of its own.
    /// </summary>
    static string Start(string dir = null)
    {
        dir ??= Path.Combine(Path.GetTempPath(), "progression-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Scene.Build(dir);
        Scene.Frames(2);
        return dir;
    }

    static void Click(string path) => Scene.Command("press " + path + " Button.OnPointerClick");
    /// <summary>
    /// Reads TextMeshPro text first and falls back to the legacy UI Text component, so one helper
    /// serves both kinds of label.
    /// </summary>
    static string Text(string path) => Scene.Find(path).GetComponent<TMP_Text>()?.text ?? Scene.Find(path).GetComponent<Text>().text;
    /// <summary>
    /// Unlike the activeSelf checks used elsewhere, this is also false when the object is active
    /// but one of its parents is not.
    /// </summary>
    static bool Shown(string path) => Scene.Find(path).activeInHierarchy;
    static string SpriteOf(string path) => Scene.Find(path).GetComponent<Image>().sprite.name;
    /// <summary>
    /// Dumps the popup manager's object tree as text; tests search it for quoted Title and Text
    /// entries, in which line breaks appear as a literal backslash-n.
    /// </summary>
    static string Popup => Scene.Show(Scene.Find("Popups/PopupManager"));
    /// <summary>
    /// What a button does depends on the popup: after "Purchase Upgrade?" the second button
    /// confirms, and on refusal popups the second one is pressed to dismiss.
    /// </summary>
    static void PopupButton(int n) => Click("Popups/PopupManager/Popup/Button" + n);
    static PlayerDataController Player => PlayerDataController.SharedInstance;
    static BakedItem Recipe(string hash) => Catalog.Get<BakedItem>(hash);
    static Upgrade Upgrade(string hash) => Catalog.Get<Upgrade>(hash);
    /// <summary>
    /// Counts learned recipe steps (each star is one) over every category; with the setup of the
    /// NumberOfRecipes theory, cake_lemon 2 + cake_carrot 1 + bread_rye 1 give 4.
    /// </summary>
    static int Steps => BakedItem.NumberOfRecipes(BakedItem.Categories.Undefined, true, true);

    static void EnterBakery()
    {
        // Sets the state directly rather than through the door, so the fade the door click goes
        // through is skipped.
        Scene.Command("press Controllers/MainStateController MainStateController.SetState bakery");
        Scene.Frames(2);
    }

    static void SetLevel(int level)
    {
        // Writes the fields directly, so no experience is added, no level-up is raised and no
        // popup opens; the experience starts again from zero.
        Player.playerLevel.level = level;
        Player.playerLevel.experience = 0;
    }

    /// <summary>The upgrades screen's bar showing the upgrade named NAME.</summary>
    static UpgradeBar Bar(string name) => Scene.Find("Popups/POPUP_Upgrades/scrollRect/content").GetComponentsInChildren<UpgradeBar>()
        .First(bar => bar.titleText.text == name);

    /// <summary>
    /// Presses the bar's own button; this opens a confirmation or refusal popup, and the caller
    /// answers it with PopupButton.
    /// </summary>
    static void Buy(string name) => Scene.Press(Bar(name).gameObject, "UpgradeBar.ButtonPress", null);

    // Job 1: experience past the cap opens the level-up popup; Pies asks for Premium, Cake teaches a
    // recipe shown with its price; after it closes the upgrades of the new level are announced.
    [Fact]
    public void LevelUpTeachesARecipeOfTheChosenCategoryThenAnnouncesTheLevelsUpgrades()
    {
        Start();
        // Level 1 needs 50 experience, so 60 reaches level 2 and carries the rest.
        Scene.Command("press Controllers/PlayerData PlayerDataController.GiveExperience 60");
        Scene.Wait(0.2f);
        Assert.True(Shown("Popups/POPUP_LevelUp"));
        Assert.Equal("You Reached Level 2", Text("Popups/POPUP_LevelUp/reachedText"));
        // The cake bar is empty because no cake recipe has been learned yet.
        Assert.Equal(0f, Scene.Find("Popups/POPUP_LevelUp/progressBar_Cake").GetComponent<Image>().fillAmount);

        Click("Popups/POPUP_LevelUp/Pies");
        Assert.Contains("Title \"Premium Required\"", Popup);
        PopupButton(1);
        // The refused category taught nothing: the step count is still zero.
        Assert.Equal(0, Steps);

        Click("Popups/POPUP_LevelUp/Cake");
        Assert.False(Shown("Popups/POPUP_LevelUp"));
        Scene.Wait(1.1f);
        // Single also proves that exactly one recipe was learned by the click.
        BakedItem learned = Catalog.GetAll<BakedItem>().Single(item => item.IsRecipeUnlocked);
        Assert.Equal(BakedItem.Categories.Cake, learned.category);
        Assert.Equal(learned.itemName, Text("Popups/POPUP_NewRecipe/titleText"));
        Assert.Equal("New Cake Recipe!", Text("Popups/POPUP_NewRecipe/upgradeTypeText"));
        // The price shown is the one-star price of a single item, in main-menu money format.
        Assert.Equal(learned.getPriceWithMarkup(true, 1).getMoneyString(true, Money.Context.MAINMENU), Text("Popups/POPUP_NewRecipe/sellsForText"));

        Click("Popups/POPUP_NewRecipe/ButtonOkay");
        Scene.Wait(1.6f);
        Assert.False(Shown("Popups/POPUP_NewRecipe"));
        Assert.Contains("Title \"New Upgrade Available!\"", Popup);
        // These four are the upgrades that open at level 2, announced only after the recipe popup
        // has closed.
        Assert.Contains("* Baking Class 1\\n* Snack Fridge\\n* Tip Jar\\n* Cake Poster", Popup);
    }

    // Job 2: the catch-up button opens the level-up popup while recipe steps lag the level; the XP bar
    // tells the level out of the free or the paid maximum. (The $250 unlock at max level is never
    // offered: there the steps still lag the level until every recipe step is learned.)
    [Fact]
    public void RecipeCatchUpOpensTheLevelUpAndTheXpBarTellsTheLevel()
    {
        Start();
        // At a fresh start no steps are learned against level 1, so the catch-up button shows.
        Assert.True(Shown("HUD/UI_Level/ButtonRecipeCatchUp"));
        Click("HUD/UI_Level/ButtonRecipeCatchUp");
        Click("Popups/POPUP_LevelUp/Bread");
        Assert.Equal(1, Steps);
        // One step now matches level 1, so the button hides again.
        Assert.False(Shown("HUD/UI_Level/ButtonRecipeCatchUp"));

        Click("HUD/UI_Level/xpBar");
        // 54 is every recipe step of the free version (18 recipes of 3 stars); the theory below
        // counts the same figure.
        Assert.Contains("Title \"Bakery Level <b>1</b> of <b>54</b>\"", Popup);
        // 72 paid steps minus 54 free ones gives the 18 extra levels offered.
        Assert.Contains("+18 more levels!", Popup);
        PopupButton(1);
        // Marking the premium DLC installed lifts the maximum to 72 and changes the popup's offer.
        SteamApps.SetDlcInstalledForTests(ContentPackController.SharedInstance.premiumSteamAppID, true);
        Click("HUD/UI_Level/xpBar");
        Assert.Contains("Title \"Bakery Level <b>1</b> of <b>72</b>\"", Popup);
        Assert.Contains("Would you like to see what content packs are available?", Popup);
    }

    // Job 3: bars show complete, available with price, or locked; buying takes the money, completes
    // the bar and the gold membership opens the gold tier of the ingredient shop; the badge counts.
    [Fact]
    public void BuyingAnUpgradeTakesTheMoneyCompletesItsBarAndItsEffectShows()
    {
        Start();
        SetLevel(4);
        // The start money of $100 plus 400 makes exactly $500, the price of Gold Membership.
        Player.playerMoney.addMoney(400);
        // The badge is read only after the wait, and again at the end after a second wait of the
        // same length.
        Scene.Wait(5.1f);
        Assert.Equal("11", Text("HUD/ButtonUpgrades/Notify/Text"));

        Click("HUD/ButtonUpgrades");
        Assert.Equal("$500", Bar("Gold Membership").availableText.text);
        Assert.Equal("AVAILABLE AT LEVEL 5", Bar("Bakery Expansion 1").unlockText.text);
        Assert.Equal("REQUIRES PAID VERSION", Bar("Kitchen Expansion 3").unlockText.text);

        Buy("Gold Membership");
        Assert.Contains("Title \"Purchase Upgrade?\"", Popup);
        PopupButton(2);
        Assert.True(Upgrade("upgrade_goldmembership").isUnlocked);
        // $500 minus the $500 price leaves nothing.
        Assert.Equal("$0.00", Player.playerMoney.getMoneyString());
        UpgradeBar gold = Bar("Gold Membership");
        Assert.True(gold.completeText.gameObject.activeSelf);
        Assert.False(gold.availableText.gameObject.activeSelf);

        POPUP_IngredientShop shop = GameController.SharedInstance.ingredientShop;
        shop.gameObject.SetActive(true);
        // Init for flour decides which gold-tier button shows; with the membership bought it is
        // the buy button, not the "no member" one.
        shop.Init(Catalog.Get<IngredientItem>("flour"));
        Assert.True(shop.objBtnGoldBuy.activeSelf);
        Assert.False(shop.objBtnGoldNoMember.activeSelf);

        Scene.Wait(5.1f);
        // With no money left no upgrade can be bought, so the badge hides.
        Assert.False(Shown("HUD/ButtonUpgrades/Notify"));
    }

    // Job 4: research runs with its bar, fills the slot, the money panel shows the find until the
    // finance screen opens; cells show the item, its time and shelf colour; a locked cell names its
    // upgrade; the finance list shows each unlocked recipe's price, profit and stars.
    [Fact]
    public void ResearchFindsAPopularItemShownInTheFinanceScreen()
    {
        Start();
        // One learned recipe gives research something to find.
        Recipe("cake_chocolate").RecipeLevel = 1;
        Scene.Wait(3f);
        // The badge counts the one free popular-item slot.
        Assert.Equal("1", Text("HUD/ButtonFinance/Notify/Text"));
        Click("HUD/ButtonFinance");
        Click("Popups/POPUP_Finance/ButtonResearch");
        Scene.Wait(30f);
        // Half full after 30 seconds, to one decimal, matches a run of about 60 seconds; the wait
        // below brings the total to 61.
        Assert.Equal(0.5f, Scene.Find("Popups/POPUP_Finance/ResearchBar/Bar").GetComponent<Image>().fillAmount, 1);
        Assert.False(Scene.Find("Popups/POPUP_Finance/ButtonResearch").GetComponent<Button>().interactable);
        Click("Popups/POPUP_Finance/ButtonClose");
        Scene.Wait(31f);
        Assert.Equal("cake_chocolate", SpriteOf("HUD/UI_Money/ResearchComplete/Icon"));
        // The only open slot is now filled, so nothing is left to count.
        Assert.False(Shown("HUD/ButtonFinance/Notify"));

        EnterBakery();
        // Eight on the shelves give the quantity text "8" and the "On your shelves now!" line.
        Inventory.Bakery.Add(Recipe("cake_chocolate"), 8);
        Scene.Wait(0.5f);
        Click("HUD/ButtonFinance");
        Assert.Contains("Text \"<b>Chocolate Cake</b>\\nPopular for 14m", Popup);
        Assert.Contains("On your shelves now!", Popup);
        PopupButton(2);
        Scene.Frames(1);
        // Pressing the popup's second button hides the money panel's find notice and leaves the
        // finance screen showing it.
        Assert.False(Shown("HUD/UI_Money/ResearchComplete"));
        Assert.Equal("cake_chocolate", SpriteOf("Popups/POPUP_Finance/PopularItems/Item1/icon"));
        // The green background marks an item that is on the shelves.
        Assert.Equal("refSpriteGreen", SpriteOf("Popups/POPUP_Finance/PopularItems/Item1/iconBG"));
        Assert.StartsWith("14m", Text("Popups/POPUP_Finance/PopularItems/Item1/timerText"));
        Assert.Equal("8", Text("Popups/POPUP_Finance/PopularItems/Item1/quantityText"));

        Click("Popups/POPUP_Finance/PopularItems/Item2");
        Assert.Contains("You need the upgrade\\n<b><size=150%>'Market Research 1'</size></b>", Popup);
        PopupButton(2);
        // A locked cell shows the level at which its upgrade opens.
        Assert.Equal("Level 3", Text("Popups/POPUP_Finance/PopularItems/Item2/timerText"));

        string bar = "Popups/POPUP_Finance/RecipeList/scrollRect/content/ItemFinanceBar(Clone)";
        Assert.Equal("Chocolate Cake", Text(bar + "/titleText"));
        // One star, normal markup, each: the same $0.50 as the price theory below.
        Assert.Equal("$0.50", Text(bar + "/priceText"));
        Assert.Equal("+40% NET PROFIT", Text(bar + "/netProfitText"));
        Assert.Equal("enabledStarSprite", SpriteOf(bar + "/star1"));
        Assert.Equal("disabledStarSprite", SpriteOf(bar + "/star2"));
        Click("Popups/POPUP_Finance/Tabs/Cookie");
        // No cookie recipe is learned, so that tab shows the empty message.
        Assert.True(Shown("Popups/POPUP_Finance/RecipeList/noRecipesMessage"));

        // Buying Market Research 1 opens the second slot, and the badge counts it at once.
        SetLevel(3);
        Player.playerMoney.addMoney(250);
        Click("HUD/ButtonUpgrades");
        Buy("Market Research 1");
        PopupButton(2);
        // Comparing a tuple checks both that the badge shows and what it counts in one assertion.
        Assert.Equal((true, "1"), (Shown("HUD/ButtonFinance/Notify"), Text("HUD/ButtonFinance/Notify/Text")));
    }

    // Job 5: a guide shows once its required guide is complete and its level reached, fires its
    // delayed event, and once completed stays hidden, also after a restart.
    [Fact]
    public void GuidesFollowTheirRequirementsAndStayCompleteAcrossRestarts()
    {
        // The folder is kept so the scene can be started again on the same save.
        string dir = Start();
        GameObject firstCustomer = Scene.Find("HUD/ButtonUpgrades/GuideFirstCustomer/content");
        Assert.False(firstCustomer.activeSelf);
        // As the first finished order does (OrderReceipt)
        GuideIndicator guide = firstCustomer.GetComponentInParent<GuideIndicator>();
        // Marks the guide active and starts the delayed update, as the first finished order does.
        guide.active = true;
        GameController.SharedInstance.StartCoroutine(GameController.SharedInstance.DelayUpdateGuide(2f));
        Scene.Wait(2.1f);
        // The guide shows only after the 2-second delay has passed.
        Assert.True(firstCustomer.activeSelf);
        Scene.Wait(1.1f);
        // About a second after it shows, its arrow receives the "Bounce" trigger.
        Assert.Equal("Bounce", Scene.Find("HUD/ButtonUpgrades/GuideFirstCustomer/content/arrow").GetComponent<Animator>().LastTrigger);

        Click("HUD/ButtonUpgrades");
        // Clicking the button the guide points at completes it and hides it.
        Assert.True(GuideIndicator.isComplete("firstcustomer"));
        Assert.False(firstCustomer.activeSelf);
        Assert.False(Shown("HUD/ButtonFinance/GuideMarketResearch/content"));
        // 50 experience reaches level 2; with the first guide complete, the market research guide
        // now shows.
        Scene.Command("press Controllers/PlayerData PlayerDataController.GiveExperience 50");
        Assert.True(Shown("HUD/ButtonFinance/GuideMarketResearch/content"));

        Click("HUD/ButtonFinance");
        Assert.True(GuideIndicator.isComplete("marketresearch"));
        Assert.False(Shown("HUD/ButtonFinance/GuideMarketResearch/content"));

        Scene.Quit();
        Start(dir);
        // The level survives the restart, and so does the completed guide, which stays hidden.
        Assert.Equal(2, Player.playerLevel.level);
        Assert.False(Shown("HUD/ButtonFinance/GuideMarketResearch/content"));
    }

    // Job 6: the poster shows its saved image, skips posters whose upgrade is locked, and remembers.
    [Fact]
    public void PosterCyclesThroughOwnedPostersAndRemembersTheChoice()
    {
        string dir = Start();
        EnterBakery();
        const string poster = "Bakery/ScrollRect/content/Poster";
        Assert.Equal("poster_default", SpriteOf(poster));
        Click(poster);
        // With no poster upgrade owned, a click leaves the default image.
        Assert.Equal("poster_default", SpriteOf(poster));

        Upgrade("upgrade_poster_cake").Unlock();
        Upgrade("upgrade_poster_donuts").Unlock();
        Click(poster);
        Assert.Equal("upgrade_poster_cake", SpriteOf(poster));
        Click(poster);
        // Clicks go through the owned posters in turn: cake, then donuts.
        Assert.Equal("upgrade_poster_donuts", SpriteOf(poster));
        Scene.Quit();

        Start(dir);
        EnterBakery();
        // The saved choice is restored after the restart, and the next click wraps around to the
        // default.
        Assert.Equal("upgrade_poster_donuts", SpriteOf(poster));
        Click(poster);
        Assert.Equal("poster_default", SpriteOf(poster));
    }

    // Recipe steps (stars), not recipes, are held against the level and against the total.
    [Fact]
    public void RecipeProgressCannotExceedTheLevel()
    {
        Start();
        UI_Level ui = GameController.SharedInstance.uiLevel;
        SetLevel(2);
        Recipe("cake_lemon").RecipeLevel = 2;
        // cake_lemon's two steps already equal level 2; the call returns true, but the count stays
        // at 2.
        Assert.True(ui.SelectRecipeCategory(BakedItem.Categories.Cookie));
        Assert.Equal(2, Steps);

        SetLevel(20);
        // Gives every recipe in the categories up to Cookie three stars, against level 20.
        foreach (BakedItem item in Catalog.GetAll<BakedItem>().Where(item => item.category <= BakedItem.Categories.Cookie))
            item.RecipeLevel = 3;
        Assert.True(ui.SelectRecipeCategory(BakedItem.Categories.Bread));
        Assert.Equal(19, Steps);
    }

    [Fact]
    public void AStarUpShowsTheGainOverThePreviousStarLevel()
    {
        Start();
        // Steps 1 + 3 + 3 = 7 against level 8, so the catch-up button shows.
        SetLevel(8);
        Recipe("donut_glazed").RecipeLevel = 1;
        Recipe("donut_chocolate").RecipeLevel = 3;
        Recipe("donut_maple").RecipeLevel = 3;
        Click("HUD/UI_Level/ButtonRecipeCatchUp");
        Click("Popups/POPUP_LevelUp/Donut");
        Scene.Wait(1.1f);
        // Two of the three donuts have three stars, more than half the category is ahead, so
        // glazed is starred up instead of a new donut being learned.
        Assert.Equal(2, Recipe("donut_glazed").HowManyStars);
        Assert.Equal("Improved 2 Star Recipe!", Text("Popups/POPUP_NewRecipe/upgradeTypeText"));
        // The gain is the two-star price minus the one-star price, each for a single item.
        Money gain = Recipe("donut_glazed").getPriceWithMarkup(true, 2);
        gain.takeMoney(Recipe("donut_glazed").getPriceWithMarkup(true, 1));
        Assert.Equal("+" + gain.getMoneyString(true, Money.Context.MAINMENU) + " each\n+XP BOOST", Text("Popups/POPUP_NewRecipe/priceInfoText"));
    }

    /// <summary>
    /// Rows trace the setup below: Cake, unlocked, not steps counts lemon and carrot (2); as steps
    /// it gives 2 + 1 = 3; every category's unlocked steps give 4 in the free version, and 7 once
    /// pie_apple's 3 count with premium.
    /// </summary>
    [Theory]
    [InlineData(BakedItem.Categories.Undefined, false, false, false, 18)]
    [InlineData(BakedItem.Categories.Undefined, false, true, false, 54)]
    [InlineData(BakedItem.Categories.Undefined, false, true, true, 72)]
    [InlineData(BakedItem.Categories.Pies, false, true, false, 0)]
    [InlineData(BakedItem.Categories.Pies, false, false, true, 3)]
    [InlineData(BakedItem.Categories.Cake, true, false, false, 2)]
    [InlineData(BakedItem.Categories.Cake, true, true, false, 3)]
    [InlineData(BakedItem.Categories.Undefined, true, true, false, 4)]
    [InlineData(BakedItem.Categories.Undefined, true, true, true, 7)]
    public void NumberOfRecipesCountsRecipesOrStepsFilteredByCategoryAndPremium(BakedItem.Categories category, bool unlockedOnly, bool steps, bool premium, int expected)
    {
        Start();
        Recipe("cake_lemon").RecipeLevel = 2;
        Recipe("cake_carrot").RecipeLevel = 1;
        Recipe("bread_rye").RecipeLevel = 1;
        Recipe("pie_apple").RecipeLevel = 3;
        Assert.Equal(expected, BakedItem.NumberOfRecipes(category, unlockedOnly, steps, premium));
    }

    // Star-ups wait until half the category is learned (or has two stars); 3 stars are never picked.
    [Fact]
    public void NextRecipeUpgradeLearnsFirstThenStarsUpOnceHalfTheCategoryIsAhead()
    {
        Start();
        Recipe("donut_glazed").RecipeLevel = 1;
        // Repeated 20 times; while one of three donuts is learned, the pick is still always a
        // recipe not yet learned.
        for (int i = 0; i < 20; i++)
            Assert.False(BakedItem.GetNextRecipeUpgrade<BakedItem>(BakedItem.Categories.Donut).IsRecipeUnlocked);
        Recipe("donut_chocolate").RecipeLevel = 3;
        Recipe("donut_maple").RecipeLevel = 3;
        // With the other two at three stars, glazed is the only donut left below three stars.
        Assert.Equal("donut_glazed", BakedItem.GetNextRecipeUpgrade<BakedItem>(BakedItem.Categories.Donut).hashName);
        Recipe("donut_glazed").RecipeLevel = 2;
        Assert.Equal("donut_glazed", BakedItem.GetNextRecipeUpgrade<BakedItem>(BakedItem.Categories.Donut).hashName);
        Recipe("donut_glazed").RecipeLevel = 3;
        // When every donut has three stars nothing is left to pick, and the result is null.
        Assert.Null(BakedItem.GetNextRecipeUpgrade<BakedItem>(BakedItem.Categories.Donut));
    }

    // cake_chocolate: ingredients $2.85, 360 s (6 minutes)
    [Theory]
    [InlineData(0, false, new string[0], 59)]
    [InlineData(2, false, new[] { "upgrade_class_baking1", "upgrade_class_baking2" }, 104)]
    [InlineData(3, true, new string[0], 0)]
    [InlineData(3, true, new[] { "upgrade_class_business1" }, 99)]
    public void ExperienceGrowsWithStarsAndClassUpgrades(int stars, bool forSelling, string[] upgrades, int expected)
    {
        Start();
        Recipe("cake_chocolate").RecipeLevel = stars;
        foreach (string hash in upgrades) Upgrade(hash).Unlock();
        // Rows: 0 stars give 59 for baking; 2 stars with both baking classes give 104; 3 stars
        // when selling give 0, and 99 with business class 1.
        Assert.Equal(expected, Recipe("cake_chocolate").getExperience(forSelling));
    }

    [Theory]
    [InlineData("cake_chocolate", 0, BakedItem.PriceMarkup.Normal, false, "$2.85")]
    [InlineData("cake_chocolate", 1, BakedItem.PriceMarkup.Normal, false, "$3.99")]
    [InlineData("cake_chocolate", 1, BakedItem.PriceMarkup.Normal, true, "$0.50")]
    [InlineData("cake_chocolate", 2, BakedItem.PriceMarkup.Clearance, true, "$0.45")]
    [InlineData("cake_chocolate", 3, BakedItem.PriceMarkup.VeryHigh, false, "$5.99")]
    [InlineData("cake_chocolate", 3, BakedItem.PriceMarkup.VeryHigh, true, "$0.75")]
    [InlineData("bread_white", 1, BakedItem.PriceMarkup.High, true, "$1.15")]
    public void PriceAddsTheStarAndCustomMarkupAndRoundsEachToFiveCents(string hash, int stars, BakedItem.PriceMarkup markup, bool each, string expected)
    {
        Start();
        Recipe(hash).CurrentPriceMarkup = markup;
        // At 0 stars the full price is the ingredient cost of $2.85 named above; the "each" rows
        // give the price of a single item.
        Assert.Equal(expected, Recipe(hash).getPriceWithMarkup(each, stars).getMoneyString());
    }

    [Fact]
    public void UpgradesAreAvailableByLevelPaidVersionPrerequisitesAndMoney()
    {
        Start();
        var upgrades = GameController.SharedInstance.upgradeManager;
        // At level 1 no upgrade can be bought.
        Assert.Equal(0, upgrades.getNumberOfAvailableUpgrades());
        SetLevel(2);
        // $100: the tip jar and the cake poster, not baking class 1 ($150) nor the snack fridge ($300)
        Assert.Equal(2, upgrades.getNumberOfAvailableUpgrades());
        Click("HUD/ButtonUpgrades");
        Buy("Baking Class 1");
        // $100 is less than the $150 price, so the purchase is refused.
        Assert.Contains("You need $150.00 to purchase this upgrade.", Popup);
        PopupButton(2);
        Buy("Baking Class 2");
        Assert.Contains("This upgrade is available at level 4.", Popup);
        PopupButton(2);

        SetLevel(10);
        // With plenty of money and a high level, only prerequisites and the paid version can still
        // refuse.
        Player.playerMoney.addMoney(100000);
        Buy("Baking Class 2");
        Assert.Contains("Title \"Upgrade Required\"", Popup);
        Assert.Contains("* Baking Class 1", Popup);
        PopupButton(2);
        // Unlocking expansion 2 leaves the paid version as the only thing that still blocks
        // expansion 3.
        Upgrade("upgrade_kitchenexpansion2").Unlock();
        Buy("Kitchen Expansion 3");
        Assert.Contains("Title \"Paid Version Required\"", Popup);
        PopupButton(2);
        int free = upgrades.getNumberOfAvailableUpgrades();
        SteamApps.SetDlcInstalledForTests(ContentPackController.SharedInstance.premiumSteamAppID, true);
        // Installing premium adds exactly one upgrade to the available count.
        Assert.Equal(free + 1, upgrades.getNumberOfAvailableUpgrades());
    }

    [Fact]
    public void ResearchNeedsAFreeOpenSlotAndAnExpiredItemFreesItsSlot()
    {
        string dir = Start();
        BusinessController business = BusinessController.SharedInstance;
        Recipe("cake_chocolate").RecipeLevel = 1;
        // One slot without the market research upgrade, two with it.
        Assert.Equal(1, business.NumberOfAvailablePopularItemSpaces);
        Upgrade("upgrade_class_marketresearch1").Unlock();
        Assert.Equal(2, business.NumberOfAvailablePopularItemSpaces);

        business.ResearchPopularItems();
        float running = business.ResearchTimer;
        Scene.Wait(1f);
        // A second call while research runs doesn't restart it; the countdown keeps going down.
        business.ResearchPopularItems();
        Assert.True(business.ResearchTimer < running);
        Scene.Wait(60f);
        Assert.Equal(1, business.NumberOfAvailablePopularItemSpaces);
        // After 61 seconds the find fills the first slot, leaving one slot free.
        Assert.Equal("cake_chocolate", business.popularItems[0].catalogHash);

        // the only unlocked recipe is popular already: the run finds nothing
        business.ResearchPopularItems();
        Scene.Wait(61f);
        // The second run found nothing, so a slot is still free.
        Assert.Equal(1, business.NumberOfAvailablePopularItemSpaces);

        float left = business.popularItems[0].timeRemaining;
        Scene.Quit();
        Start(dir);
        business = BusinessController.SharedInstance;
        Assert.Equal("cake_chocolate", business.popularItems[0].catalogHash);
        // The time left is saved and restored to within a second.
        Assert.InRange(business.popularItems[0].timeRemaining, left - 1, left + 1);
        int changes = 0;
        business.OnPopularItemChange += () => changes++;
        // Letting the time run out in the next frame empties the slot, frees it and raises the
        // change event once.
        business.popularItems[0].timeRemaining = 0.05f;
        Scene.Frames(1);
        Assert.Equal(2, business.NumberOfAvailablePopularItemSpaces);
        Assert.Equal("", business.popularItems[0].catalogHash);
        Assert.Equal(1, changes);
    }
}
