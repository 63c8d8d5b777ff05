// The kitchen: buying ingredients, baking into the bakery stock, the currently-baking
// popup, oven repair, catch-up after a closed game, the lemon tree; and the rules they rest on
// (quantity strings, bake time, oven data, expansions, the window's weather).
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using DRAVEDEX.Audio;
using DRAVEDEX.Data;
using DRAVEDEX.Game;
using DRAVEDEX.Game.InventorySystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The tests drive the kitchen UI by scene path and by simulated presses, then read back texts,
/// sprites and controller state. Each test starts from its own fresh save folder.
/// </summary>
public class KitchenTests
{
    /// <summary>
    /// Scene path of the first oven on the counter; the cookbook, the bubble and the repair popup
    /// all hang off presses on it.
    /// </summary>
    const string OvenPath = "Kitchen/ScrollRect/content/OvenRow1/Counter/Oven";
    const string Book = "Popups/POPUP_CookBook";
    const string Shop = "Popups/POPUP_IngredientShop";
    const string LastTick = "KitchenLastTick";                 // the kitchen's saved time of its last tick

    /// <summary>
    /// When DIR is given, the existing save folder is reused, which is how a test relaunches into
    /// the state it saved.
    /// </summary>
    static string Start(string dir = null)
    {
        dir ??= Path.Combine(Path.GetTempPath(), "kitchen-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        POPUP_CookBook.selectedItem = null;   // static, as after a fresh launch
        Scene.Build(dir);
        Scene.Frames(2);
        return dir;
    }

    /// <summary>
    /// Reads the label from a legacy UI Text if the object has one, otherwise from its TextMeshPro
    /// text.
    /// </summary>
    static string Text(string path)
    {
        GameObject go = Scene.Find(path);
        return go.GetComponent<Text>()?.text ?? go.GetComponent<TMP_Text>().text;
    }

    /// <summary>
    /// Sends a pointer click to the Button at PATH through a scene command, the same way a tap
    /// would arrive.
    /// </summary>
    static void Click(string path) => Scene.Command("press " + path + " Button.OnPointerClick");
    static bool Shown(string path) => Scene.Find(path).activeInHierarchy;
    /// <summary>
    /// Null while the shared popup is hidden, so a test can assert that no popup appeared.
    /// </summary>
    static string PopupTitle => Shown("Popups/PopupManager/Popup") ? Text("Popups/PopupManager/Popup/Title") : null;
    static Oven Oven1 => KitchenController.SharedInstance.ovens[0];
    static float Cash => PlayerDataController.SharedInstance.playerMoney.getMoneyValue();
    /// <summary>
    /// Pantry amounts are in the ingredient's divisor units, so 17 cups of flour count as 68
    /// (divisor 4).
    /// </summary>
    static int Pantry(string hash) => Inventory.Pantry.Count(new InventoryItem { itemHash = hash });

    /// <summary>
    /// Sets the recipe to level 1, which makes it appear in the cookbook list with one enabled
    /// star.
    /// </summary>
    static BakedItem Unlock(string hash)
    {
        BakedItem item = Catalog.Get<BakedItem>(hash);
        item.RecipeLevel = 1;
        return item;
    }

    /// <summary>
    /// Adds one full recipe's worth of each ingredient except EXCEPT. It then bumps the cookbook's
    /// update code and runs a frame, so the bars and the bake button redraw.
    /// </summary>
    static void Stock(BakedItem item, string except = null)
    {
        foreach (RecipeStep step in item.MainRecipe.recipeSteps)
            if (step.ingredient.hashName != except) Inventory.Pantry.Add(step.ingredient, step.quantity);
        POPUP_CookBook.ui_update_code++;
        Scene.Frames(1);
    }

    static void ToKitchen()
    {
        Scene.Command("press Controllers/MainStateController MainStateController.SetState kitchen");
        Scene.Frames(1);
    }

    /// <summary>The titles of the recipe or ingredient bars under CONTENT, top to bottom.</summary>
    static string[] Bars(string content) => Scene.Find(content).transform.Cast<Transform>()
        .Select(t => (t.Find("titleText") ?? t.Find("ingredientNameText"))?.GetComponent<Text>().text)
        .Where(title => title != null).ToArray();

    /// <summary>
    /// Opens the oven's cookbook, waits for it to open, presses Bake, then waits long enough for
    /// the book to close and the countdown to start.
    /// </summary>
    static void BakeThrough(BakedItem item)
    {
        Stock(item);
        Click(OvenPath);
        Scene.Wait(0.5f);
        Click(Book + "/ButtonBake");
        Scene.Wait(1.5f);
    }

    // Job 1: an ingredient bar opens the shop with the three tiers; regular buys; gold and platinum
    // need their card; too little money changes nothing.
    [Fact]
    public void IngredientBarOpensTheShopWhereTiersBuyBehindMembershipAndMoney()
    {
        Start();
        Unlock("cookie_sugar");
        ToKitchen();
        Click(OvenPath);
        Scene.Wait(0.5f);
        string flourBar = Book + "/ingredientsScrollRect/content/IngredientBar(Clone)#5";
        // 6 quarter-cups of flour are written as "1 + 1/2 CUPS", following the rule checked in
        // QuantityStringsCountFractionsOfTheDivisor.
        Assert.Equal("1 + 1/2 CUPS Flour", Text(flourBar + "/ingredientNameText"));
        Click(flourBar);

        Assert.Equal("Flour", Text(Shop + "/titleText"));
        Assert.Equal("You currently have 0 CUPS", Text(Shop + "/quantityText"));
        Assert.Equal(new[] { "5LB BAG", "17 CUPS", "PER CUP" },
            new[] { "regularOptionTitle", "regularOptionQuantity", "regularOptionPer" }.Select(f => Text(Shop + "/" + f)));
        // $3.40 for 17 cups is 20 cents a cup; gold's 68 cups at that rate are $13.60, and 10% off
        // makes $12.24, the amount checked after the gold buy.
        Assert.Equal("$3<size=75%>.40</size>", Text(Shop + "/regularOptionTotalPrice"));
        Assert.Equal("68 CUPS", Text(Shop + "/goldOptionQuantity"));
        Assert.Equal("SAVE 10%", Text(Shop + "/goldOptionSavings"));
        Assert.Equal("SAVE 20%", Text(Shop + "/platinumOptionSavings"));
        // Without the gold card, only the no-member button is shown.
        Assert.False(Shown(Shop + "/ButtonGoldBuy"));

        Click(Shop + "/ButtonRegularBuy");
        // Cash falls by exactly the $3.40 shown, and the 17 cups are stored as 68 quarter-cup
        // units.
        Assert.Equal(96.6f, Cash, 2);
        Assert.Equal(17 * 4, Pantry("flour"));
        Scene.Wait(1f);
        Assert.False(Shown(Shop));                          // closed by its exit animation

        Click(flourBar);                                    // still last: the missing ones go first
        Click(Shop + "/ButtonGoldNoMember");
        Assert.Equal("Wholesale Card Required", PopupTitle);
        Click("Popups/PopupManager/Popup/Button2");
        // Calling the platinum handler directly shows that the card check is in the handler
        // itself, not only in which buttons are visible.
        GameController.SharedInstance.ingredientShop.ButtonPlatinumBuy();   // reached even when hidden
        Assert.Equal("Wholesale Card Required", PopupTitle);
        Click("Popups/PopupManager/Popup/Button2");
        Assert.Equal(17 * 4, Pantry("flour"));

        Catalog.Get<Upgrade>(CatalogKey.upgrade_goldmembership).Unlock();
        Click(flourBar);
        Assert.True(Shown(Shop + "/ButtonGoldBuy"));
        Click(Shop + "/ButtonGoldBuy");
        Assert.Equal(96.6f - 12.24f, Cash, 2);
        Assert.Equal((17 + 68) * 4, Pantry("flour"));

        // 100 - 3.40 - 12.24 = 84.36; taking 83 leaves 1.36, less than the $3.40 regular price.
        PlayerDataController.SharedInstance.playerMoney.takeMoney(new Money(83));
        // Waits out the shop's closing animation so the next press opens it again.
        Scene.Wait(1f);
        Click(flourBar);
        Click(Shop + "/ButtonRegularBuy");
        Assert.Equal("Not Enough Money", PopupTitle);
        // The refused buy leaves both the cash and the flour exactly as they were.
        Assert.Equal(1.36f, Cash, 2);
        Assert.Equal((17 + 68) * 4, Pantry("flour"));
    }

    // Job 2: the cookbook's tabs and recipe, the bake button only with every ingredient, the
    // countdown (running on in the bakery), READY!, and from oven to bakery.
    [Fact]
    public void BakeFromCookbookToBakeryStock()
    {
        Start();
        BakedItem cookies = Unlock("cookie_sugar");
        Unlock("muffin_blueberry");
        ToKitchen();
        Click(OvenPath);
        Scene.Wait(0.5f);
        string list = Book + "/RecipeList/scrollRect/content";
        // Both unlocked recipes are listed under the default tab; each tab then filters the list
        // to its own category.
        Assert.Equal(new[] { "Sugar Cookies", "Blueberry Muffins" }, Bars(list));
        Click(Book + "/Tabs/Muffin");
        Assert.Equal(new[] { "Blueberry Muffins" }, Bars(list));
        Click(Book + "/Tabs/Cookie");
        Assert.Equal(new[] { "Sugar Cookies" }, Bars(list));
        // Pressing the bar selects the recipe and fills the right-hand page checked next.
        Scene.Command("press " + list + "/RecipeBar(Clone) RecipeBar.ButtonPress");

        Assert.Equal("Sugar Cookies", Text(Book + "/titleText"));
        // At recipe level 1, only the first of the three stars is enabled.
        Assert.Equal("enabledStarSprite disabledStarSprite disabledStarSprite",
            string.Join(" ", new[] { 1, 2, 3 }.Select(i => Scene.Find(Book + "/star" + i).GetComponent<Image>().sprite.name)));
        // The 150-second bake is shown as 2.5 MINUTES; the batch makes 12 and gives 53 experience.
        Assert.Equal(new[] { "2.5", "MINUTES", "x12", "+53" },
            new[] { "bakeTimeText", "bakeTimeScaleText", "makesQuantityText", "experienceText" }.Select(f => Text(Book + "/" + f)));
        Stock(cookies, except: "butter");
        string bars = Book + "/ingredientsScrollRect/content";
        Assert.Equal("1 STICK Butter", Bars(bars)[0]);                 // the missing one first
        Assert.Equal("You have 0 STICKS", Text(bars + "/IngredientBar(Clone)/quantityText"));
        // Five ingredient bars are shown while butter is missing, with the bake button swapped for
        // the not-ready one.
        Assert.Equal(5, Bars(bars).Length);
        Assert.False(Shown(Book + "/ButtonBake"));
        Assert.True(Shown(Book + "/buttonNotReadyToBake"));

        // A second full set, butter included: flour now holds 12 quarter-cups and the bake takes 6
        // of them.
        Stock(cookies);
        Assert.True(Shown(Book + "/ButtonBake"));
        Click(Book + "/ButtonBake");
        Assert.Equal(6, Pantry("flour"));                              // two stocks less one bake
        // Right at the click the oven still reports available; after the wait the book is closed
        // and the countdown is running.
        Assert.True(Oven1.isAvailable);
        Scene.Wait(1.5f);
        Assert.False(Shown(Book));
        // The pattern accepts 2:20 through 2:30, allowing for the seconds that passed since the
        // 150-second bake began.
        Assert.Matches(@"^2:(2\d|30)$", Text(OvenPath + "/UIBubble/Text"));

        Scene.Command("press Controllers/MainStateController MainStateController.SetState bakery");
        // 153 seconds in the bakery is more than the 150-second bake, so the countdown must keep
        // running while the kitchen is not shown.
        Scene.Wait(153f);
        Assert.True(Oven1.isDoneBaking);
        Assert.True(SoundManager.SharedInstance.GetAudio(SoundKeys.bell).isPlaying);
        // The kitchen button in the bakery shows one oven ready.
        Assert.Equal("1", Text("Bakery/ButtonKitchen/OvenStatus/Notify/Count"));
        ToKitchen();
        Assert.Equal("READY!", Text(OvenPath + "/UIBubble/Text"));

        Click(OvenPath);
        Assert.Equal("+53 Experience", Text("Popups/POPUP_FromOvenToBakery/experienceText"));
        Click("Popups/POPUP_FromOvenToBakery/ButtonMoveToBakery");
        Scene.Wait(1f);
        // All 12 cookies move into the bakery stock, and the achievement counter matches. The 53
        // experience takes a fresh player to level 2.
        Assert.Equal(12, Inventory.Bakery.Count(cookies.hashName));
        Assert.Equal(12, Achievements.Instance.numberOfCookiesBaked);
        Assert.Equal(2, PlayerDataController.SharedInstance.playerLevel.level);
        Assert.True(Oven1.isAvailable);
        Assert.False(Shown("Popups/POPUP_FromOvenToBakery"));
    }

    // Job 3: a baking oven's bubble shows the live countdown; trashing asks first, YES empties it.
    [Fact]
    public void CurrentlyBakingCountsDownAndTrashingAsksThenEmptiesTheOven()
    {
        Start();
        ToKitchen();
        BakeThrough(Unlock("cookie_sugar"));
        // Pressing the bubble of a baking oven opens the currently-baking popup for that oven's
        // item.
        Click(OvenPath + "/UIBubble");
        string popup = "Popups/POPUP_CurrentlyBaking";
        Assert.Equal("Sugar Cookies", Text(popup + "/titleText"));
        string before = Text(popup + "/timerText");
        Scene.Wait(3f);
        // Three seconds later the timer text has changed, so the popup updates while it is open.
        Assert.NotEqual(before, Text(popup + "/timerText"));

        Click(popup + "/ButtonTrash");
        Assert.Equal("Are you sure?", PopupTitle);
        // While the confirmation is up, the oven is still busy.
        Assert.False(Oven1.isAvailable);
        Click("Popups/PopupManager/Popup/Button2");                   // YES
        Scene.Wait(1f);
        Assert.True(Oven1.isAvailable);
        Assert.False(Shown(popup));
        // After YES the oven is empty, and both the popup and the oven's bubble are hidden.
        Assert.False(Shown(OvenPath + "/UIBubble"));
    }

    // Job 4: bakes break ovens only from level 20; a broken oven shows REPAIR once pressed, and PAY
    // TO FIX takes the cost and mends it.
    [Fact]
    public void BrokenOvenAsksToPayAndPayingFixesIt()
    {
        Start();
        ToKitchen();
        // $200 extra makes sure the repair can be paid for, whatever CostToRepairOven turns out to
        // be.
        PlayerDataController.SharedInstance.playerMoney.addMoney(new Money(200));
        Oven1.OvenBreakRisk = Oven.MAX_BREAK_RISK;
        PlayerDataController.SharedInstance.playerLevel.level = 19;
        // Even at maximum risk, 200 rolls at level 19 must not break the oven.
        for (int i = 0; i < 200; i++) Oven1.ProcessOvenBreakRisk();
        Assert.True(Oven1.IsOvenWorking);
        PlayerDataController.SharedInstance.playerLevel.level = 20;
        // At level 20 the test rolls until the oven breaks, giving up after 200 rolls, and then
        // expects it broken.
        for (int i = 0; i < 200 && Oven1.IsOvenWorking; i++) Oven1.ProcessOvenBreakRisk();
        Assert.False(Oven1.IsOvenWorking);
        // The cost is read before paying so the cash drop can be checked against it.
        Money cost = Oven1.CostToRepairOven;

        Click(OvenPath);
        Assert.Equal("Oven Broken!", PopupTitle);
        Assert.Equal("REPAIR", Text(OvenPath + "/UIBubble/Text"));
        // A broken oven answers a press with the repair popup and its REPAIR bubble instead of the
        // cookbook.
        Assert.False(Shown(Book));
        float money = Cash;
        Click("Popups/PopupManager/Popup/Button2");                   // PAY TO FIX
        Assert.Equal(money - cost.getMoneyValue(), Cash, 2);
        Assert.True(Oven1.IsOvenWorking);
        Assert.False(Shown(OvenPath + "/UIBubble"));
        Click(OvenPath);
        // Once repaired, the bubble is gone and a press opens the cookbook again.
        Assert.True(Shown(Book));
    }

    // Job 5: the time the game was closed comes off a bake (before the kitchen is shown); a speed-up
    // leaves 4 seconds.
    [Theory]
    [InlineData(120)]       // a 150 s bake: about half a minute left
    [InlineData(600)]       // done: READY!
    public void ClosedTimeComesOffABakeOnTheNextStart(int closedSeconds)
    {
        string dir = Start();
        ToKitchen();
        BakeThrough(Unlock("cookie_sugar"));
        Scene.Quit();
        // The last tick is stored as DateTime ticks in text; moving it back by closedSeconds ×
        // 10,000,000 ticks makes the game look closed that long.
        long lastTick = long.Parse(DataController.GetString(LastTick));
        DataController.SetString(LastTick, (lastTick - closedSeconds * TimeSpan.TicksPerSecond).ToString());
        // Saved so that the edited tick is what the next start reads.
        DataController.Save();

        Start(dir);
        // Checked before the kitchen is shown. For 120 s closed, 150 - 120 leaves 30, with up to 3
        // s lost to the frames run before the quit, so 27..30; for 600 s both bounds are floored
        // to 0.
        Assert.InRange(Oven1.TimeRemaining, Math.Max(0, 147 - closedSeconds), Math.Max(0, 150 - closedSeconds));
        ToKitchen();
        // The bubble shows the remaining time as m:ss, or READY! once the bake is done.
        Assert.Equal(closedSeconds > 150 ? "READY!" : TimeSpan.FromSeconds(Oven1.TimeRemaining).ToString(@"m\:ss"),
            Text(OvenPath + "/UIBubble/Text"));

        int left = Oven1.TimeRemaining;
        Oven1.SpeedUpOven();
        // A speed-up cuts the remaining time to 4 seconds, or leaves it alone if it is already
        // lower; the 600 case stays at 0.
        Assert.Equal(Math.Min(left, 4), Oven1.TimeRemaining);
    }

    [Fact]
    public void ClosedTimeOnAnEmptyOvenIsNotCarriedIntoTheNextBake()
    {
        string dir = Start();
        Scene.Quit();
        // Ten minutes closed, with no bake in the oven.
        DataController.SetString(LastTick, DateTime.UtcNow.AddMinutes(-10).Ticks.ToString());
        DataController.Save();

        Start(dir);
        ToKitchen();
        Oven1.CatchUp(600);                                            // handed to the empty oven itself
        BakeThrough(Unlock("cookie_sugar"));
        Scene.Command("press Controllers/MainStateController MainStateController.SetState bakery");
        ToKitchen();                                                   // reloads the oven's bake
        // The new bake starts from its full 150 seconds, less a few seconds for the waits, so the
        // 600 seconds given to the empty oven were not saved up for it.
        Assert.InRange(Oven1.TimeRemaining, 145, 150);
    }

    // Job 6: lemons after 30 minutes of game time, also across a restart; before that a press does
    // nothing.
    [Fact]
    public void LemonTreeGivesLemonJuiceAfterThirtyMinutes()
    {
        // The tree's growth is static; each launch sets it to a fresh launch's.
        string Launch(string dir = null)
        {
            // Replaces each non-public static field of TreeLemon with a newly created instance of
            // its declared type (zero for numeric fields), so growth does not carry over from
            // earlier tests in the same process.
            foreach (FieldInfo f in typeof(TreeLemon).GetFields(BindingFlags.NonPublic | BindingFlags.Static))
                f.SetValue(null, Activator.CreateInstance(f.FieldType));
            return Start(dir);
        }
        string dir = Launch();
        string tree = "Outside/ScrollRect/content/TreeLemon";
        Click(tree);
        Assert.Equal(0, Pantry("lemon_juice"));
        // A press before the lemons are ripe adds no juice and opens no popup.
        Assert.Null(PopupTitle);

        Scene.Wait(20 * 60.1f);         // a minute is counted once its 60 s are reached, frame by frame
        Scene.Quit();
        Launch(dir);                    // the 20 minutes grown are restored
        // 20 + 10 minutes is the full 30, with a second to spare.
        Scene.Wait(10 * 60.1f + 1);
        Assert.Equal("treeLemons", Scene.Find(tree).GetComponent<Image>().sprite.name);
        Click(tree);
        // 32 cups of juice, counted in quarter-cup units: 128.
        Assert.Equal(32 * 4, Pantry("lemon_juice"));
        Assert.Equal("You made Lemon Juice!", PopupTitle);
        // Picking the lemons puts the tree back to its normal sprite.
        Assert.Equal("treeNormal", Scene.Find(tree).GetComponent<Image>().sprite.name);
    }

    // ---- rules ----

    [Theory]
    [InlineData(1, 4, "1/4 CUP")]
    [InlineData(2, 4, "1/2 CUP")]
    [InlineData(3, 4, "3/4 CUPS")]
    [InlineData(4, 4, "1 CUP")]
    [InlineData(5, 4, "1 + 1/4 CUPS")]
    [InlineData(6, 4, "1 + 1/2 CUPS")]
    [InlineData(8, 4, "2 CUPS")]
    [InlineData(0, 4, "0 CUPS")]
    [InlineData(3, 1, "3 CUPS")]
    [InlineData(2, 3, "2/3 CUPS")]           // two parts halve only with an even divisor
    [InlineData(7, 5, "1 + 2/5 CUPS")]
    public void QuantityStringsCountFractionsOfTheDivisor(int quantity, int divisor, string expected)
    {
        IngredientItem item = ScriptableObject.CreateInstance<IngredientItem>();
        item.divisor = divisor;
        // The quantity counts units of 1/divisor: 7 with divisor 5 is 1 + 2/5. Among these rows,
        // the singular CUP appears only for 1/4, 1/2 and 1; 2/4 is shown as 1/2, while 2/3 stays
        // as it is.
        Assert.Equal(expected, IngredientBar.CreateQuantityString(quantity, item));
    }

    [Fact]
    public void BakeTimeIsTheRecipesOwnInTheFreeVersion()
    {
        Start();
        Assert.False(GameController.PAID_VERSION_MODE);
        // In the free version, the effective BakeTime of every baked item equals its raw bakeTime.
        Assert.All(Catalog.GetAll<BakedItem>(), b => Assert.Equal(b.bakeTime, b.BakeTime));
    }

    [Theory]
    [InlineData("cookie_sugar", null, 150)]     // no time saved: the whole bake
    [InlineData("cookie_sugar", 42, 42)]
    [InlineData("no_such_item", 42, -1)]        // unknown item: the oven stays empty
    public void OvenDataLoadsTheSavedItemAndTime(string item, int? time, int expected)
    {
        Start();
        DataController.SetString("Oven1Item", item);
        if (time != null) DataController.SetInt("Oven1Time", time.Value);
        Oven1.LoadOvenData();
        // An empty oven is mapped to -1, so one expected column covers both outcomes. With no time
        // saved, the oven gets the item's whole 150-second bake.
        Assert.Equal(expected, Oven1.isAvailable ? -1 : Oven1.TimeRemaining);
    }

    [Fact]
    public void ExpansionRowsShowTheirOvensOnceUnlocked()
    {
        Start();
        Oven[] ovens = KitchenController.SharedInstance.ovens;
        Assert.Equal(new[] { 1, 2, 3, 4 }, ovens.Select(o => o.ovenID));
        // The ovens are numbered 1 to 4, and only the first is usable at the start.
        Assert.Equal(new[] { false, true, true, true }, ovens.Select(o => o.isOvenLocked));
        Catalog.Get<Upgrade>(CatalogKey.upgrade_kitchenexpansion1).Unlock();
        // The wait gives the expansion time to show before the lock states are read; only the
        // second oven opens.
        Scene.Wait(1.1f);
        Assert.Equal(new[] { false, false, true, true }, ovens.Select(o => o.isOvenLocked));
    }

    [Theory]
    [InlineData(FXController.Weather.Snow, "windowWinter")]
    [InlineData(FXController.Weather.None, "windowNormal")]
    public void KitchenWindowShowsTheWeather(FXController.Weather weather, string sprite)
    {
        Start();
        // The weather is set before the kitchen is shown, which is when the window sprite is
        // checked.
        FXController.SharedInstance.currentWeather = weather;
        ToKitchen();
        Assert.Equal(sprite, Scene.Find("Kitchen/ScrollRect/content/KitchenWindow/windowImage").GetComponent<Image>().sprite.name);
    }
}
